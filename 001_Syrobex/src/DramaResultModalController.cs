using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Experience result after a story episode. SetData must run before the modal opens, because the
/// gain is computed from the cached user data minus prevParamData.
/// </summary>
public class DramaResultModalController : ModalController {
	
	//--- Inspecter variable ---
	
	[SerializeField, DisplayName("アニメーター")]
	private Animator animator;
	
	[SerializeField, DisplayName("経験値")]
	private Text txtExp;
	[SerializeField, DisplayName("ユーザの経験値情報")]
	private PlayerExpGaugeView playerExpGauge;
	
	[SerializeField, DisplayName("expGauge")]
	private Image imgExp;

	[SerializeField, DisplayName("gaugePoint")]
	private Transform gaugePoint;

	//--- Public variable ---

	/// <summary> プレイヤーのパラメータ </summary>
	public UserParamData prevParamData;

	//--- Private variable ---
	
	//決定ボタンを押した時のコールバック
	private Action callback;

	private string strEpisodeTitle = string.Empty;	// エピソードタイトル

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="episodeTitle">message</param>
	public void SetData(UserParamData data, string episodeTitle, Action cb = null) {
		// This is the snapshot from before the episode. The gain shown and animated is
		// Cache.user.param.exp minus this value, e.g. 1200 - 950 = 250.
		prevParamData = data;
		strEpisodeTitle = episodeTitle;
		this.callback = cb;
	}

	/// <summary> モーダルが開き始めて、見えるようになった時に発生するイベント </summary>
	protected override void ViewActionWillApper() {
		// モーダルのタイトル
		this.txtTitle.SetLabel(strEpisodeTitle);

		// 獲得経験値
		int expValue = Cache.user.param.exp - prevParamData.exp;

		// ユーザーの経験値情報をセット
		if (playerExpGauge != null) {
			playerExpGauge.InitPlayerExpgauge(prevParamData);
		}
		this.txtExp.SetLabel(expValue);

			
		base.ViewActionWillApper();
	}

	/// <summary> アニメーション 経験値ゲージの結果表示 </summary>
	private void UserRankUpped() {	// ランクアップした時の処理
		//サウンド再生(経験値の獲得音)
		AppAudioManager.PlaySE(DEFINE_SE.RANK_UP);

		// AugeatorのLevelUpのフラグをオンにする
		this.animator.SetBool("isLevelUp", true);
	}

	private void UserExpGaugeEnd() {	// 経験値ゲージの移動が終わった時に一度だけ呼ばれる処理
		//ループサウンド停止
		AppAudioManager.StopLoopSE(true);
	}

	/// <summary> 経験値ゲージの回転表示アニメーション </summary>
	void Update() {
		//経験値が100%になるまで表示をくるくるさせる
		if(null != this.imgExp && null != this.gaugePoint) {
			// The marker turns with the remaining fill. At fillAmount 0.25 it is rotated 270
			// degrees, and at a full gauge it sits at 0.
			this.gaugePoint.SetEulerAnglesZ((1f - this.imgExp.fillAmount) * 360f);
		}
	}

	/// <summary> アニメーション 経験値ゲージの減算表示 </summary>
	private void AnimationGauseStart() {
		if (this.playerExpGauge != null) {
			// This is recomputed here rather than stored, so it uses the cache as it is when the
			// animation event fires.
			int expValue = Cache.user.param.exp - prevParamData.exp;
			// The rank-up and end callbacks fire from the gauge. The loop sound started below is
			// stopped in UserExpGaugeEnd or on decide.
			this.playerExpGauge.SetGaugeMove(this.prevParamData.rank, this.prevParamData.exp, expValue, this.UserRankUpped, this.UserExpGaugeEnd);
			
			//サウンド再生
			AppAudioManager.PlayLoopSE(11);
		}
	}

	//--- Override function ---
	/// <summary> [ボタンの実装用メソッド] 決定ボタンを押した時の処理 </summary>
	public override void OnDecideButton() {
		// This stops the gauge loop sound even if the player skips before the gauge finishes.
		AppAudioManager.StopLoopSE(true);

		if (this.callback != null) {
			this.callback();
		}

		base.OnDecideButton();
	}

	/// <summary> [ボタンの実装用メソッド] キャンセルボタンを押した時の処理 </summary>
	public override void OnCancelButton() {
	}
}
