/*
 * Keeps the slider and MusicOptionData.markerTiming in step. InitValue adds the listener only once
 * and remembers the opening value for ResetValue. _show raises _showing while it sets
 * slider.value, so the change event that this fires is not saved again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ノーツのタイミング調整（秒）のスライダー。値を動かすとそのまま MusicOptionData.markerTiming に保存する。
/// </summary>
public class OtoTimingSlider : OtoBehavior
{
	public Slider slider;
	public Text valueText;

	private bool _listening;
	private bool _showing;
	private float _opened;

	/// <summary>
	/// 保存されている値をスライダーに出し、変更を受け取るようにする
	/// </summary>
	public void InitValue()
	{
		if (!_listening)
		{
			slider.onValueChanged.AddListener(OnValueChanged);
			_listening = true;
		}
		_opened = MusicOptionData.markerTiming;
		_show(_opened);
	}

	/// <summary>
	/// 調整を出したときの値に戻す（オプションモーダルのキャンセル：変更した値を登録しない）
	/// </summary>
	public void ResetValue()
	{
		// Restores the stored value as well as the slider.
		MusicOptionData.markerTiming = _opened;
		_show(_opened);
	}

	private void OnValueChanged(float value)
	{
		// 表示を合わせているときの通知は保存しない
		if (_showing)
		{
			return;
		}
		MusicOptionData.markerTiming = value;
		_show(value);
	}

	private void _show(float value)
	{
		_showing = true;
		slider.value = value;
		_showing = false;
		if (valueText != null)
		{
			valueText.text = value.ToString("+0.000;-0.000;0.000");
		}
	}
}
