/*
 * Base for views that render into a RenderTexture and save a snapshot as a PNG. Subclasses supply
 * the save folder and file name and prepare the scene in InitCaptureView. Capture reads
 * RenderTextureRef into a texture, scales it to writeWidth by writeHeight, keeps a decoded copy in
 * capturedTexture, writes the bytes to disk and sets isSave. ChangeCaptureSize gives the camera a
 * new texture of the new size, and OnDestroy frees only the texture this class created.
 */
using UnityEngine;
using System.IO;

public abstract class CaptureView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("書き出し幅")]
    private int writeWidth = 720;

    [SerializeField]
    [DisplayName("書き出し高さ")]
    private int writeHeight = 480;

    [SerializeField]
    private Camera displayCamera = null;
    [SerializeField]
    private Canvas displayCanvas = null;

    [SerializeField]
    private RenderTexture RenderTextureRef = null;

    private RenderTexture createdRenderTex = null;


    abstract public void InitCaptureView(System.Action actPrepped);
    public bool isSave { get; private set; }

    abstract protected string saveTempFilePath { get; }
    abstract protected string saveTempFileName { get; }
    public Texture2D capturedTexture;

    public void ChangeCaptureSize(int width, int height)
    {
        writeWidth = width;
        writeHeight = height;
        var renderTex = displayCamera.targetTexture;
        // The target is replaced only when the camera already has one. The old texture is
        // destroyed only if this class created it, and the new one keeps the old depth-buffer
        // bits.
        if (renderTex != null)
        {
            var fil = renderTex.depth;
            renderTex.Release();
            if (renderTex == createdRenderTex)
            {
                Destroy(renderTex);
            }
            renderTex = new RenderTexture(writeWidth, writeHeight, fil);
            createdRenderTex = renderTex;
            displayCamera.targetTexture = renderTex;
            RenderTextureRef = renderTex;
        }
    }

    protected override void OnDestroy()
    {
        if (createdRenderTex != null)
        {
            createdRenderTex.Release();
            Destroy(createdRenderTex);
            createdRenderTex = null;
        }
        base.OnDestroy();
    }

    public void Capture()
    {

        AppDebug.Log("Save TwitterCapture:" + displayCanvas.pixelRect, "Develop");

        // The read uses RenderTextureRef's own size, and RGB24 drops alpha. Scaling to the write
        // size comes afterwards.
        Texture2D buffer_texture = new Texture2D(RenderTextureRef.width, RenderTextureRef.height, TextureFormat.RGB24, false);

        RenderTexture.active = RenderTextureRef;
        buffer_texture.ReadPixels(new Rect(0f, 0f, (float)RenderTextureRef.width, (float)RenderTextureRef.height), 0, 0);
        buffer_texture.Apply();
        TextureScale.Bilinear(buffer_texture, writeWidth, writeHeight);

        byte[] bytes = buffer_texture.EncodeToPNG();
        capturedTexture = UtilFile.ConversionTexture(bytes, string.Empty);
        Destroy(buffer_texture);
        if (!Directory.Exists(this.saveTempFilePath))
        {
            Directory.CreateDirectory(this.saveTempFilePath);
        }
        // The path is joined by plain concatenation, so saveTempFilePath needs its own trailing
        // separator.
        File.WriteAllBytes(this.saveTempFilePath + this.saveTempFileName, bytes);

        AppDebug.Log("Write:" + this.saveTempFilePath + this.saveTempFileName, "Develop");

        this.isSave = true;
    }
}
