/*
 * Shows download progress read from an AccessKeeper: two sliders, their percentages, a
 * finished/total count and a status line. Init stores the keeper, sizes the view and redraws it,
 * and Update then refreshes it every frame. Until Init runs, the keeper is null and UpdateView
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoaderView : PrefabBehaviour
{
	public Slider sliderCurrent;
	public Slider sliderTotal;
	public Text txtPercentCurrent;
	public Text txtPercentTotal;
	public Text txtCount;
	public Text txtHint;
	public Text txtStatus;

	protected AccessKeeper accessKeeper;
	private string formatParcent = "{0:f0}%";
	private string formatCount = "{0}/{1}";
	private string formatSize = "約{0}MBの";
	public bool isStretchRectTransform = true;

	protected virtual void Update()
	{
		UpdateView();
	}

	public virtual void Init(AccessKeeper accessKeeper)
	{
		this.accessKeeper = accessKeeper;

		if(isStretchRectTransform && rectTransform != null)
		{
			rectTransform.Stretched();
		}
		// Moving to first sibling makes the view draw behind its siblings under the same parent.
		transform.SetAsFirstSibling();

		UpdateView();
	}

	private void UpdateView()
	{
		if(accessKeeper == null)
		{
			return;
		}

		var strMore = string.Format(formatCount, accessKeeper.finishCount, accessKeeper.totalCount);
		// Progress is a 0–1 fraction scaled to percent; f0 rounds it, so 0.456 shows as "46%".
		var strCurrent = string.Format(formatParcent, accessKeeper.progressCurrent * 100f);
		var strTotal = string.Format(formatParcent, accessKeeper.progressTotal * 100f);
		var strSize = string.Format(formatSize, accessKeeper.totalDownloadFileSize);

		// statusCurrent is itself a format string, and its {0} receives the size text built above.
		var status = string.Format(accessKeeper.statusCurrent, strSize) + "…";
		
		//サーバーTotal進捗
		sliderCurrent.SetValue(accessKeeper.progressCurrent);
		sliderTotal.SetValue(accessKeeper.progressTotal);
		txtPercentCurrent.SetLabel(strCurrent);
		txtPercentTotal.SetLabel(strTotal);

		txtCount.SetLabel(strMore);
		// The count label stays hidden until more than one item has finished.
		txtCount.SafeActive(accessKeeper.finishCount > 1);

		txtStatus.SetLabel(status);
	}
}
