using UnityEngine;

//This class wraps commonly used mehods
public static class StaticMethods {
	
	public static Color GetColor(float r, float g, float b){
		// Takes 0-255 channel values and returns Unity's 0-1 Color with alpha 1; 95 becomes about
		// 0.373.
		r /= 255;//Gets the red value
		g /= 255;//Gets the green value
		b /= 255;//Gets the blue value
		return new Color(r, g, b);//Returns the color
	}
}
