/*
 * Shows one news notice. SetData fills the date, title and category and starts loading the
 * notice's HTML under news/. LoadSuccess decodes it as UTF-8 and hands it to the UI builder with
 * the notice's folder as the image base path. When the view is about to appear, a news/read
 * request is also sent for the notice id. Closing hides the modal, then runs the optional
 * callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using HTML;

public class NotificationModalController : ModalController
{
	public NotificationData myData{get;private set;}
	[SerializeField,DisplayName("日付")] private UnityEngine.UI.Text dateText;
	public NotificationCategory category;
	
	public HTML.UIBuilder uiBuilder;

	private const string prefixPath = "news/";
	
	private System.Action callback;
	private string folderPath = string.Empty;

	protected override void ViewActionWillApper()
	{

		Request();

		base.ViewActionWillApper();
	}

	public void SetData(NotificationData data, System.Action callback = null)
	{
		myData = data;
		this.callback = callback;

		dateText.SetLabel(data.stDateTime.ToString("yyyy/MM/dd", new CultureInfo("ja-JP")));
		txtTitle.SetLabel(data.title);
		category.SetData(data.category);

		if(null != AccessMonoManager.Instance)
		{
			// Only the first path segment becomes the folder: contents a/b/page.html gives a/, so
			// images resolve under news/a/. A path without a slash leaves folderPath unchanged.
			var split = data.contents.Split(new char[]{'/'});
			if(split.Length > 1)
			{
				folderPath = split[0] + "/";
			}

			// The HTML load only starts when an AccessMonoManager instance exists.
			var access = new ResourceAccess(DEFINE_FILE.RESOURCE_TYPE.HTML, prefixPath + data.contents, LoadSuccess);
			AccessMonoManager.Instance.AccessSet(access, Access.LOADER_TYPE.None);
		}
	}

    public override void OnCancelButton()
    {
        HideModal();
        if (callback != null)
        {
            callback();
        }
    }

	void LoadSuccess(ResourceAccess access, byte[] data)
	{
		var text = Encoding.UTF8.GetString(data);
		uiBuilder.BuildContents(text,prefixPath+folderPath, DEFINE_FILE.RESOURCE_TYPE.HTML_IMAGE);
	}


	private void Request()
	{
		// Nothing is sent until SetData has supplied a notice.
		if(myData == null) return;
		IDictionary<object, object> param = new Dictionary<object, object>
		{
			{"news_ids", new int[]{myData.id} },
		};

		var rapper = new ApiAccessRapper();
		var access = new ApiAccess("news/read", param, ResponseSuccess);

		rapper.RequestApiAccess(access, ResponseSuccess);
	}

	void ResponseSuccess(ServerAccess access = null, AppData data = null)
	{

	}
}
