/*
 * Helpers that build an image file name from DEFINE_FILE.FORMAT_IMAGE_NAMES or a caller's format
 * string and then call ImageComponent.LoadImage with false. The IMAGE_TYPE overloads look up the
 * format by type, and the Format overloads use the caller's string directly.
 */
using UnityEngine;

public class GameImageView : ImageComponent
{
	public void LoadImage(DEFINE_FILE.IMAGE_TYPE imageType, string resource)
	{
		string imageFileName = GetImageFileName(imageType, resource);
		LoadImage(imageFileName, false);
	}

	public void LoadImage(DEFINE_FILE.IMAGE_TYPE imageType, int id)
	{
		string imageFileName = GetImageFileName(imageType, id);
		LoadImage(imageFileName, false);
	}

	public void LoadImage(DEFINE_FILE.IMAGE_TYPE imageType, int id, int sub_id)
	{
		string imageFileName = GetImageFileName(imageType, id, sub_id);
		LoadImage(imageFileName, false);
	}

	public void LoadImageFormat(string format, int id)
	{
		// If format were "card_{0}.png" and id were 7, the name would be "card_7.png".
		string imageFileName = string.Format(format, id);
		LoadImage(imageFileName, false);
	}

	public void LoadImageFormat(string format, int id, int sub_id)
	{
		string imageFileName = string.Format(format, id, sub_id);
		LoadImage(imageFileName, false);
	}

	public void LoadImageName(string fileName)
	{
		LoadImage(fileName, false);
	}

	public void LoadImageName(string fileName, DEFINE_FILE.RESOURCE_TYPE resourceType)
	{
		LoadImage(fileName, resourceType, false);
	}

	private static string GetImageFileName(DEFINE_FILE.IMAGE_TYPE imageType, int id)
	{
		// The format must contain {0}; a format that also needs {1} throws FormatException with
		// one argument.
		return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[imageType], id);
	}

	private static string GetImageFileName(DEFINE_FILE.IMAGE_TYPE imageType, int id, int sub_id)
	{
		// id fills {0} and sub_id fills {1}; a format without {1} ignores sub_id.
		return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[imageType], id, sub_id);
	}

	private static string GetImageFileName(DEFINE_FILE.IMAGE_TYPE imageType, string resource)
	{
		return string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[imageType], resource);
	}
}
