/*
 * Displays one live spot tile: its release state (shadow, key, released icon), a countdown for
 * either the user's timed release or a forced-open term, and a rotating ribbon of active bonus
 * labels. Init stores the master and user data, then runs CheckStatus, DisplayTime and
 * SetEventRibbons in that order. Update repeats DisplayTime every frame and rebuilds the ribbons
 * once timeEnd has passed. Ribbon names sit in a linked list that SetNextImage rotates, and
 * ChangeEventRibbon advances it and replays the ribbon animation. A tap, or a forced term opening
 * while the tile is selected, calls the callback passed to Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LiveSpotDataView : SpotDataView
{
#pragma warning disable 0649
	[SerializeField, DisplayName ("未開放の黒い影オブジェクト")]
	private GameObject		objUnReleaseShadow;

	[SerializeField, DisplayName ("開放可能時の鍵オブジェクト")]
	private GameObject		objReleasable;

	[SerializeField, DisplayName ("残り時間表示オブジェクト")]
	private GameObject		objRestTime;

	[SerializeField, DisplayName ("開放されたアイコン")]
	private GameObject		objReleasedIcon;

	[SerializeField, DisplayName ("イベントリボンのAnimation")]
	private Animation		ribbonAnimation;

	[SerializeField, DisplayName ("イベントリボンの画像")]
	private GameImageView	ribbonImage;

	[SerializeField]
	private Text			txtRestTimePrefix;

	[SerializeField]
	private Text			txtRestTime;

	[SerializeField]
	private bool			displayHours;

	[SerializeField]
	private LayoutGroup		layoutGroup;
#pragma warning restore 0649

	private MstLiveSpotData						mLiveSpotData;
	private UserLiveSpotReleaseData				uLiveSpotData;
	private Action<MstLiveSpotData, UserLiveSpotReleaseData, LiveSpotDataView> tapedAction;
	/// <summary>
	/// Seconds component of the last drawn rest time; Init and app resume set it to -1 to request a
	/// redraw.
	/// </summary>
	private int									preRestSeconds		= -1;
	/// <summary>
	/// True once a forced-open term has been seen open, so OnButton fires on the transition into
	/// open rather than on every frame.
	/// </summary>
	private bool								wasForceOpened		= false;
	/// <summary>
	/// Moment after which Update rebuilds the ribbons: the current bonus detail's validTo, the
	/// start of the next or earliest future bonus, or DateTime.MaxValue when there is none.
	/// </summary>
	private System.DateTime						timeEnd;
	/// <summary>
	/// Ribbon image names in rotation order; the front entry is the next one shown.
	/// </summary>
	private LinkedList<string>					eventRibbonList		= new LinkedList<string>();

	/// =================================================================================
	/// 初期化
	/// =================================================================================

	public void Init(MstLiveSpotData liveSpotData,  UserLiveSpotReleaseData userSpotRelease, Action<MstLiveSpotData, UserLiveSpotReleaseData, LiveSpotDataView> _tapedAction = null)
	{
		this.mLiveSpotData  = liveSpotData;
		this.uLiveSpotData  = userSpotRelease;
		tapedAction			= _tapedAction;
		// Cleared so a reused view can trigger OnButton again when a forced term opens.
		wasForceOpened		= false;

		// Without master data nothing is drawn, and DisplayTime returns early on later frames.
		if(mLiveSpotData == null){
			return;
		}

		base.Init (mLiveSpotData.mapSpotData, null);

		if(this.spotImageView!=null)
			this.spotImageView.LoadImageName (mLiveSpotData.mapSpotData.SmallBGImageResource);

		// ステータス確認
		CheckStatus (liveSpotData, userSpotRelease);

		// 残り時間
		GameObjectExtension.SafeActive(objRestTime, false);
		// Resetting to -1 makes DisplayTime write the labels even if the seconds match a value
		// left from earlier data.
		preRestSeconds = -1;
		DisplayTime ();

		// 強制解放
		if (uLiveSpotData != null) {
			// A forced release hides the new badge even when isNew is set.
			bool isForce = uLiveSpotData.isForce;
			SetForceIcon (isForce);
			if (isForce) {
				SetNewIcon (false);
			} else {
				SetNewIcon (uLiveSpotData.isNew);
			}
		}

		// 開催リボン
		SetEventRibbons (mLiveSpotData);
	}

	/// <summary>解放状態確認</summary>
	private void CheckStatus(MstLiveSpotData liveSpotData,  UserLiveSpotReleaseData userSpotRelease)
	{
		// The released icon is always hidden first; a status outside the three cases leaves the
		// shadow and key as they were.
		MstLiveSpotData.STATUS status = mLiveSpotData.CheckReleased (userSpotRelease);
		GameObjectExtension.SafeActive(objReleasedIcon, false);

		switch (status) {
		case MstLiveSpotData.STATUS.OPEN:
			GameObjectExtension.SafeActive(objUnReleaseShadow, false);
			GameObjectExtension.SafeActive(objReleasable, false);
			// An open spot shows the released icon only when its map spot has other conditions.
			GameObjectExtension.SafeActive(objReleasedIcon, liveSpotData.mapSpotData.haveOtherCondition);
			break;

		case MstLiveSpotData.STATUS.RELEASABLE:
			GameObjectExtension.SafeActive(objUnReleaseShadow, true);
			GameObjectExtension.SafeActive(objReleasable, true);
			break;

		case MstLiveSpotData.STATUS.UNRELEASABLE:
			GameObjectExtension.SafeActive(objUnReleaseShadow, true);
			GameObjectExtension.SafeActive(objReleasable, false);
			break;
		}
	}

	/// <summary>リボン設定</summary>
	private void SetEventRibbons(MstLiveSpotData liveSpotData)
	{
		AppDebug.Log("SetEventRibbons", "Develop");
		eventRibbonList.Clear ();

		if (liveSpotData == null) {
			timeEnd = DateTime.MaxValue;
			return;
		}

		// Resolves the open bonus term, then its detail; when either is missing, the spot's own
		// bonus labels are used instead.
		MstMapSpotBonusTermData		termData 	= Cache.mst.GetOpenBonusTerm(liveSpotData.mapSpotId);
		MstMapSpotBonusTermDetailData detailData= (termData != null) ? Cache.mst.GetOpenBonusTermDetailData(termData.bonusTermDetailId) : null;

		if (detailData == null) {
			// Each check returns an empty string when that bonus does not apply; AddFirst puts
			// later checks in front, so the list ends as luck, growth item, friendship, closeness,
			// card exp, player exp, and luck is shown first.
			if (liveSpotData.CheckPlayerExp () != string.Empty) {
				eventRibbonList.AddFirst (liveSpotData.CheckPlayerExp ());
			}
			if (liveSpotData.CheckCardExp () != string.Empty) {
				eventRibbonList.AddFirst (liveSpotData.CheckCardExp ());
			}
			if (liveSpotData.CheckClosenessPt () != string.Empty) {
				eventRibbonList.AddFirst (liveSpotData.CheckClosenessPt ());
			}
			if (liveSpotData.CheckFriendShipPoint () != string.Empty) {
				eventRibbonList.AddFirst (liveSpotData.CheckFriendShipPoint ());
			}
			if (liveSpotData.CheckGrowthItemNum () != string.Empty) {
				eventRibbonList.AddFirst (liveSpotData.CheckGrowthItemNum ());
			}
			if (liveSpotData.CheckLuckPoint () != string.Empty) {
				eventRibbonList.AddFirst (liveSpotData.CheckLuckPoint ());
			}
			// Without an open detail, ribbons refresh when a bonus starts: the next detail of the
			// current term, or else the earliest future term.
			timeEnd = DateTime.MaxValue;

			// 公開前との対応
			if (termData != null) {
				MstMapSpotBonusTermDetailData nextDetailData = Cache.mst.GetNextBonusTermDetail (termData);
				if (nextDetailData != null) {
					timeEnd = nextDetailData.validFrom;
				}
			} else {
				// 複数ある場合はvalidFromの最速をとる
				List<MstMapSpotBonusTermData> termDatas = Cache.mst.GetSpotBonusTermList(liveSpotData.mapSpotId);
				if (termDatas != null) {
					MstMapSpotBonusTermData tmpTermData = null;
					foreach (var term in termDatas) {
						if (term.isFutureData) {
							// Keeps the earliest validFrom among future terms, e.g. terms starting
							// at 10:00 and 09:00 give 09:00.
							if (tmpTermData == null || tmpTermData.validFrom > term.validFrom) {
								tmpTermData = term;
							}
						}
					}
					if (tmpTermData != null) {
						timeEnd = tmpTermData.validFrom;
					}
				}
			}
		} else {
			// An out-of-schedule detail hides the ribbon with the list empty and timeEnd
			// unchanged, so if timeEnd is already past, Update calls this again on following
			// frames.
			if (detailData.isInScedule == false) {
				GameObjectExtension.SafeActive(ribbonImage, false);
				return;
			}

			if (detailData.CheckPlayerExp (liveSpotData.playerExpPercent) != string.Empty) {
				eventRibbonList.AddFirst (detailData.CheckPlayerExp (liveSpotData.playerExpPercent));
			}
			if (detailData.CheckCardExp (liveSpotData.cardExpPercent) != string.Empty) {
				eventRibbonList.AddFirst (detailData.CheckCardExp (liveSpotData.cardExpPercent));
			}
			if (detailData.CheckClosenessPt (liveSpotData.closenessPtPercent) != string.Empty) {
				eventRibbonList.AddFirst (detailData.CheckClosenessPt (liveSpotData.closenessPtPercent));
			}
			if (detailData.CheckFriendShipPoint (liveSpotData.friendShipPointPercent) != string.Empty) {
				eventRibbonList.AddFirst (detailData.CheckFriendShipPoint (liveSpotData.friendShipPointPercent));
			}
			if (detailData.CheckGrowthItemNum (liveSpotData.growthItemNumPercent) != string.Empty) {
				eventRibbonList.AddFirst (detailData.CheckGrowthItemNum (liveSpotData.growthItemNumPercent));
			}
			if (detailData.CheckLuckPoint (liveSpotData.luckPointValue) != string.Empty) {
				eventRibbonList.AddFirst (detailData.CheckLuckPoint (liveSpotData.luckPointValue));
			}
			timeEnd = detailData.validTo;
		}

		GameObjectExtension.SafeActive(ribbonImage, true);
		// With one label, SetNextImage shows it and ChangeEventRibbon rotates back to the same
		// label and starts the animation; with several, ChangeEventRibbon alone shows the front
		// one.
		if (eventRibbonList.Count == 1) {
			SetNextImage();
			ChangeEventRibbon();

		} else if(eventRibbonList.Count > 1) {
			ChangeEventRibbon();

		} else {
			GameObjectExtension.SafeActive(ribbonImage, false);
		}
	}

	/// <summary>リボン切り替え</summary>
	public void ChangeEventRibbon()
	{
		AppDebug.Log("ChangeEventRibbon!!!", "Develop");
		if (eventRibbonList.Count < 1) {
			return;
		}

		SetNextImage();
		// Stop before Play restarts the animation from the beginning even while it is playing.
		if (null != this.ribbonAnimation) {
			this.ribbonAnimation.Stop();
			this.ribbonAnimation.Play ();
		}
	}

	/// <summary>次に表示すべきリボンをセット</summary>
	private void SetNextImage()
	{
		if (eventRibbonList.Count >= 1) {
			// The front name moves to the back and is loaded, e.g. [A,B,C] shows A and becomes
			// [B,C,A].
			string value = eventRibbonList.First.Value;
			eventRibbonList.AddLast(value);
			eventRibbonList.RemoveFirst ();
			if(null != ribbonImage) {
				ribbonImage.LoadImageName(value);
			}
		}
	}

	/// =================================================================================
	/// 更新
	/// =================================================================================

	// 残り時間の更新とリボンの期限切れ
	void Update()
	{
		DisplayTime ();

		// The rebuild recomputes timeEnd, so this normally runs once per expiry.
		if(AppDateTime.IsPast (this.timeEnd)) {
			SetEventRibbons (mLiveSpotData);
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (pause == false) {
			// アプリがバックグラウンドから復帰時に強制再描画
			preRestSeconds = -1;
			// After a resume the seconds may match the old value by chance, so the reset forces
			// the labels to be rewritten.
			DisplayTime ();
		}
	}

	/// <summary>残り時間表示</summary>
	private void DisplayTime()
	{
		if (mLiveSpotData == null) {
			return;
		}

		// The user's own timed release takes precedence while it has not expired; a permanent
		// release shows no countdown.
		if (uLiveSpotData != null && uLiveSpotData.isPastRestTime == false) {
			if (uLiveSpotData.isPermanent == true) {
				this.ActivateRestTime (false);
			} else {
				this.ActivateRestTime (true);
				TimeSpan time = uLiveSpotData.restTime;

				// 前回の描画から時間が経過しているときだけ更新する
				if (preRestSeconds != time.Seconds) {
					uGUITextExtension.SetLabel (this.txtRestTimePrefix, AppTextData.GetText("Live", 1006));
					SetRestTimeText (time);
				}
				// 次回と比較するために記録
				preRestSeconds = time.Seconds;
			}
		} else {
			// 強制解放期間を調べる
			MstSpotTermDetailData detail = mLiveSpotData.GetTermDetail();

			// Without a running user release, a forced-open term decides the countdown: to validTo
			// while open, to validFrom before.
			if (detail != null) {
				this.ActivateRestTime (true);
				if (detail.isOpen == true) {
					// 解放まで
					uGUITextExtension.SetLabel(this.txtRestTimePrefix, AppTextData.GetText("Live", 1006));
					SetRestTimeText (detail.validTo.Subtract (AppDateTime.Now));

					// Fires the tap action once when the term turns open while this tile is
					// selected; the flag blocks repeats and is cleared while the term is not yet
					// open.
					if (!wasForceOpened && isSelected) {
						OnButton ();
					}

					wasForceOpened = true;

				} else {
					// 開始まで
					uGUITextExtension.SetLabel(this.txtRestTimePrefix, AppTextData.GetText("Live", 1007));
					SetRestTimeText (detail.validFrom.Subtract (AppDateTime.Now));

					wasForceOpened = false;
				}
			} else {
				this.ActivateRestTime (false);
			}
		}

		// 解放していいかを確認
		CheckStatus (mLiveSpotData, uLiveSpotData);
	}

	/// <summary>残り時間表示をセット</summary>
	private void SetRestTimeText(TimeSpan restTime)
	{
        string strLabel = null;

        if(displayHours)
        {
            // Shows total hours, so anything past 24 hours includes the days; for example 1
            // day 2 hours shows as 26:00:00.
            strLabel = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)restTime.TotalHours, restTime.Minutes, restTime.Seconds);
        }
        else if (1 <= restTime.TotalHours)
        {
            strLabel = AppTextData.GetText("Live", 1008, (int)restTime.TotalHours);
        }
        else
        {
            strLabel = string.Format("{0:D2}:{1:D2}", restTime.Minutes, restTime.Seconds);
        }

        uGUITextExtension.SetLabel(this.txtRestTime, strLabel);
    }

	private void ActivateRestTime(bool isActive) 
	{
		if (objRestTime != null) {
			// Toggles and relayouts only on an actual change, so per-frame calls do not rebuild
			// the layout every frame.
			if (objRestTime.activeSelf != isActive) {
				GameObjectExtension.SafeActive(objRestTime, isActive);
				if (null != this.layoutGroup) {
					this.layoutGroup.SetLayoutVertical ();
				}
			}
		}
	}

	override protected void OnButton ()
	{
		// コンテキストを表示
		if (tapedAction != null) {
			tapedAction (mLiveSpotData, uLiveSpotData, this);
		}
	}
}
