/*
 * Draws one side story row with its number, gesture item icon and costume, and when the story is
 * read it enables a button that passes that story's master data to a callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class SideStoryListItemView : PrefabBehaviour
{

	public struct ReciveData
	{
		public int no;
		public MstItemData item;
		public MstCostumeData costume;
		public MstSideStoryDormitoryData story;
		/// <summary>
		/// Sets every reference to null, so a caller fills in only the item, costume or story that
		/// exists.
		/// </summary>
		public ReciveData(int _no)
		{
			no = _no;
			item = null;
			costume = null;
			story = null;
		}
	}

	[SerializeField, DisplayName("No")]
	private Text noText;

	[SerializeField, DisplayName("しぐさアイコン")]
	private GameImageView motionImageView;

	[SerializeField, DisplayName("衣装アイコン")]
	private GameImageView costumeImageView;

	[SerializeField, DisplayName("衣装名")]
	private Text costumeText;




	[SerializeField]
	private ButtonComponent button;


	private ReciveData myData;

	System.Action<MstSideStoryDormitoryData> buttonAction;


	/// <summary>
	/// The whole struct is kept so OnButton can report its story later.
	/// </summary>
	public void SetData(ReciveData data, System.Action<MstSideStoryDormitoryData> doAction = null, bool isRead = false)
	{
		myData = data;
		buttonAction = doAction;

		//お話ナンバー
		noText.SetLabel(data.no);

		//しぐさ
		if (data.item != null)
		{
			motionImageView.LoadImage(DEFINE_FILE.IMAGE_TYPE.CCN_ITEM, data.item.resource);
		}

		//衣装
		if(data.costume != null)
		{
			costumeImageView.Enable();
			costumeImageView.LoadImageName(data.costume.iconPath);
			costumeText.SetLabel(data.costume.costumeName);
		}
		else
		{
			costumeImageView.Disable();
			costumeText.SetLabel("-");

		}

		// A read row needs data.story to be set, since its sideStoryId goes into the button
		// option; an unread row gets a disabled button.
		if(isRead)
		{
			button.Enable();
			button.SetBtnInit(new BtnOption(data.story.sideStoryId.ToString(),1,OnButton));
		}
		else
		{
			button.Disable();
		}
	}

	/// <summary>
	/// Passes the story from the data stored by the last SetData; with no callback a tap does
	/// nothing.
	/// </summary>
	private void OnButton()
	{
		if (buttonAction != null)
		{
			buttonAction(myData.story);
		}
	}

}
