/*
 * Static holder for a share implementation. The base Share does nothing, and WriteImage encodes
 * the texture as PNG to ShareImage.png, whose persistent path is resolved once at type
 * initialization.
 */
using UnityEngine;

public sealed class ImageShareService
{
	public static readonly ImageShareServiceImpl impl = null;

	public ImageShareService()
	{
	}

	static ImageShareService()
	{
		impl = new ImageShareServiceImpl();
	}
}

public class ImageShareServiceImpl
{
	public ImageShareServiceImpl()
	{
	}

	protected static readonly string IMG_PATH = PersistentAssetService.impl.GetRealPath("ShareImage.png");

	public virtual void Share(Texture2D image, string msg)
	{
	}

	protected void WriteImage(Texture2D image)
	{
		byte[] bytes = image.EncodeToPNG();
		PersistentAssetService.impl.WriteBytes(IMG_PATH, bytes);
	}
}
