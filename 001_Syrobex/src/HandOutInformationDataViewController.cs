/*
 * Shows a contribution gauge and point counter for one scrounge record and animates the gauge when
 * the counter changes. InitDataView reads workUserScrounge and the cached scroungeDefine limits,
 * sets the labels, the main slider and a daily-limit gauge, and marks the view ready.
 * CounterUpdate, which does nothing before that, turns a count into a target fraction of
 * contributionMax, clamped to the day's limit. Update then slides the gauge linearly toward that
 * target over tsukiusaMoveTime seconds while animTsukiusa plays.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

/// <summary>
/// お知らせデータView.
/// </summary>
public class HandOutInformationDataViewController : PrefabBehaviour{

	#region declarations
	[SerializeField] [DisplayName ("貢献度ポイント現在値")] Text txtContributionPointNow;

	[SerializeField] [DisplayName("貢献度ポイント最大値")] Text txtContributionPointMax;

	[SerializeField] [DisplayName("貢献ゲージ")] Slider sliContributionGauge;


	[SerializeField] [DisplayName("貢献リミットゲージ")] Slider sliContributionLimitGauge;

	[SerializeField] [DisplayName("貢献リミットイメージ")] Image imgContributionLimitGauge;

	[SerializeField] [DisplayName("貢献リミットテキスト")] Text txtContributionLimitGauge;
	#endregion
 
	[SerializeField][DisplayName("ツキウサ移動時間")]float tsukiusaMoveTime;

	[SerializeField][DisplayName("ツキウサアニメーション")] Animator animTsukiusa;

	UserScroungeInformationData workUserScrounge = null;

	readonly string strTsukiusaMove = "isTsukiusaMove";
	/// <summary>
	/// contributionDaily as read at InitDataView; CounterUpdate and CounterReset write it back into
	/// the shared workUserScrounge.
	/// </summary>
	int initContributionDayry = 0;

	/// <summary>
	/// Gauge positions as fractions of contributionMax: Old is where the current move started,
	/// After is its target, and Now is the value shown this frame.
	/// </summary>
	float contributionOld = 0;
	float contributionAfter = 0;
	float contributionNow = 0;

	int contributionOldPt = 0;

	bool isMove = false;
	float timer = 0f;
	/// <summary>
	/// Signed distance of one full move, contributionAfter minus contributionOld when the move
	/// starts.
	/// </summary>
	float def = 0f;

	bool isInit = false;
	bool isDirectionR = false;
	/// <summary>
	/// Set when the day's limit equals contributionMax and today's points already reach it; the
	/// gauge then starts at 0 and every counter update is clamped.
	/// </summary>
	bool isZeroMax = false;

	bool isContributionDayGaugeMax = false;

	public HandOutInformationDataViewController() {
	}


	public void Update()
	{
		//値が動くなら値増減
		//時間がたったら止める
		if(isMove)
		{
			timer += Time.deltaTime;
			// With contributionOld 0.2, a target of 0.5 (def 0.3) and tsukiusaMoveTime 1, the
			// gauge shows 0.35 after 0.5 s.
			contributionNow = contributionOld + (def * (timer / tsukiusaMoveTime));
			sliContributionGauge.value = contributionNow;
			// The direction picks the stop test; an equal start and target fall to the else branch
			// and stop on the first frame.
			if(contributionOld < contributionAfter)
			{
				//Counterが増えた場合
				if( contributionNow >= contributionAfter)
				{
					//これ以上追えないので止める
					isMove = false;
					animTsukiusa.SetBool(strTsukiusaMove,false);
					timer = 0f;
					contributionOld = contributionAfter;
					AppDebug.Log("contributionOld1"+contributionOld,"Develop");

					sliContributionGauge.value = contributionAfter;
				}
			}
			else
			{
				//Counterが減った場合
				if(contributionNow <= contributionAfter)
				{
					//これ以上追えないので止める
					isMove = false;
					animTsukiusa.SetBool(strTsukiusaMove,false);
					timer = 0f;
					contributionOld = contributionAfter;
					sliContributionGauge.value = contributionAfter;
				}
			}
		}
	}


	public void InitDataView(UserScroungeInformationData userScroungeInfo)
	{
		workUserScrounge = userScroungeInfo;
		initContributionDayry = workUserScrounge.contributionDaily;
		contributionOldPt = initContributionDayry;

		int nowContribution = workUserScrounge.contributionTotal;
		int dayLimitPt = workUserScrounge.contributionTodayStart + Cache.user.scroungeDefine.contributionMaxDaily;
		int afterContribution = workUserScrounge.contributionTodayStart + workUserScrounge.contributionDaily;
		int maxpt = Cache.user.scroungeDefine.contributionMax;

		// The day's cap lands exactly on contributionMax.
		if(dayLimitPt == maxpt)
		{
			isContributionDayGaugeMax = true;
			if(afterContribution >= maxpt)
			{
				isZeroMax = true;
			}
		}


		if(isZeroMax)
		{
			contributionOld = 0;
		}
		else
		{
			contributionOld = (float)nowContribution/(float)maxpt;
		}
		contributionAfter = contributionOld;

		this.txtContributionPointNow.SetLabel(nowContribution);
		this.txtContributionPointMax.SetLabel(maxpt);
		// The slider shows total/max even when isZeroMax puts contributionOld at 0, so the first
		// move animates from an empty gauge.
		sliContributionGauge.value = ((float)nowContribution/(float)maxpt);
	
		//貢献頒布Ptを超えたら赤字になるように
		if(dayLimitPt > maxpt)
		{
			imgContributionLimitGauge.gameObject.SetActive(false);
			//最大より超えていたら赤字で
			if(afterContribution > maxpt)
			{
				imgContributionLimitGauge.gameObject.SetActive(true);

				sliContributionLimitGauge.value = (((float)(dayLimitPt-maxpt)/(float)maxpt));
				this.txtContributionLimitGauge.SetLabel(dayLimitPt-maxpt);
			}
		}
		else
		{
			imgContributionLimitGauge.gameObject.SetActive(true);
			if(isContributionDayGaugeMax)
			{
				if(isZeroMax)
				{
					//0の時
					sliContributionLimitGauge.value = 0;
					this.txtContributionLimitGauge.SetLabel(0);
				}
				else
				{
					sliContributionLimitGauge.value = 1;
					this.txtContributionLimitGauge.SetLabel(dayLimitPt);
				}
			}
			else
			{
				sliContributionLimitGauge.value = (((float)dayLimitPt/(float)maxpt));
				this.txtContributionLimitGauge.SetLabel(dayLimitPt);
			}
		}

		isInit = true;
	}


	public void CounterUpdate(int count)
	{
		// Before InitDataView, workUserScrounge is unset.
		if(!isInit) return;

		// Despite its name, this is start plus daily points before the reset; it is used only for
		// the crossing test at 339.
		int dayLimitPt = workUserScrounge.contributionTodayStart + workUserScrounge.contributionDaily;

		int nowContribution = workUserScrounge.contributionTotal + workUserScrounge.contributionDaily;

		//あらかじめ設定しておいたcontributionDailyをまた足さないように引いておく
		workUserScrounge.contributionDaily = initContributionDayry;

		int afterContribution = workUserScrounge.contributionTotal + count;

		//その日のPtの最大値
		int dayLimitPt2 = workUserScrounge.contributionTodayStart + Cache.user.scroungeDefine.contributionMaxDaily;

		//今の
		int nowContributionCounter = workUserScrounge.contributionTotal + workUserScrounge.contributionDaily;

		//dayLimitPtの超えていたらflgをたてる　ゲージは最大で表示
		bool isDayLimitFlg = false;
		AppDebug.Log("dayLimitPt"+dayLimitPt2+" : afterContribution"+afterContribution,"Develop");
		// With start 80 and daily cap 30, a target of 120 becomes 110 and is flagged; isZeroMax
		// always clamps.
		if(dayLimitPt2 < afterContribution || isZeroMax)
		{
			afterContribution = dayLimitPt2;
			isDayLimitFlg = true;
		}
		AppDebug.Log("dayLimitPt"+dayLimitPt2+" : afterContribution"+afterContribution,"Develop");

		//次の日になった場合, 次の日への最大値で表示する
		if(dayLimitPt > Cache.user.scroungeDefine.contributionMax)
		{
			// A day that crosses contributionMax wraps the target, so 110 with max 100 becomes 10.
			afterContribution = afterContribution % Cache.user.scroungeDefine.contributionMax;
		}

		if(isDayLimitFlg)
		{
			//最大貢献を超えた場合
			if(isContributionDayGaugeMax)
			{
				if(!isZeroMax)
				{
					this.txtContributionPointNow.SetLabel(AppTextData.GetText("Common", 1003,Cache.user.scroungeDefine.contributionMaxDaily));
					contributionAfter = 1;
				}
				else
				{
					this.txtContributionPointNow.SetLabel(AppTextData.GetText("Common", 1003,afterContribution%Cache.user.scroungeDefine.contributionMax));
					contributionAfter = 1;
				}
			}
			else
			{
				this.txtContributionPointNow.SetLabel(AppTextData.GetText("Common", 1003,afterContribution%Cache.user.scroungeDefine.contributionMax));
				contributionAfter = (float)(afterContribution%Cache.user.scroungeDefine.contributionMax)/(float)Cache.user.scroungeDefine.contributionMax;
			}
		}
		else
		{
			this.txtContributionPointNow.SetLabel(afterContribution);
			// An uncapped target at or past max fills the gauge when the current total was below
			// max, or when the day's cap equals max; otherwise the remainder fraction is used.
			if((afterContribution >= Cache.user.scroungeDefine.contributionMax && Cache.user.scroungeDefine.contributionMax > (nowContributionCounter)))
				contributionAfter = 1;
			else if(isContributionDayGaugeMax && afterContribution >= Cache.user.scroungeDefine.contributionMax)
				contributionAfter = 1;
			else
			contributionAfter = (float)(afterContribution%Cache.user.scroungeDefine.contributionMax)/(float)Cache.user.scroungeDefine.contributionMax;
		}

		//移動中ならば今の数値を普通に足す
		if(isMove)
		{
			// A new target mid-move restarts from the position shown now, so the gauge does not
			// jump back.
			contributionOld = contributionNow;
			timer = 0f;
		}


		//移動先の値が違うなら移動開始
		if(afterContribution != contributionOldPt)
		{
			def = contributionAfter - contributionOld;
			isMove = true;
			animTsukiusa.SetBool(strTsukiusaMove,true);
			//向きも
			if(contributionOld <= contributionAfter)
			{
				// A negative x scale mirrors the animator's object so it faces the direction of
				// travel.
				animTsukiusa.gameObject.transform.localScale = new Vector3(1f,1f,1f);
			}
			else
			{
				animTsukiusa.gameObject.transform.localScale = new Vector3(-1f,1f,1f);
			}
		}

		contributionOldPt = afterContribution;
	}

	public void CounterReset()
	{
		workUserScrounge.contributionDaily = initContributionDayry;
	}
}
