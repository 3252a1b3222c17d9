/*
 * Runs a login bonus stamp card modal from a login bonus API result. SetData stores the result and
 * its master data, ViewActionPrep downloads the character voice before continuing the base
 * preparation, and ViewActionWillApper lays the stamp views out in a grid. When the result asks
 * for the effect, a coroutine plays the earned stamp, the item popup, the next-item line and the
 * next stamp in turn, and each wait is cut short once the tap button is pressed. isSkiped and
 * isAllEnd are shared between that coroutine and the tap handler: a tap first skips the waits, and
 * only once the sequence has ended does a tap close the modal and run the end action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusModalControllerBase : ModalController
{
//---入力データ関連開始---
	// ログボ固有
	[SerializeField, DisplayName("ログボ固有")]
	private Animator logboAnimator;

	// スタンプ貰えたアイテムの表示
	[SerializeField]
	protected ItemDataView getItemDataView; 

	// キャラ配置元
	[SerializeField, DisplayName("キャラ配置元")]
	protected Transform tranCharaRoot;

	// セリフ
	[SerializeField, DisplayName("セリフ表示View")]
	private TalkWindowView talkView;

	// スタンプ配置元
	[SerializeField, DisplayName("スタンプ配置元")]
	protected Transform trnStampRoot;

	// タップできるか
	private bool	isSkiped		= false;
	/// <summary>
	/// Set once the stamp sequence has finished, or at once when no effect plays; only then does a
	/// tap close the modal, and AnimOpened plays the tap prompt.
	/// </summary>
	private bool	isAllEnd		= false;
	// タップボタン
	[SerializeField]
	private ButtonComponent	tapButton;

	// スタンプの間隔
	[SerializeField]
	protected int	gridX = 126;
	/// <summary>
	/// Pixel spacing between stamp columns (gridX) and rows (gridY); stamps fill rows of gridCount
	/// from left to right and the rows go downward.
	/// </summary>
	[SerializeField]
	protected int	gridY = 138;
	[SerializeField]
	protected int	gridCount = 4;
	// スタンプのスケール
	[SerializeField, DisplayName("スタンプのスケール")]
	protected float	stampScale = 1.0f;

	// アイテムデータ
	protected MstLoginBonusItemData getItemData = null;
	/// <summary>
	/// Item of the stamp after the one just earned; it stays null when no stamp has that number,
	/// which makes the coroutine use the last message and voice.
	/// </summary>
	protected MstLoginBonusItemData nextItemData = null;

	// スタンプ演出開始までの時間
	[SerializeField, DisplayName("スタンプ演出開始までの時間")]
	protected float waitForStart = 2.0f;

	// 作ったスタンプ達
	protected Dictionary<int, LoginBonusStampDataView> makedLoginBonusStampView = null;

	protected LoginBonusApiData.Data apiData;
	protected MstLoginBonusData mstLoginBounsData;
	protected MstLoginBonusCharaData mstLoginBounsCharaData;
	protected MstCharaData mstCharaData;
	protected Action endAction;

//---入力データ関連終了---

	// 入力用
	public void SetData(LoginBonusApiData.Data data, Action action)
	{
		// Must be called before the modal prepares, because ViewActionPrep and ViewActionWillApper
		// read these fields; the chain below reads loginBonusData and loginBonusCharaData without
		// null checks.
		this.apiData = data;
		this.endAction = action;

		this.mstLoginBounsData = this.apiData.loginBonusData;	// データは中に保活してもらう感じがいいかな
		this.mstLoginBounsCharaData = this.mstLoginBounsData.loginBonusCharaData;
		this.mstCharaData = this.mstLoginBounsCharaData.charaData;
	}

	protected override void ViewActionPrep()
	{
		// Without character data, no voice is downloaded and the base preparation runs at once.
		// Otherwise it runs from the download callback, so the voice is ready before the modal
		// appears.
		if(this.mstLoginBounsCharaData != null && this.mstLoginBounsCharaData.charaData != null)
		{
			//ダウンロード対象のボイスを決定
			ResourceDownLoad rdl = new ResourceDownLoad(
				(AccessKeeper _keeper) => {
					base.ViewActionPrep();
				}
			);
			MstVoiceResourceData voiceData = Cache.mst.GetVoiceResource(this.mstLoginBounsCharaData.nowVoiceId, this.mstLoginBounsCharaData.charaData);
			if(voiceData != null)
			{
				// The voice is queued only when a resource exists for the current voice id; the
				// downloader is handed to AccessKeeperSet either way.
				rdl.AddVoiceResource(voiceData.charaId, voiceData.fileSetId, false, AppCriAtom.BIND_TYPE.TEMP);
			}
			ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(rdl, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
		}
		else {
			base.ViewActionPrep();
		}
	}

	protected override void ViewActionWillApper()
	{
		this.tapButton.SetBtnInit( this.OnPushedTapButton );
		if(this.apiData != null)
		{
			// Both flags are reset here, so a modal that is shown again starts its sequence
			// unskipped.
			this.isSkiped = false;
			this.isAllEnd = false;

			//スタンプを作る
			this.MakeStamp(this.mstLoginBounsData, this.apiData.getStampNo, this.apiData.playEffect);

			//演出再生
			if(this.apiData.playEffect)
			{
				StartCoroutine(this.PlayStampAnimation(this.apiData));
			}
			else
			{
				// Without the effect, the card is already shown in its final state, so the tap
				// prompt and closing are allowed right away.
				this.SetTapButtonActive();
				isAllEnd = true;
			}
		}

		base.ViewActionWillApper();
	}

	//OPENが完了した際に呼ばれる
	public override void AnimOpened()
	{
		// Covers the case where the sequence ended before the open animation finished; the tap
		// prompt is played now.
		if(this.isAllEnd)
		{
			this.SetTapButtonActive();
		}
	}

	//タップボタンを有効にする
	private void SetTapButtonActive()
	{
		this.PlayAnime("tapscreen");
	}

	// ログボのキャラ配置
	protected virtual void DisplayChara(MstLoginBonusCharaData loginBonusCharaData){}

	// 全スタンプ作る
	protected virtual void MakeStamp(MstLoginBonusData loginBonusData, int clearedStampNo, bool playCleareEffect)
	{
		// 初期化
		this.getItemData = null;
		this.nextItemData = null;

		this.makedLoginBonusStampView = new Dictionary<int, LoginBonusStampDataView>();
		{
			for (int i = 0; i < loginBonusData.loginBonusStampList.Count; i++)
			{
				MstLoginBonusStampData stampData = loginBonusData.loginBonusStampList[i];
				int stampIndex = i;

				// クリア演出するかどうか
				bool isCleared;
				if (playCleareEffect)
				{
					// With the effect, the stamp just earned starts uncleared so the coroutine can
					// animate it. For example, clearedStampNo 3 marks stamps 1 and 2 as cleared,
					// while without the effect it marks stamps 1 to 3.
					isCleared = stampData.stampNo < clearedStampNo;
				}
				else
				{
					isCleared = stampData.stampNo <= clearedStampNo;
				}

				if (stampData.stampNo == clearedStampNo)
				{ // 今取ったアイテムとして持っておく(ポップアップに表示するのに使うアイテム)
					this.getItemData = stampData.dispLoginBonusItem;
				}

				if(stampData.stampNo == clearedStampNo + 1)
				{ // 次のスタンプとして持っておく
					this.nextItemData = stampData.dispLoginBonusItem;
				}

				// stampData, isCleared and stampIndex are declared inside the loop, so each load
				// callback captures the values of its own stamp.
				PrefabBehaviour.Load<LoginBonusStampDataView>("Prefabs/LoginBonus/LoginStampView", 
					this.trnStampRoot, 
					_view => {
						_view.ViewWillApper();
						_view.InitLoginBonusStamp(stampData, isCleared, stampIndex);

						this.makedLoginBonusStampView.Add(stampData.stampNo, _view);

						// Example with gridCount 4, gridX 126 and gridY 138: index 5 falls in
						// column 1 and row 1, so the stamp sits at x 126 and y -138.
						int x = stampIndex % gridCount * gridX;
						int y = stampIndex / gridCount * gridY;
						Vector2 newPos = _view.rectTransform.anchoredPosition;
						newPos.x = x;
						newPos.y = -y;
						_view.rectTransform.anchoredPosition = newPos;

						_view.rectTransform.SetLocalScale(stampScale, stampScale, 0);
					},
					Cache.CACHE_TYPE.PANEL,
					null
				);
			}
		}

		//配置済アイテムの表示
		if(clearedStampNo > 0)
		{
			// The earned stamp is taken by list position clearedStampNo - 1, so this matches the
			// stamp number only when stamps are numbered from 1 in list order.
			var stampData = loginBonusData.loginBonusStampList[clearedStampNo - 1];
			this.getItemDataView.InitItemData(stampData.dispLoginBonusItem.item, stampData.dispLoginBonusItem.itemNum);
		}
	}

	// アニメを再生する
	private void PlayAnime(string trigger)
	{
		if(null != this.logboAnimator)
		{
			this.logboAnimator.SetTrigger(trigger);
		}
	}

	// スタンプ演出をする
	private IEnumerator PlayStampAnimation(LoginBonusApiData.Data bonusData)
	{
		// The short wait and the loop hold the sequence until the animator's object is active in
		// the hierarchy, so the triggers that follow reach a running animator.
		yield return this.WaitForSecondsWithSkip(0.6f);
		if (null != this.logboAnimator)
		{
			while (!this.logboAnimator.gameObject.activeInHierarchy)
			{
				yield return null;
			}
		}
		yield return null;

		this.SetTapButtonActive();

		int clearedStampNo = bonusData.getStampNo;
		
		LoginBonusStampDataView nowStampView = null;
		LoginBonusStampDataView nextStampView = null;
		// Finds the views of the earned and next stamps by stamp number and puts every other
		// cleared stamp into its cleared pose; the earned stamp is left for PlayClearEffect. Only
		// views that the load callbacks have already added are seen here.
		foreach (var pair in this.makedLoginBonusStampView)
		{
			if (pair.Key == clearedStampNo)
			{ // 今回クリアしたスタンプ
				nowStampView = pair.Value;
			}
			else if (pair.Key == clearedStampNo + 1)
			{ // 次のスタンプ
				nextStampView = pair.Value;
			}
			
			if (pair.Value.isCleared)
			{
				if (pair.Key != clearedStampNo)
				{
					pair.Value.SetCleared();
				}
			}
		}

		//アニメーション演出
		string charaName = mstCharaData.charaName;
		Color signatureColor = mstCharaData.signatureColor;
		
		if(null != this.talkView)
		{
			// When talkView is not set, neither the message nor the voice is played.
			this.talkView.Play(this.mstLoginBounsCharaData.GetDisplayMessage(this.getItemData), charaName, signatureColor); //セリフの準備
			this.talkView.ViewWillApper();
			AppAudioManager.PlayVoice(mstCharaData, this.mstLoginBounsCharaData.nowVoiceId);
		}
		yield return this.WaitForSecondsWithSkip(this.waitForStart);
		
		// 今回のクリアスタンプ
		if(null != nowStampView)
		{
			nowStampView.PlayClearEffect();
		}
		yield return this.WaitForSecondsWithSkip(2.0f);
		this.PlayAnime("popup"); //ポップアップを出現
		yield return this.WaitForSecondsWithSkip(2.0f);
		
		// スキップできるように値を更新
		this.SetTapButtonActive();
		// From here the comment changes to the next-item line, and any earlier voice is stopped
		// before the new one plays.
		this.PlayAnime("changeComment");
		if(null != this.talkView)
		{
			this.talkView.OnButton();//セリフをとばす
			if(null != ContentsBehaviour<AppAudioManager>.Instance)
			{
				ContentsBehaviour<AppAudioManager>.Instance.StopVoice();
			}

			string message = string.Empty;
			int voiceId = 0;

			// ここで、次のスタンプが全て埋まってるかチェック
			if (this.nextItemData != null)
			{
				// With a next stamp, the line names its item; otherwise the card is complete and
				// the last message and voice are used.
				message = this.mstLoginBounsCharaData.GetDisplayNextMessage(this.nextItemData);
				voiceId = this.mstLoginBounsCharaData.nextVoiceId;
			}
			else
			{
				message = this.mstLoginBounsCharaData.displayLastMessage;
				voiceId = this.mstLoginBounsCharaData.lastVoiceId;
			}
			
			this.talkView.Play(message, charaName, signatureColor);
			AppAudioManager.PlayVoice(mstCharaData, voiceId);

			// One frame passes before the skip check so the new message has started. If the player
			// has already tapped, the text is shown in full at once.
			yield return null;
			if (this.isSkiped)
			{
				this.talkView.OnButton();	// スキップしていたらすぐ文字を出す
			}
		}
		
		// 次のスタンプ表示
		if(null != nextStampView)
		{
			nextStampView.SetNextStamp();
		}
		yield return this.WaitForSecondsWithSkip(2.0f);
		// スタンプ演出終わり
		this.isAllEnd = true;
		yield return null;
	}

	private IEnumerator WaitForSecondsWithSkip(float waitTime)
	{
		float nowTime = 0;
		// Adds frame time until it passes waitTime. Once isSkiped is true, the loop breaks before
		// yielding, so every later wait ends in the same frame and a tap collapses the rest of the
		// sequence.
		while(nowTime <= waitTime)
		{
			nowTime += Time.deltaTime;
			if(isSkiped) { break; }
			yield return null;
		}
	}

	// タップボタンを押したとき
	private void OnPushedTapButton()
	{
		// A tap during the sequence only marks it as skipped. A tap after isAllEnd stops the voice
		// and hides the modal, passing endAction on to HideModal.
		this.isSkiped = true;
		if(this.isAllEnd)
		{
			if(null != ContentsBehaviour<AppAudioManager>.Instance)
			{
				ContentsBehaviour<AppAudioManager>.Instance.StopVoice();
			}
			HideModal(endAction);
		}
	}

	/// <summary>
	/// Left empty so cancel never closes this modal; it closes only through the tap button.
	/// </summary>
	public override void OnCancelButton()
	{
		// 何もしない
	}
}
