/*
 * Fills the basic profile tab for one master character: four profile entries, the team name, the
 * fan club, the partner character, a history section and the intimacy gauge. SetData does all the
 * filling and keeps the character in selChara, which the partner and rank buttons read when
 * pressed. History texts are read by year and shown either as one formatted paragraph or as one
 * button per year. The history text height depends on whether the fan club and partner rows ended
 * up visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;
using DISPLAYNAME = DisplayNameAttribute;
using NAME = DisplayNameAttribute;

public class CharaProfileDataView : CharaProfileContentView
{
	[SerializeField]
	[DISPLAYNAME("親密度")]
	private CharaProfileIntimacyView intimacyView;

	[SerializeField]
	[DISPLAYNAME("タレントランクボタン")]
	private ButtonComponent charaRankButton;

	[SerializeField]
	[DISPLAYNAME("CV")]
	private ContentGroup cvGroup;

	[SerializeField]
	[DISPLAYNAME("ARTIST")]
	private ContentGroup artistGroup;

	[SerializeField]
	[DISPLAYNAME("誕生日")]
	private ContentGroup birthdayGroup;

	[SerializeField]
	[DISPLAYNAME("血液型")]
	private ContentGroup bloodtypeGroup;

	[SerializeField]
	[DISPLAYNAME("所属チーム名")]
	private Text txtGroupName;

	[SerializeField]
	[DISPLAYNAME("コンビ")]
	private GameObject gmoCombi;

	[SerializeField]
	[DISPLAYNAME("コンビ画像")]
	private GameImageView combiImage;

	[SerializeField]
	[DISPLAYNAME("コンビ名")]
	private Text combiText;

	[SerializeField]
	[DISPLAYNAME("ファンクラブ")]
	private GameObject gmoFanClub;

	[SerializeField]
	[DISPLAYNAME("ファンクラブ画像")]
	private GameImageView fanclubImage;

	[SerializeField]
	[DISPLAYNAME("ファンクラブ名")]
	private Text fanclubText;

	[SerializeField]
	[DISPLAYNAME("ファンクラブサブ")]
	private GameObject gmoFanClubSub;

	[SerializeField]
	[DISPLAYNAME("ファンクラブ名(サブ)")]
	private Text fanclubTextSub;

	[SerializeField]
	[DISPLAYNAME("ファンクラブボタン")]
	private ButtonComponent fanclubButton;

	[SerializeField]
	[DISPLAYNAME("コンビボタン")]
	private ButtonComponent combiButton;

	[Header("ヒストリー")]
	[SerializeField]
	[DISPLAYNAME("ヒストリーボタンルート")]
	private GameObject objHistoryBtn;
	[SerializeField]
	private LayoutGroup layoutGroup;
	[SerializeField]
	[DISPLAYNAME("ヒストリーボタン")]
	private CharaProfileHistoryButtonDataView hstoryButtonDataView;
	[SerializeField]
	[DISPLAYNAME("ヒストリー(text)")]
	private GameObject objHistoryText;
	[SerializeField]
	[DISPLAYNAME("ヒストリーテキスト")]
	private Text txtHistory;

	// セットしたキャラ
	private MstCharaData selChara;

	// ヒストリーテキストの初期の高さ
	private float historyTextDefaultHeight = -1f;

	public bool isApartment;

	/// <summary>
	/// カテゴリ
	/// </summary>
	[System.Serializable]
	public class ContentGroup
	{
		public GameObject gmo;
		public Text title;
		public Text value;
	}

	/// <summary>
	/// Button handlers are bound once here, so SetData can run repeatedly for different characters
	/// without rebinding.
	/// </summary>
	private void Awake()
	{
		this.InitSetting();
		this.fanclubButton.SetBtnInit(this.OnFanClub);
		this.combiButton.SetBtnInit(this.OnCombi);
		this.charaRankButton.SetBtnInit(this.OnCharaRank);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void InitSetting()
	{
		this.displayed = false;	// 表示フラグ
		this.isReady = false;	// 読込中フラグ
		this.isDestory = false;
		this.isAutoInActive = true;
	}

	/// <summary>
	/// Loadとったデータを読み込む方を書く
	/// </summary>
	/// <param name="group">カテゴリー</param>
	/// <param name="type">CV/ARTIST/誕生日/血液型</param>
	static private void SetProfileLabel(ContentGroup group, int charaId, MstCharaProfileTitleData.ProfileType type)
	{
		// 各キャラのデータをセット
		MstCharaProfileData data = Cache.mst.GetCharaProfile(charaId, type);
		// A missing master entry shows "???" instead of leaving the previous character's value in
		// the label.
		if (data == null)
		{
			group.value.SetLabel("???");
			return;
		}

		// プロフィールのvalueに入れる
		group.value.SetLabel(data.content);
	}

	/// <summary>
	/// キャラ情報をセット
	/// </summary>
	/// <param name="chara">キャラデータ</param>
	public override void SetData(MstCharaData chara, bool isDebug = false)
	{
		AppDebug.Log("InitCharaProfile", "Develop");
		if( null != chara )
		{
			int charaId = chara.charaId;

			// 指定のキャラのデータを入れる
			this.selChara = chara;

			// CV名
			SetProfileLabel(this.cvGroup, charaId, MstCharaProfileTitleData.ProfileType.CV);
			// ARTIST名
			SetProfileLabel(this.artistGroup, charaId, MstCharaProfileTitleData.ProfileType.Artist);
			// 誕生日
			SetProfileLabel(this.birthdayGroup, charaId, MstCharaProfileTitleData.ProfileType.BirthDay);
			// 血液型
			SetProfileLabel(this.bloodtypeGroup, charaId, MstCharaProfileTitleData.ProfileType.BloodType);

			var group = Cache.mst.charaGroup[chara.mainGroupId];
			this.txtGroupName.SetLabel(group.groupName);

			// ファンクラブ
			var fan = Cache.mst.GetCharaFanClub(chara.fanClubId);
			// Three layouts: with no fan club both rows are hidden, a fan club without an image
			// resource uses the text-only sub row, and otherwise the main row shows the name and
			// the image.
			if (null == fan)
			{
				this.gmoFanClub.SafeActive(isActive: false);
				this.gmoFanClubSub.SafeActive(isActive: false);
			}
			else if (string.IsNullOrEmpty(fan.resource))
			{
				this.gmoFanClub.SafeActive(isActive: false);
				this.gmoFanClubSub.SafeActive(isActive: true);
				this.fanclubTextSub.SetLabel(fan.fanClubName);
			}
			else
			{
				this.gmoFanClub.SafeActive(isActive: true);
				this.gmoFanClubSub.SafeActive(isActive: false);

				this.fanclubText.SetLabel(fan.fanClubName);
				this.fanclubImage.LoadImage(DEFINE_FILE.IMAGE_TYPE.CHARA_FANCLUB, fan.resource);
			}

			// コンビ
			var combi = Cache.mst.GetCharaData(chara.combiCharaId);
			// The partner is looked up by combiCharaId, and when no character matches, the whole
			// partner row is hidden.
			if (null == combi)
			{
				this.gmoCombi.SafeActive(isActive: false);
			}
			else
			{
				this.gmoCombi.SafeActive(isActive: true);
				this.combiImage.LoadImage(DEFINE_FILE.IMAGE_TYPE.CHARA_COMBI, combi.resourcePrefix);
				this.combiText.SetLabel(combi.charaName);
			}

			//ヒストリー関係
			IDictionary<int, string> dicHistoryValue = new Dictionary<int, string>();
			// Collects this character's history texts keyed by year; two entries with the same
			// year for one character make Add throw.
			foreach (KeyValuePair<int, MstCharaProfileHistoryData> dic in Cache.mst.charaProfileHistoryData)
			{
				if(chara.charaId == dic.Value.charaId)
				{
					dicHistoryValue.Add(dic.Value.year, dic.Value.profileContent);
				}
			}

			// Exactly one entry stored under year 0 is shown as a paragraph. Every other case,
			// including no entries at all, shows the button root with one button per year.
			if(dicHistoryValue.Count == 1 && dicHistoryValue.ContainsKey(0))
			{
				UtilComponent.SetActive( objHistoryText.gameObject , true );
				UtilComponent.SetActive( objHistoryBtn , false );

				var ret = Syrobex.HyphenationJpnUtility.GetFormatedText(txtHistory, dicHistoryValue[0], txtHistory.rectTransform.sizeDelta.x);
				txtHistory.SetLabel(ret);
			}
			else
			{
				UtilComponent.SetActive( objHistoryText.gameObject , false );
				UtilComponent.SetActive( objHistoryBtn , true );
				// Buttons left from a previously shown character are destroyed before new ones are
				// cloned from the template.
				UtilComponent.DestroyChildren(layoutGroup.transform);
				foreach (KeyValuePair<int, string> dic in dicHistoryValue)
				{
					// Each copy is parented without keeping its world position, reset to the
					// origin and activated before it receives its year and text.
					var btn = GameObject.Instantiate<CharaProfileHistoryButtonDataView>(this.hstoryButtonDataView);
					btn.transform.SetParent(layoutGroup.transform, false);
					btn.transform.localPosition = Vector2.zero;
					btn.gameObject.SetActive(true);
					btn.InitDataView(dic.Key, dic.Value);
				}
			}
		}
		// This block runs even when chara is null, and it then sizes the text by whichever rows
		// are currently visible.
		if( null != objHistoryText )
		{
			var buf = objHistoryText.transform as RectTransform;
			var nowSizeDelta = buf.sizeDelta;
			// The height found on the first call is kept as the default, because later calls may
			// already have changed it.
			if(historyTextDefaultHeight < 0f)
			{
				historyTextDefaultHeight = nowSizeDelta.y;
			}
			// activeInHierarchy also depends on parent objects, so both rows count as hidden while
			// this view is inactive. In that case the text gets a fixed height of 235; otherwise
			// it gets the recorded default.
			if(this.gmoFanClub.activeInHierarchy == false && this.gmoCombi.activeInHierarchy == false)
			{
				buf.sizeDelta = new Vector2(nowSizeDelta.x , 235f);
			}
			else
			{
				buf.sizeDelta = new Vector2(nowSizeDelta.x , historyTextDefaultHeight);
			}
		}


		// 親密度
		if( null != this.intimacyView && null != chara )
		{
			// This line runs only when chara is set.
			var userChara = Cache.user.GetUserChara(chara.charaId);
			// A character the user does not own falls back to the master data, which shows a zero
			// gauge.
			if( null == userChara )
			{
				this.intimacyView.SetData(chara);
			}
			else
			{
				this.intimacyView.SetData(userChara);
			}
		}
	}

	protected override void ViewActionWillApper()
	{
		AppDebug.Log("ViewActionWillApper", "Develop");
		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear()
	{
		// Disappearing goes straight to ViewDidDisappear instead of through the base
		// implementation.
		this.ViewDidDisappear();
	}

	/// <summary>
	/// ファンクラブボタンの挙動
	/// </summary>
	private void OnFanClub()
	{

	}

	/// <summary>
	/// コンビボタンの挙動
	/// </summary>
	private void OnCombi()
	{
		if (this.selChara == null)
		{
			return;
		}
		// The character is fetched again by id, and its combiCharaId selects the profile to open,
		// with isApartment passed along.
		MstCharaData selCombi = Cache.mst.GetCharaData(this.selChara.charaId);
		PageManager.AddOpen("APARTMENT_PROFILE", true, new CmnCharaProfilePanelController.ReciveData(selCombi.combiCharaId, isApartment));
	}

	/// <summary>
	/// タレントランクボタンの挙動
	/// </summary>
	private void OnCharaRank()
	{
		// The modal is filled in its open callback with the character set by the latest SetData.
		ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Chara/CharaRankModal"),true,ctrl =>
		{
			var data = ctrl as CharaRankModalController;
			data.SetData(this.selChara);
		});
	}
}
