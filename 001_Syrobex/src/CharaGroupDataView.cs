/*
 * A list row for a character group. It shows a toggle, the group's logo when group data is present
 * or a text label when it is not, and runs callbacks when pressed.
 */
using UnityEngine;
using System;

public class CharaGroupDataView : PrefabBehaviour {
    public UnityEngine.UI.Toggle toggle;
	public MstCharaGroupData data;
	public GameImageView image;
	public UnityEngine.UI.Text text;

    private Action callback;
    private Action checkedCallback;

    //-----------------------------------------------
    public Boolean isOn
    {
        get { return this.toggle.isOn; }
        set { this.toggle.isOn = value; }
    }

	public int groupId
	{
		// Returns 0 when no group data is set.
		get { return this.data != null ? this.data.groupId : 0; }
	}
	////-----------------------------------------------
	public void SetData(MstCharaGroupData group, Boolean flag, Action cb, Action cbChecked = null)
	{
		if (group == null) {
			// The null-group path passes only flag and cb, so checkedCallback is cleared.
			this.SetNotData (flag, cb);
			return;
		}
		this.data = group;
		this.callback = cb;
        this.checkedCallback = cbChecked;

        if( null != this.toggle )
        {
            this.toggle.isOn = flag;
        }
        if (null != this.image)
        {
            this.image.gameObject.SafeActive(true);
            // The group id is zero-padded to six digits, so 12 becomes logo_000012.png.
            this.image.LoadImageName(string.Format("chara_group/logo/logo_{0:D6}.png", group.groupId));
        }
        if (null != this.text)
        {
            this.text.gameObject.SafeActive(false);
        }
    }
    //-----------------------------------------------
    public void SetNotData(Boolean flag, Action cb, Action cbChecked = null)
    {
        this.data = null;
        this.callback = cb;
        this.checkedCallback = cbChecked;

        if (null != this.toggle)
        {
            this.toggle.isOn = flag;
        }

        if (null != this.image)
        {
            this.image.gameObject.SafeActive(false);
        }
        if (null != this.text)
        {
            this.text.gameObject.SafeActive(true);
        }
    }
	//-----------------------------------------------
	public void OnButton()
	{
		// The plain callback always runs first. The checked callback runs only if the toggle is on
		// at the time of the press.
		if (callback != null)
		{
			callback();
		}

		if (checkedCallback != null && null != this.toggle && this.toggle.isOn )
		{
			checkedCallback();
		}
	}
}
