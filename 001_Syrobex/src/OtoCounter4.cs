/*
 * Shows an integer with one sprite per digit. Each Update moves the shown number one step toward
 * Value until the two match.
 */
using UnityEngine;

/// <summary>
/// 数字をスプライトの桁で出すカウンター。Value を変えると表示が1フレームに1段ずつ近づき
/// （カウントアップ）、UpdateDigitsImmediately ですぐに合わせる。digits は1の位から順。
/// </summary>
public class OtoCounter4 : OtoBehavior
{
	public SpriteRenderer[] digits = new SpriteRenderer[0];
	/// <summary>0～9 の数字の絵</summary>
	public Sprite[] numberSprites = new Sprite[0];
	/// <summary>表示が Value に追いつくまでのフレーム数</summary>
	public int countUpFrames = 10;

	public int Value { get; set; }

	private int _displayed;
	private int _step;

	public void Initialize()
	{
		Value = 0;
		_displayed = 0;
		_step = 0;
		_applyDigits();
	}

	public void UpdateDigitsImmediately()
	{
		_displayed = Value;
		_applyDigits();
	}

	private void Update()
	{
		if (_displayed == Value)
		{
			return;
		}
		// A new step is chosen when none is active, or when the gap is smaller than the current
		// step. The step is the gap divided by countUpFrames, so a gap of 250 over 10 frames moves
		// 25 a frame. A gap smaller than countUpFrames falls back to 1 or -1.
		if (_step == 0 || Mathf.Abs(Value - _displayed) < Mathf.Abs(_step))
		{
			_step = (Value - _displayed) / Mathf.Max(1, countUpFrames);
			if (_step == 0)
			{
				_step = Value > _displayed ? 1 : -1;
			}
		}
		_displayed += _step;
		// Overshoot is clamped to Value, and the step is cleared once Value is reached.
		if ((_step > 0 && _displayed > Value) || (_step < 0 && _displayed < Value))
		{
			_displayed = Value;
		}
		if (_displayed == Value)
		{
			_step = 0;
		}
		_applyDigits();
	}

	/// <summary>
	/// 上の桁の 0 は出さない（1の位は常に出す）
	/// </summary>
	private void _applyDigits()
	{
		// Only the magnitude is drawn.
		int rest = Mathf.Abs(_displayed);
		for (int i = 0; i < digits.Length; i++)
		{
			if (digits[i] == null)
			{
				continue;
			}
			bool show = i == 0 || rest > 0;
			digits[i].enabled = show;
			if (show && numberSprites.Length >= 10)
			{
				// With fewer than ten sprites, the digit is shown but its sprite is not changed.
				digits[i].sprite = numberSprites[rest % 10];
			}
			rest /= 10;
		}
	}
}
