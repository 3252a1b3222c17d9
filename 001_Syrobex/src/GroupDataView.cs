/*
 * Loads the background for the serialized groupId on wake with the texture cache off; groupId 12
 * loads background_000012.png.
 */
using UnityEngine;



/// <summary>
/// キャラグループ背景のデータビュー
/// </summary>
public class GroupDataView : PrefabBehaviour
{
	[SerializeField]
	private int groupId;
	[SerializeField]
	private GameImageView groupBackgroundImage;

	protected void Awake () {
		this.groupBackgroundImage.useTexture2DCash = false;
		this.groupBackgroundImage.LoadImageName (string.Format("chara_group/background/background_{0:D6}.png", this.groupId));
	}
}
