using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The apartment's page. Over its panels it holds the wait screen that locks the screen while a
/// skit or a request runs (with a message, and with the face of the character who acts), the scale
/// button that zooms the apartment (ApartmentManager.OnScaleButton) and the speed button that plays
/// a running skit fast; the panel that shows the speed button puts the time scale back after the
/// skit. The top panel gets the scale button as its panorama button. It makes the apartment scene
/// again when none is left.
/// </summary>
public class ApartmentPageController : PageController
{
	[SerializeField, DisplayName("待機画面")]
	private GameObject gmoWaitScreen = null;
	[SerializeField, DisplayName("待機メッセージ")]
	private Text txtWaitMessage = null;
	[SerializeField, DisplayName("待機キャラ")]
	private GameImageView imgWaitChara = null;
	[SerializeField, DisplayName("拡大ボタン")]
	private ButtonComponent btnScale = null;
	[SerializeField, DisplayName("早送りボタン")]
	private ButtonComponent btnSpeed = null;
	[SerializeField, DisplayName("早送りの速さ")]
	private float fastTimeScale = 3f;

	public bool isActiveWaitScreen
	{
		get { return gmoWaitScreen != null && gmoWaitScreen.activeSelf; }
	}

	public override void Initialize()
	{
		base.Initialize();
		btnScale.SetBtnInit(ApartmentManager.OnScaleButton);
		btnSpeed.SetBtnInit(OnSpeedButton);
	}

	/// <summary>
	/// The apartment scene is made by the home (CreateApartmentMnitor) and kept across pages; the
	/// studio destroys it when it opens. Coming back to the apartment's pages without it (the
	/// studio's back to APARTMENT_TOP), the page makes it again as the home does, before its
	/// panels, which read the apartment's manager, prepare.
	/// </summary>
	protected override void ViewActionPrep()
	{
		ApartmentScene apartmentScene = (null == ContentsBehaviour<ApartmentManager>.Instance) ? ApartmentManager.Create() : null;
		if (null == apartmentScene)
		{
			base.ViewActionPrep();
			return;
		}
		apartmentScene.ViewPrep();
		apartmentScene.ViewWillInstantiate((PrefabBehaviour component) => base.ViewActionPrep());
	}

	/// <summary>
	/// The top panel's panorama button is the scale button: it zooms through the panel's scaling
	/// event and shows whether the panorama is on.
	/// </summary>
	public override void UpdatePanel(PanelController ctrl)
	{
		base.UpdatePanel(ctrl);
		var top = ctrl as ApartmentTopPanelController;
		if (top != null)
		{
			top.SetPanoramaButton(btnScale);
		}
	}

	public void ActiveWaitScreen(bool isActive, string message = "")
	{
		ActiveWaitScreenWithChara(isActive, message, -1);
	}

	/// <summary>
	/// charaId 0 or below shows no face.
	/// </summary>
	public void ActiveWaitScreenWithChara(bool isActive, string message, int charaId)
	{
		gmoWaitScreen.SafeActive(isActive);
		if (txtWaitMessage != null)
		{
			txtWaitMessage.SetLabel(message);
			txtWaitMessage.SafeActive(!string.IsNullOrEmpty(message));
		}
		MstCharaData chara = (isActive && 0 < charaId) ? Cache.mst.GetCharaData(charaId) : null;
		imgWaitChara.SafeActive(chara != null);
		if (chara != null)
		{
			imgWaitChara.LoadImageName(chara.GetFaceIconPath(false));
		}
	}

	public void ActiveScaleButton(bool isActive)
	{
		btnScale.SafeActive(isActive);
	}

	public void ActiveSpeedButton(bool isActive)
	{
		btnSpeed.SafeActive(isActive);
	}

	private void OnSpeedButton()
	{
		Time.timeScale = fastTimeScale;
	}
}
