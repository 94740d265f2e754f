/*
 * Orders objects of one concrete subclass by rate, returning the sign of the difference; null
 * compares as smaller and a different type throws.
 */
using UnityEngine;

public abstract class ComparableByRate : System.IComparable {
	public float rate;

	public ComparableByRate( float r ) {
		this.rate = r;
	}

	public int CompareTo(object obj) {
		if( obj == null ) return 1;
		if( this.GetType() != obj.GetType() ) throw new System.ArgumentException( "type missmatch", "obj" );
		ComparableByRate b = (ComparableByRate)obj;
		float c = rate - b.rate;
		if( c == 0.0f ) return 0;
		return (int)Mathf.Sign( c );
	}
}
