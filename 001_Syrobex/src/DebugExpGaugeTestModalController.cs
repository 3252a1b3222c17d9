/*
 * A debug modal that shows an experience gauge for every cached user card plus the player rank
 * gauge, and animates experience being added. Tapping a card's gauge selects it and moves a marker
 * onto it. Tapping it again clears the selection. The add button reads an amount from the input
 * field. With no selection, every card gauge animates without changing card data. With a
 * selection, only that card's cached exp and level are raised before its gauge animates. The skip
 * button ends the running animations for the same target.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DebugExpGaugeTestModalController : ModalController
{

	//プレイヤーランクゲージ
	[SerializeField]
	private PlayerExpGaugeView playerGauge;

	[SerializeField]
	private CardExpGaugeView gaugeBase;

	[SerializeField]
	private Transform gridParent;

	[SerializeField]
	private Transform targetObject;

	[SerializeField]
	private ButtonComponent btnAddExp;

	[SerializeField]
	private InputField inputField;

	[SerializeField]
	private ButtonComponent skipButton;

	//-------------------------
	private List<CardExpGaugeView> instanceList;
	private CardExpGaugeView selectGauge;

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
		this.btnAddExp.SetBtnInit(this.OnPushAddExp);
		this.skipButton.SetBtnInit(this.OnPushSkip);

		this.InitTestModal();
	}

	/// <summary>
	/// Clones gaugeBase once per cached card into the grid. A ButtonComponent is added to the clone
	/// if it has none, so every gauge can be selected. The child objects "CharaID" and "CharaName"
	/// get debug labels when present.
	/// </summary>
	private void InitTestModal()
	{
		//カード情報の設定
		this.instanceList = new List<CardExpGaugeView>();
		foreach (UserCardData userCard in Cache.user.card.Values)
		{
			AppDebug.Log(userCard.cardId + ":" + userCard.lv + ":" + userCard.exp + ":" + userCard.nowExpData.level + "," + userCard.nowExpData.needExpValue);
			var instance = Object.Instantiate(this.gaugeBase);
			instance.transform.SetParent(this.gridParent, false);
			instance.InitCardExpgauge(userCard);
			instance.ViewWillApper(null);

			var btn = instance.GetComponent<ButtonComponent>();
			if (null == btn)
			{
				btn = instance.gameObject.AddComponent<ButtonComponent>();
			}
			btn.BtnInit(instance, this.OnSelectExpGauge);

			this.SetDebugLabel(instance.transform.Find("CharaID"), userCard.cardId.ToString());
			this.SetDebugLabel(instance.transform.Find("CharaName"), userCard.mstCard.cardName);

			this.instanceList.Add(instance);
		}

		//プレイヤー情報
		if (this.playerGauge != null)
		{
			var par = Cache.user.param;
			this.playerGauge.InitPlayerExpgauge(par.rank, par.exp);
		}
	}

	/// <summary>
	/// A missing child is skipped quietly. A found child is expected to carry a Text component.
	/// </summary>
	private void SetDebugLabel(Transform tran, string label)
	{
		if (tran == null)
		{
			return;
		}
		var targetText = tran.GetComponent<Text>();
		targetText.SetLabel(label);
	}

	/// <summary>
	/// Cards are matched by cardId, not by view instance. Tapping the selected card clears the
	/// selection and hides the marker. Tapping any other card selects it and moves the marker to
	/// its position.
	/// </summary>
	private void OnSelectExpGauge(System.Object objView)
	{
		var view = objView as CardExpGaugeView;
		if (this.selectGauge != null && this.selectGauge.userCard.cardId == view.userCard.cardId)
		{
			this.selectGauge = null;
			if (this.targetObject != null)
			{
				this.targetObject.gameObject.SetActive(false);
			}
		}
		else 
		{
			this.selectGauge = view;
			if (this.targetObject != null)
			{
				this.targetObject.gameObject.SetActive(true);
				this.targetObject.position = this.selectGauge.transform.position;
			}
		}
	}

	private void OnPushAddExp()
	{
		// 500 is used when no input field is assigned or the field does not hold a whole number.
		var addExp = 500;
		int parsedExp;
		if (this.inputField != null && int.TryParse(this.inputField.text, out parsedExp))
		{
			addExp = parsedExp;
		}

		//プレイヤーランク
		if (this.playerGauge != null)
		{
			var par = Cache.user.param;

			// The player gauge animates from the cached rank and exp, and the cached param is left
			// unchanged.
			this.playerGauge.SetGaugeMove(par.rank, par.exp, addExp);
		}

		if (this.selectGauge == null)
		{
			//全キャラの場合
			foreach (var view in this.instanceList)
			{
				AppDebug.Log(view.userCard.mstCard.cardName + ":" + view.userCard.exp);
				view.InitGaugeMove(view.userCard, addExp);
			}
		}
		else 
		{
			//選んだキャラだけ
			this.AddUserCardExp(this.selectGauge.userCard, addExp);
			this.selectGauge.GaugeMoveFrom(this.selectGauge.userCard, addExp);
		}
	}

	/// <summary>
	/// Adds the amount, then raises lv one step per pass. The loop stops when there is no next
	/// level data or exp is below the next level's needed value.
	/// </summary>
	private void AddUserCardExp(UserCardData userCard, int addExp)
	{
		userCard.exp += addExp;
		//レベルアップのこうしん
		while (true)
		{
			if (userCard.nextExpData == null)
			{
				break;
			}
			if (userCard.exp < userCard.nextExpData.needExpValue)
			{
				break;
			}
			userCard.lv++;
		}
	}

	/// <summary>
	/// Same targeting as adding exp: every card gauge when nothing is selected, otherwise only the
	/// selected one. The player gauge is skipped in both cases.
	/// </summary>
	private void OnPushSkip()
	{
		if (this.selectGauge == null)
		{
			foreach (var view in this.instanceList)
			{
				view.SkipGauge();
			}
		}
		else
		{
			this.selectGauge.SkipGauge();
		}

		if (this.playerGauge != null)
		{
			this.playerGauge.SkipGauge();
		}
	}

}
