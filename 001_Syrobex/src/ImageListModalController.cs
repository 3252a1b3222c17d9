/*
 * Modal that, during preparation, clones the template image view once per image path. Each clone
 * loads its image and is added to a scroll list, then the list is closed with AddEnd and
 * ViewPreped reports preparation done.
 */
using UnityEngine;

public class ImageListModalController : ModalController
{

	public GameImageView imageViewBase;

	public ScrollListComponent scrollListComponent;

	protected override void ViewActionPrep()
	{

        var imagePathList = new System.Collections.Generic.List<string>() { };

		InstantiateImageViewList (imagePathList);
		ViewPreped ();
	}

	void InstantiateImageViewList (System.Collections.Generic.List<string> imagePathList)
	{
		AppDebug.Log("InstantiateImageViewList"+imagePathList.Count,"Develop");
		foreach(string imagePath in imagePathList){
			// Each clone is activated after its image load starts, so the template itself can stay
			// inactive.
			GameImageView imageView = Instantiate (imageViewBase) as GameImageView;
			imageView.LoadImageName (imagePath);
			imageView.gameObject.SetActive (true);
			scrollListComponent.AddObject (imageView.gameObject);
		}

		scrollListComponent.AddEnd ();
	}

	public void OnPushNext()
	{

	}
	public void OnPushBack()
	{

	}
}
