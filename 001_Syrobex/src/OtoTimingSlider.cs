using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ノーツのタイミング調整（秒）のスライダー。値を動かすとそのまま MusicOptionData.markerTiming に保存する。
/// </summary>
public class OtoTimingSlider : OtoBehavior
{
	public Slider slider;
	public Text valueText;

	/// <summary>
	/// 保存されている値をスライダーに出し、変更を受け取るようにする
	/// </summary>
	public void InitValue()
	{
		slider.onValueChanged.RemoveListener(OnValueChanged);
		_show(MusicOptionData.markerTiming);
		slider.onValueChanged.AddListener(OnValueChanged);
	}

	/// <summary>
	/// 調整を 0 に戻す
	/// </summary>
	public void ResetValue()
	{
		MusicOptionData.markerTiming = 0f;
		_show(0f);
	}

	private void OnValueChanged(float value)
	{
		MusicOptionData.markerTiming = value;
		_show(value);
	}

	private void _show(float value)
	{
		slider.SetValueWithoutNotify(value);
		if (valueText != null)
		{
			valueText.text = value.ToString("+0.000;-0.000;0.000");
		}
	}
}
