/*
 * Maps a PictureExtension value to a file suffix and encodes a Texture2D into that format's bytes.
 */
using UnityEngine;

public static class ExtensionHandler
{
	public static string Extension(PictureExtension extension)
	{
		// E.g. PictureExtension.PNG gives ".png".
		return "." + extension.ToString().ToLower();
	}

	public static byte[] ByteArray(Texture2D texture, PictureExtension extension)
	{
		if (extension == PictureExtension.EXR)
		{
			return texture.EncodeToEXR();
		}
		if (extension == PictureExtension.JPG)
		{
			return texture.EncodeToJPG();
		}
		if (extension == PictureExtension.PNG)
		{
			return texture.EncodeToPNG();
		}
		if (extension == PictureExtension.TGA)
		{
			return texture.EncodeToTGA();
		}
		// Reached for any value outside the four handled formats; callers get null.
		Debug.LogError("Not possible to encode 'Texture2D' to byte array ... ");
		return null;
	}
}
