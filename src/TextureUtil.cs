/*
 * Image helpers that resample a texture to a new size and switch every renderer under an object to
 * one shared grayscale material.
 */
using UnityEngine;

public class TextureUtil
{
	/// <summary>
	/// Fills the new texture by bilinear sampling. For pixel index px, x = px % width and y = px /
	/// width are scaled to 0..1; for example px 130 in a 128-wide target samples (2/128, 1/128).
	/// Only mip level 0 is written.
	/// </summary>
	public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
	{
		Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
		Color[] rpixels = result.GetPixels(0);
		float incX = (1.0f / (float)targetWidth);
		float incY = (1.0f / (float)targetHeight);
		for (int px = 0; px < rpixels.Length; px++)
		{
			rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * Mathf.Floor(px / targetWidth));
		}
		result.SetPixels(rpixels, 0);
		result.Apply();
		return result;
	}

	public static Material ChangeColorIntoGray(GameObject _target)
	{
		Renderer[] list = _target.GetComponentsInChildren<Renderer>();
		if(list.Length == 0)
			return null;

		// One clone of the first renderer's shared material is assigned to every renderer,
		// whatever their original materials. Returns null when there are no renderers.
		Material graySharedMat = new Material(list[0].sharedMaterial);
		graySharedMat.name = string.Format("{0}_Clone", graySharedMat.name);
		graySharedMat.shader = Shader.Find("UNIT5/MobileGrayscaleVert");

		for(int i = 0; i < list.Length; ++i)
			list[i].sharedMaterial = graySharedMat;

		return graySharedMat;
	}
	
}
