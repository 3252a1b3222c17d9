/*
 * Shows one gasha group's banner and fades it in. Tutorial data fills an image name format with
 * the gasha id; other data uses the master front image. FadeIn resets alpha to 0, then adds speed
 * each frame: with 0.25, alpha goes 0, 0.25, 0.5, 0.75, 1.
 */
using System.Collections;
using UnityEngine;

public class GashaTopGashaGroupDataView : PrefabBehaviour
{
	[SerializeField] GameImageView imgBackgound = null;
	[SerializeField] CanvasGroup canvasGroup = null;
	[SerializeField] float speed;
	
	public GashaData gashaData { get; private set; }

	public void InitView(GashaData gashaData)
	{
		this.gashaData = gashaData;
		if ( this.gashaData is TutorialGashaData )
		{
			imgBackgound.LoadImageName(string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.GASHA_TOP_GROUP_TUTORIAL],this.gashaData.gashaId));
			return;
		}
		
		MstGashaData  mGasha = Cache.mst.GetGashaData( this.gashaData.gashaId );
		imgBackgound.LoadImageName( mGasha.gashaFrontImage );
	}

	public void FadeIn()
	{
		canvasGroup.alpha = 0f;
		StartCoroutine(StartFadeIn());
	}
	
	private IEnumerator StartFadeIn()
	{
		float val = 0f;

		while (val <= 1f)
		{
			canvasGroup.alpha = val;
			val += speed;
			yield return null;
		}
        canvasGroup.alpha = 1;
	}
}
