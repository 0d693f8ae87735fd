/*
 * Displays one color swatch. When Selected is invoked, it sends the swatch image's current color
 * to every selectedColor subscriber.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class VELTEREL_ET_ColorSample : MonoBehaviour {
	public Image SampleImage;
	public static event Action<Color> selectedColor;
	
	public void Initialize(Color col)
	{
		SampleImage.color = col;
	}
	
	public void Selected()
	{
		if(selectedColor != null)
		{
			selectedColor(SampleImage.color);
		}
	}
}
