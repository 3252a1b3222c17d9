/*
 * Shows one member of a character group, chosen by the serialized charaId. In character mode it
 * loads the character image and turns it into a button that opens that character's profile and
 * scales on hover; otherwise it only loads the name plate image.
 */
using UnityEngine;



/// <summary>
/// キャラグループ構成キャラのデータビュー
/// </summary>
public class GroupCharactorDataView : PrefabBehaviour
{
	[SerializeField]
	private int charaId;
	[SerializeField]
	private GameImageView charaImage;
	[SerializeField]
	private GameImageView nameImage;
	[SerializeField]
	private ButtonComponent buttonComponent;
	[SerializeField]
	private ButtonScaler buttonScaler;
	[SerializeField]
	private bool isChara = true;

	protected void Awake () {
		if (isChara) {
			if (this.buttonComponent != null) {
				this.buttonComponent.BtnInit (new BtnOption (string.Empty, 1, this.OnClick));
			}
			if (this.buttonScaler != null) {
				// Hover handlers are bound only when a scaler exists, since both call into it.
				if (this.buttonComponent != null) {
					this.buttonComponent.BtnInit (this.OnMouseOver, ButtonComponent.Trigger.OnMouseOver);
				}
				if (this.buttonComponent != null) {
					this.buttonComponent.BtnInit (this.OnMouseOut, ButtonComponent.Trigger.OnMouseOut);
				}
			}
			// The id is padded to four digits, so charaId 7 loads
			// chara_group/chara/chara_0007.png.
			this.charaImage.LoadImageName (string.Format ("chara_group/chara/chara_{0:D4}.png", this.charaId));
		} else {
			this.nameImage.LoadImageName (string.Format ("chara_group/name_plate/name_plate_{0:D4}.png", this.charaId));
		}
	}

	private void OnClick () {
		Syrobex.PageManager.AddOpen ("APARTMENT_PROFILE", false, new CmnCharaProfilePanelController.ReciveData (this.charaId, false));
	}

	private void OnMouseOver () {
		this.buttonScaler.UpdateTween (true);
	}

	private void OnMouseOut () {
		this.buttonScaler.UpdateTween (false);
	}
}
