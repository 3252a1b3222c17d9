/*
 * Modal that asks for one line of text. SetData sets the title, placeholder, sub text, length
 * limit and starting value, and stores both callbacks. Deciding hides the modal, then passes the
 * field's text to enterAction. Cancelling runs cancelAction first, then hides.
 */
#pragma warning disable 0108

using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// テキスト入力モーダル
/// </summary>
public class TextInputModalController : ModalController
{
	#region SerializeField

	[SerializeField, DisplayName("プレースホルダー")] private Text txtPlaceholder;

	[SerializeField, DisplayName("サブテキスト")] private Text txtSub;

	[SerializeField, DisplayName("入力フィールド")] private InputField inputField;

	[SerializeField, DisplayName("影")] private GameObject gmoShadow;

	#endregion SerializeField

	#region Field

	public System.Action<string> enterAction;

	public System.Action cancelAction;

	#endregion Field

	#region Function

	public void SetData(System.Action<string> enterAction, int characterLimit, string titleText, string defaultValue, string placeHolderText, string subText, System.Action cancelAction = null)
	{
		this.enterAction = enterAction;

		txtTitle.SetLabel(titleText);

		// The limit and the default value are only applied when an input field is assigned.
		if(null != inputField)
		{
			inputField.characterLimit = characterLimit;
			inputField.text = defaultValue;
		}
		txtPlaceholder.SetLabel(placeHolderText);
		txtSub.SetLabel(subText);

		this.cancelAction = cancelAction;
	}

	public void DisplayShadow(bool isActive)
	{
		gmoShadow.SafeActive(isActive);
	}

	public override void OnDecideButton()
	{
		// The order differs from cancel: decide hides first and then calls back, while cancel
		// calls back first.
		HideModal();

		if(enterAction != null)
		{
			var text = inputField.text.ToString();
			enterAction(text);
		}
	}

	public override void OnCancelButton()
	{
		if(cancelAction != null)
		{
			cancelAction.Invoke();
		}
		HideModal();
	}

	#endregion Function
}
