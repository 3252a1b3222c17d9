/*
 * Renders a camera into a render texture and turns it into an image file. Capture reads that
 * texture back, rescales it to the write size, encodes it as PNG, keeps a decoded copy in
 * capturedTexture, saves the file under AppDefine.TWITTER.GET_IMAGE_PATH and sets isSave.
 * ChangeCaptureSize swaps in a new target texture, and OnDestroy releases any texture this class
 * created.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Twitter投稿用のキャプチャを作成
/// </summary>
public abstract class TwitterCaptureView : PrefabBehaviour
{
	public bool isSave{
		get;
		private set;
	}

	[SerializeField]
	Camera displayCamera;
	[SerializeField]
	Canvas displayCanvas;
	[SerializeField]
	RenderTexture RenderTextureRef;
	RenderTexture createdRenderTexture;

	public Texture2D capturedTexture;

	[SerializeField, DisplayName("書き出し幅")]
	int writeWidth = 720;

	[SerializeField, DisplayName("書き出し高さ")]
	int writeHeight = 480;

	public abstract void InitCaptureView (System.Action actPrepped);

	public void ChangeCaptureSize (int width, int height)
	{
		writeWidth = width;
		writeHeight = height;

		// A new texture is made only when the camera already has a target; otherwise only the
		// write size changes.
		var writeCapture = displayCamera.targetTexture;
		if( writeCapture != null )
		{
			var writeDepth = writeCapture.depth;
			writeCapture.Release ();
			// Only a texture created here is destroyed; an assigned one is released but kept.
			if( writeCapture == createdRenderTexture )
			{
				Destroy (writeCapture);
			}

			RenderTexture renderTexture = new RenderTexture (writeWidth, writeHeight, writeDepth);
			createdRenderTexture = renderTexture;
			displayCamera.targetTexture = renderTexture;
			// Capture reads from RenderTextureRef, so it must point at the new texture.
			RenderTextureRef = renderTexture;
		}

	}

	protected override void OnDestroy ()
	{
		if( createdRenderTexture != null )
		{
			createdRenderTexture.Release ();
			Destroy (createdRenderTexture);
			createdRenderTexture = null;
		}
		base.OnDestroy ();
	}

	/// <summary>
	/// SCREENSHOOTを保存
	/// </summary>
	public void Capture ()
	{
		AppDebug.Log ("Save TwitterCapture:" + displayCanvas.pixelRect, "Develop");
		Texture2D captureTex = new Texture2D (RenderTextureRef.width, RenderTextureRef.height, TextureFormat.RGB24, false);
		RenderTexture.active = RenderTextureRef;
		captureTex.ReadPixels (new Rect (0, 0, RenderTextureRef.width, RenderTextureRef.height), 0, 0);
		captureTex.Apply ();
		// The image is scaled after readback, so the PNG is writeWidth by writeHeight (720 by 480
		// by default) whatever the render texture's size.
		TextureScale.Bilinear (captureTex, writeWidth, writeHeight);

		byte[] bytes = captureTex.EncodeToPNG ();
		capturedTexture = UtilFile.ConversionTexture (bytes, string.Empty);
		Destroy (captureTex);

		if (!Directory.Exists (AppDefine.TWITTER.GET_IMAGE_PATH)) {
			Directory.CreateDirectory (AppDefine.TWITTER.GET_IMAGE_PATH);
		}
		// The path is joined directly, so GET_IMAGE_PATH needs a trailing separator, and each call
		// overwrites the same file.
		File.WriteAllBytes (AppDefine.TWITTER.GET_IMAGE_PATH + @"twitter_cap.png", bytes);
		AppDebug.Log ("Write:" + AppDefine.TWITTER.GET_IMAGE_PATH + @"twitter_cap.png", "Develop");
		isSave = true;

	}

}
