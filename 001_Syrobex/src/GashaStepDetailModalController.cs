using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// SetMainImage stores an image file name. Preparation downloads that image and completes the base
/// preparation only in the download callback. On appear, the image is loaded by name. SetMainImage
/// must run before preparation.
/// </summary>
public class GashaStepDetailModalController : ModalController
{
    [SerializeField]
    private GameImageView mainImage;
    private string dispFileName;

    public void SetMainImage(MstGashaStepUp stepUp)
    {
        dispFileName = stepUp.appealImageFile;
    }

    protected override void ViewActionPrep()
    {
        // リソースの読み込み
        var resourceDownLoader = new ResourceDownLoad(_keeper =>
        {
            // The base preparation waits until the image download finishes.
            base.ViewActionPrep();
        });

        resourceDownLoader.AddImage(dispFileName);

        ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(resourceDownLoader, Access.LOADER_TYPE.Normal, Access.LOADER_TYPE.DownloadProgress);
    }

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();

        mainImage.LoadImageName(dispFileName);
    }
}
