/*
 * Announces a story unlocked by an event: SetData loads the event's title logo from its id and
 * puts the story title in the release text, and the confetti object is switched on only once the
 * open animation has finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventGetScenarioModalController : ModalController {
	//--- Inspector変数 ---
	[SerializeField, DisplayName("イベント画像")]
	private GameImageView eventLogoView;

	[SerializeField, DisplayName("解放テキスト")]
	private Text txtRelease;

	[SerializeField, DisplayName("紙ふぶき演出")]
	private GameObject gmoParticle;

	#region ライフサイクル

	/// <summary> モーダルが開き始めて、見えるようになった時に発生するイベント </summary>
	protected override void ViewActionPrep() {

		base.ViewActionPrep();
	}
	#endregion

	#region 初期化
	/// <summary> 初期化 </summary>
	public void SetData(int eventId ,MstMainStoryData storyData ) {

		if(null != eventLogoView) {
			// イベントIDからインベントタイトルロゴを設定
			this.eventLogoView.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_TOP_LOGO, eventId));
		}
		
		//解放されました
		txtRelease.SetLabel(storyData.title);

	}
	#endregion

	#region アニメーション

	/// <summary> モーダル開いた時 </summary>
	public override void AnimOpened() {

		// Confetti starts after the modal finishes opening, not during setup.
		gmoParticle.SafeActive(true);

		base.AnimOpened();
	}
	#endregion
}
