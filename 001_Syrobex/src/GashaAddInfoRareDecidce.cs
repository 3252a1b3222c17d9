/*
 * Shows a rarity-guarantee badge for a step: it fetches the special eject mark for the step's
 * first rollInfo key, shows the rarity-4 badge when the mark's minimum rarity is 4 or more and the
 * rarity-3 badge otherwise, and sets that badge's digit sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class GashaAddInfoRareDecidce : GashaStepAdditionalInformation
{
	public const string ROLL_COUNT_KEY = "rollCount";

	[SerializeField]
	private Sprite[] rare3Numbers;

	[SerializeField]
	private Sprite[] rare4Numbers;

	[SerializeField]
	private GameObject rare3TopObject;

	[SerializeField]
	private Image rare3NumImage;

	[SerializeField]
	private GameObject rare4TopObject;

	[SerializeField]
	private Image rare4NumImage;

	public override void InitializeAddInfo(int stepIndex, GashaData data, MstGashaStepUpStepAppeal appeal)
	{
		// rollInfo格納時点では必ず1個はEjectMarkが入っている
		GashaData.RollInfo roll = data.rollInfoTable[stepIndex];
		int markStep = roll.rollInfo.First().Key;
		GashaSpecialEjectData ejectMark = data.GetShowingRarityMark(markStep, stepIndex);

		int count = ejectMark.ejectCount;

		// スターリトル出現抽選のアイコン
		bool isDecideStarRareApper = ejectMark.minRarity >= 4;

		rare4TopObject.SetActive(isDecideStarRareApper);
		rare3TopObject.SetActive(!isDecideStarRareApper);

		// グラフィック差し替え
		Image image = isDecideStarRareApper ? rare4NumImage : rare3NumImage;
		// ejectCount indexes the sprite array directly, e.g. minRarity 4 with ejectCount 2 puts
		// rare4Numbers[2] on rare4NumImage.
		Sprite numberSprite = isDecideStarRareApper ? rare4Numbers[count] : rare3Numbers[count];

		image.sprite = numberSprite;
	}
}
