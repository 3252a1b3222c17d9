/*
 * Shows one costume master entry: its front and reversed SD images, its icon, an id line and its
 * name. A click passes this view to the callback given to SetData, which also keeps the entry in
 * mstItem.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DebugCostumeImageView : PrefabBehaviour 
{
	[SerializeField] private ButtonComponent button			= null;
	private Action<DebugCostumeImageView> buttonAction 		= null;

	/// <summary>MstData</summary>
	public MstCostumeData mstItem							= null;

	[SerializeField] private Text txtCostumeId				= null;
	[SerializeField] private Text txtCostumeName			= null;

	[SerializeField] private GameImageView costumeVeiw		= null;
	[SerializeField] private GameImageView revCostumeVeiw	= null;
	[SerializeField] private GameImageView costumeIcon		= null;

	void Awake()
	{
		button.SetBtnInit(OnButton);
	}

	void OnButton()
	{
		if(buttonAction != null)
		{
			buttonAction(this);
		}
	}

	public void SetData(MstCostumeData data,Action<DebugCostumeImageView> action)
	{
		mstItem = data;
		buttonAction = action;
		InitCostume(data);
	}

	/// <summary>
	/// InitCostume is public and can redraw a costume without changing mstItem or the callback.
	/// </summary>
	public void InitCostume( MstCostumeData costume )
	{
		// A null costume leaves the images and text from the previous call untouched.
		if (costume == null)
			return;

		// Each assigned image view is reset and then loaded by name; unassigned ones are skipped.
		if(costumeVeiw != null)
		{
			costumeVeiw.ResetImage();
			costumeVeiw.LoadImageName(costume.sdCostumeImage);
		}
		if(revCostumeVeiw != null)
		{
			revCostumeVeiw.ResetImage();
			revCostumeVeiw.LoadImageName(costume.sdRevCostumeImage);
		}
		if(costumeIcon != null)
		{
			costumeIcon.ResetImage();
			costumeIcon.LoadImageName(costume.iconPath);
		}

		// For example, costumeId 5 and resourceId 7 give two lines, "ID=5" and "リソース番号=7".
		txtCostumeId.SetLabel("ID=" + costume.costumeId + "\nリソース番号=" + costume.resourceId);
		txtCostumeName.SetLabel(costume.costumeName);
	}
}
