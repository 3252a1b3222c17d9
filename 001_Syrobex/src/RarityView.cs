/*
 * Shows the special-eject rarity badge on a gacha button. Initialize asks the gacha data for the
 * mark that applies to a given roll count and shows or hides the whole root by it. It then picks
 * the 3-star or 4-star graphic and sets the count text. The "start" animation plays when the root
 * is active, either right away or when the view appears. Awake schedules a layout refresh of the
 * horizontal group.
 */
using UnityEngine;
using UnityEngine.UI;

public class RarityView : PrefabBehaviour
{
	[SerializeField]
	private GameObject root;

	[SerializeField]
	private GameObject rair3star;

	[SerializeField]
	private GameObject rair4star;

	[SerializeField]
	private GameObject gmoOver;

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private Text txtRarity;

	[SerializeField]
	private HorizontalLayoutGroup layoutGroup;

	private const string START = "start";

	private void Awake()
	{
		CallbackWaitForFrame(AnimReplaceHorizonalItems);
	}

	public void Initialize(GashaData data, int rollCount)
	{
		// The mark depends on rollCount, so the same gacha can show different badges for different
		// roll counts.
		GashaSpecialEjectData showingRarityMark = data.GetShowingRarityMark(rollCount);
		root.SetActive(showingRarityMark.isDisplaySpecialEject);
		if (!root.activeSelf)
		{
		}
		else
		{
			GameObjectExtension.SafeActive(rair3star, showingRarityMark.minRarity == 3);
			// A minimum rarity of 3 shows only the 3-star graphic; 4 or higher shows only the
			// 4-star graphic.
			GameObjectExtension.SafeActive(rair4star, showingRarityMark.minRarity >= 4);
			SetButtonText(showingRarityMark);
			// The trigger is only set while the object is active in the hierarchy; otherwise
			// ViewActionDidApper starts it later.
			if (base.gameObject.activeInHierarchy && root.activeSelf)
			{
				animator.SetTrigger("start");
			}
		}
	}

	protected override void ViewActionDidApper()
	{
		if (root.activeSelf)
		{
			animator.SetTrigger("start");
		}
		base.ViewActionDidApper();
	}

	private void SetButtonText(GashaSpecialEjectData specialEjectData)
	{
		uGUITextExtension.SetLabel(txtRarity, specialEjectData.ejectCount);
		// The "over" marker appears only when higher rarities are possible as well.
		GameObjectExtension.SafeActive(gmoOver, specialEjectData.isHavingMoreHighRarity);
	}

	public void AnimReplaceHorizonalItems()
	{
		if (null != layoutGroup)
		{
			// While active, the group is disabled and re-enabled via CallbackWaitForFrame so it
			// lays its children out again.
			if (layoutGroup.gameObject.activeInHierarchy)
			{
				layoutGroup.enabled = false;
				CallbackWaitForFrame(delegate
				{
					layoutGroup.enabled = true;
				});
			}
			else
			{
				// While inactive, the horizontal and vertical layout passes are run directly.
				layoutGroup.SetLayoutHorizontal();
				layoutGroup.SetLayoutVertical();
			}
		}
	}
}
