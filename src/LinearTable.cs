/*
 * Holds rows of a key and two values, added in ascending key order, and for a key binary-searches
 * the bracketing pair of rows and interpolates both values linearly.
 */
using UnityEngine;
using System.Collections.Generic;

// key で二分探索し、前後の行の2値を線形補間して返す.
public class LinearTable {

	List< float[] > tbl;

	public LinearTable( int capacity = -1 ) {
		if( capacity < 0 ) {
			tbl = new List< float[] >();
		} else {
			tbl = new List< float[] >( capacity );
		}
	}

	public void Add( float key, float v1, float v2 ) {
		tbl.Add( new float[ 3 ] { key, v1, v2 } );
	}

	public float[] Get( float key ) {
		int n = tbl.Count;
		// An empty table yields three zeros rather than the four-element result.
		if( n <= 0 ) return new float[]{ 0, 0, 0 };

		int p = 0;
		int q = n-1;
		while( q - p > 1 ) {
			int i = (p + q)/2;
			float a = tbl[ i ][ 0 ];
			if( a < key ) {
				p = i;
			} else {
				q = i;
			}
		}
		float[] table0 = tbl[ p ];
		float key0 = table0[ 0 ];
		float v10 = table0[ 1 ];
		float v20 = table0[ 2 ];
		float[] table1 = tbl[ q ];
		float key1 = table1[ 0 ];
		float v11 = table1[ 1 ];
		float v21 = table1[ 2 ];
		float v1 = v10;
		float v2 = v20;
		float ds = key1 - key0;
		if( ds != 0.0f ) {
			// Clamping holds keys outside the table at the end rows; e.g. rows (0,10,20) and
			// (10,30,40) with key 5 give w 0.5 and the result {20, 30, 0, 1}.
			float w = Mathf.Clamp01( ( key - key0 )/ds );
			v1 = v10 + ( v11 - v10 )*w;
			v2 = v20 + ( v21 - v20 )*w;
		}
		return new float[]{ v1, v2, (float)p, (float)q };
	}

	public int Count {
		get{ return tbl.Count; }
	}
}
