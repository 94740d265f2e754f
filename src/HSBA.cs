/*
 * Stores a color as hue, saturation, brightness and alpha, each 0–1, in a float array computed
 * once from the RGBA color given to the constructor. The modifiers edit that array, and ToColor
 * converts it back. The static converters implement the RGB/HSV hexcone conversion.
 */
using UnityEngine;
public class HSBA {
	
	private Color rgba;
	/// <summary>
	/// Order is h, s, b, a; the indexer takes 0–3, and other indexes throw
	/// IndexOutOfRangeException.
	/// </summary>
	private float[] hsbaArray;
	
	public HSBA (Color rgba_){
		this.rgba = rgba_;
		this.hsbaArray = HSBA.RGBA2HSBA(this.rgba.r, this.rgba.g, this.rgba.b, this.rgba.a);
	}
	public float h { get {return this.hsbaArray[0];}}
	public float s { get {return this.hsbaArray[1];}}
	public float b { get {return this.hsbaArray[2];}}
	public float a { get {return this.hsbaArray[3];}}
	public float this[int i] { get {return this.hsbaArray[i];}}
	
	public void AddHue(float add) {
		// Hue is not wrapped here. HSBA2RGBA reduces values above 1 and below 0.
		this.hsbaArray[0] += add;
	}
	public void ModifySaturation(float mul, float add) {
		// Clamped to 0–1; for example, s 0.8 with mul 1.5 and add 0 gives 1.2, stored as 1.
		this.hsbaArray[1] = Mathf.Clamp01(this.hsbaArray[1] * mul + add);
	}
	public void ModifyBrightness(float mul, float add) {
		this.hsbaArray[2] = Mathf.Clamp01(this.hsbaArray[2] * mul + add);
	}
	
	public Color ToColor() {
		float[] rgba = HSBA.HSBA2RGBA(this.hsbaArray[0], this.hsbaArray[1], this.hsbaArray[2], this.hsbaArray[3]);
		return new Color(rgba[0], rgba[1], rgba[2], rgba[3]);
	}
	
	// RGBをHSBに変換
	public static float[] RGBA2HSBA(float r, float g, float b, float a = 1.0f)
	{
	    // Brightness is the largest channel and saturation is (max - min) / max. Example: (1, 0.5,
	    // 0) gives brightness 1 and saturation 1, then red 0, green 0.5, blue 1; r is max, so hue
	    // = 1 - 0.5 = 0.5, divided by 6 gives 0.0833, i.e. 30°.
	    float hue, saturation, brightness;
	
	    brightness = r > g ? r : g;
		if(b > brightness) {
			brightness = b;
		}
		
	    float min = r < g ? r : g;
		if(b < min) {
			min = b;
		}
		
		if(brightness != 0)
	    {
			saturation = (brightness - min) / brightness;
		}
		else
		{
	        saturation = 0;
		}
		
	    if(saturation == 0)
	    {
			hue = 0;
		}
		else
		{
			float red   = (brightness - r) / (brightness - min);
			float green = (brightness - g) / (brightness - min);
			float blue  = (brightness - b) / (brightness - min);
			
	        if( r == brightness)
	        {
				hue = blue - green;
			}
			else if( g == brightness)
			{
				hue = 2.0f + red - blue;
			}
	        else
	        {
				hue = 4.0f + green - red;
			}
	
			hue /= 6.0f;
	
	        // Negative when red is max and blue exceeds green; adding 1 brings hue into 0–1.
	        if(hue < 0)
	        {
				hue += 1.0f;
			}
		}
		return new float[]{ hue, saturation, brightness, a };
	}
	
	// HSBをRGBに変換
	public static float[] HSBA2RGBA(float hue, float sat, float bri, float a = 1.0f)
	{
	    float red   = 0;
	    float green = 0;
	    float blue  = 0;
	
	    if(sat == 0)
	    {
			float colorValue = bri;
			blue  = colorValue;
			green = colorValue;
			red   = colorValue;
		}
		else
		{
	        if(hue > 1 || hue < 0)
	        {
				// A hue of exactly 1 is kept and gives h = 6, which is handled as sector 0.
				hue -= Mathf.Floor(hue);
			}
	
			// h selects one of six sectors and f is the position within it. Example: hue 0.25
			// gives h 1.5, sector 1 and f 0.5, so red = q, green = bri and blue = p.
			float h = hue * 6.0f;
			float f = h - Mathf.Floor(h);
	
			float p = bri * (1.0f - sat);
			float q = bri * (1.0f - sat * f);
			float t = bri * (1.0f - sat * (1.0f - f));
	
			switch((uint)h)
			{
				case 6:
				case 0: red = bri; green = t; blue = p; break;
				case 1: red = q; green = bri; blue = p; break;
				case 2: red = p; green = bri; blue = t; break;
				case 3: red = p; green = q; blue = bri; break;
				case 4: red = t; green = p; blue = bri; break;
				case 5: red = bri; green = p; blue = q; break;
	        }
		}
		return new float[]{red, green, blue, a};
	}
	
	/// <summary>
	/// Converts n random colors to HSBA and back through ToColor.
	/// </summary>
	public static void test(int n) {
		for(int i = 0; i < n; ++i) {
			Color c = new Color(Random.value, Random.value, Random.value, Random.value);
			HSBA hsba = new HSBA(c);
			Color d = hsba.ToColor();
		}
		for(int i = 0; i < 10; ++i) {
			int x = (int)(Random.value * 100 - 50);
			int y = (x % 10);
			int z = y - x;
			
		}
	}
}
