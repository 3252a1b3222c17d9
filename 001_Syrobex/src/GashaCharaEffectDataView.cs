/*
 * Builds one character tile for the multi-pull gacha effect: InitView loads the character's full
 * image, tints it by rarity and copies the loaded sprite into a mask image. A rarity-4 item is
 * flagged so that a later SilhouetteChangeCheck call fires the "change" animation once. The
 * texture is released when the object is disabled in play mode or destroyed.
 */
using UnityEngine;

public class GashaCharaEffectDataView : PrefabBehaviour
{
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private GameImageView charaImage;

	[SerializeField]
	private GameImageView charaMaskImage;

	/// <summary>
	/// Set only by InitView for rareId 4; gates SilhouetteChangeCheck.
	/// </summary>
	private bool isRare4;

	/// <summary>
	/// Latches after the first "change" trigger so repeated checks do nothing.
	/// </summary>
	private bool isChange;

	private readonly Color DEFAULT_CHARA_COLOR = new Color(0f, 0f, 0.26666668f);

	private readonly Color STAR3_CHARA_COLOR = new Color(0.9411765f, 0.9019608f, 0.015686275f);

	protected void OnDisable()
	{
		// Guarded by Application.isPlaying so the texture is only freed while the game runs.
		if (Application.isPlaying && null != charaImage)
		{
			charaImage.DestoryTexture();
		}
	}

	protected override void OnDestroy()
	{
		if (null != charaImage)
		{
			charaImage.DestoryTexture();
		}
		base.OnDestroy();
	}

	public void InitView(GetGashaItem gashaItem)
	{
		MstCharaData mstCharaData = Cache.mst.chara[gashaItem.mstCardData.charactorId];
		MstItemData mstItemData = Cache.mst.item[gashaItem.userCardData.costumeId];
		// The mask reads the sprite in completeCallback, so the mask is filled only after the main
		// image has finished loading.
		charaImage.useTexture2DCash = false;
		charaImage.completeCallback = delegate
		{
			if (null != charaMaskImage)
			{
				charaMaskImage.Init();
				charaMaskImage.SetSprite(charaImage.GetSprite());
			}
		};
		charaImage.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CHARA_FULL], mstCharaData.resourcePrefix, mstItemData.resourceId));
		// Rarity 1–2 gets DEFAULT_CHARA_COLOR; rarity 3 and 4 both get STAR3_CHARA_COLOR.
		if (gashaItem.rareId <= 2)
		{
			charaImage.SetColor(DEFAULT_CHARA_COLOR);
		}
		else
		{
			charaImage.SetColor(STAR3_CHARA_COLOR);
		}
		if (gashaItem.rareId == 4)
		{
			isRare4 = true;
		}
	}

	public void SilhouetteChangeFirstCheck()
	{
	}

	public void SilhouetteChangeCheck()
	{
		if (isRare4 && !isChange)
		{
			isChange = true;
			animator.SetTrigger("change");
		}
	}

	private bool GetRandomBool()
	{
		// Next(2) yields 0 or 1, so this returns true about half the time.
		int num = new global::System.Random().Next(2);
		return num == 1;
	}
}
