/*
 * ImageTextItemOne is one page of an image-with-caption list; it shows an image, a message and its
 * position as index and total. ImageTextListModalController clones a template item for each image
 * path during preparation. It numbers the items from 1, gives each the message at the same
 * position when one exists, adds them to a scroll list, then ends the list and reports preparation
 * done.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageTextItemOne : ContentsBehaviour
{
	public GameImageView imageView;
	public Text lblMessage;
	public Text lblIdx;
	public Text lblMax;

	public void SetItemIndex (int idx , int max)
	{

		UtilComponent.SetLabel (lblIdx, idx);
		UtilComponent.SetLabel (lblMax, max);
	}
	public void LoadImageName (string filePath)
	{
		// Image loading is skipped when no image view is assigned.
		if (imageView != null) {
			imageView.LoadImageName (filePath);
		}
	}

	public void SetMessage(string message)
	{
		lblMessage.SetLabel (message);
	}
}

public class ImageTextListModalController : ModalController
{

	public ImageTextItemOne imageViewBase;

	public ScrollListComponent scrollListComponent;

	public UICenterOnChild centerOnChild;

	protected override void ViewActionPrep()
	{
		var imagePathList = new System.Collections.Generic.List<string>() { };
		var messages = new System.Collections.Generic.List<string>() {};

		InstantiateImageViewList (imagePathList, messages);
		ViewPreped ();
	}

	void InstantiateImageViewList (System.Collections.Generic.List<string> imagePathList, System.Collections.Generic.List<string> messageList)
	{
	
		AppDebug.Log("InstantiateImageViewList"+imagePathList.Count,"Develop");
		for(var idx = 0;idx< imagePathList.Count;idx++){
			var imagePath = imagePathList[idx];
			ImageTextItemOne imageView = Instantiate (imageViewBase) as ImageTextItemOne;

			// Numbering starts at 1, so the third of five paths shows 3 and 5.
			imageView.SetItemIndex (idx + 1, imagePathList.Count);
			imageView.LoadImageName (imagePath);
			imageView.gameObject.SetActive (true);


			// Messages are matched by position; when the message list is shorter, later items get
			// no text.
			if (messageList.Count > idx) {
				imageView.SetMessage (messageList[idx]);
			}

			scrollListComponent.AddObject (imageView.gameObject);
		}

		// AddEnd runs once, after every item is added, even for an empty path list.
		scrollListComponent.AddEnd ();

	}

	public void OnPushNext()
	{

	}
	public void OnPushBack()
	{

	}
}
