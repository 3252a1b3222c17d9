/*
 * Tests of extension methods on uGUI parts. They check that SetLabel fixes a best-fit font size,
 * that SetValue clamps a slider and raises its change event, and that a numeric text shows a float
 * with its set number of decimals.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
	[Fact]
	public void SetLabelFixesTheBestFitSizeOfALongText()
	{
		var text = new GameObject("label").AddComponent<Text>();
		text.rectTransform.sizeDelta = new Vector2(200f, 40f);
		text.fontSize = 30;
		text.resizeTextForBestFit = true;

		// 20 full-width characters fit 200x40 in two lines of 10 at size 20, not at 21.
		text.SetLabel(new string('あ', 20), true);

		Assert.Equal(new string('あ', 20), text.text);
		Assert.Equal(20, text.fontSize);
		Assert.False(text.resizeTextForBestFit);
		Assert.Equal(HorizontalWrapMode.Overflow, text.horizontalOverflow);
	}

	[Fact]
	public void SetValueClampsTheSliderAndNotifiesChanges()
	{
		var slider = new GameObject("slider").AddComponent<Slider>();
		slider.maxValue = 10f;
		slider.wholeNumbers = true;
		var heard = new System.Collections.Generic.List<float>();
		slider.onValueChanged.AddListener(heard.Add);

		// With whole numbers, 3.6 rounds to 4 and is heard. Setting 4 again changes nothing and
		// raises no event. 25 is clamped to maxValue 10, so two values are heard.
		slider.SetValue(3.6f);
		slider.SetValue(4f);
		slider.SetValue(25f);

		Assert.Equal(10f, slider.value);
		Assert.Equal(new[] { 4f, 10f }, heard);
	}

	[Fact]
	public void AFloatNumberShowsAsAPlainNumberWithItsDecimals()
	{
		var text = new GameObject("number").AddComponent<UniTextNumric>();
		var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		// numberType and displayDigit are private, so reflection sets them before the text is
		// assigned.
		typeof(UniTextNumric).GetField("numberType", flags).SetValue(text, UniTextNumric.NUMBER_TYPE.FLOAT);
		typeof(UniTextNumric).GetField("displayDigit", flags).SetValue(text, 2);

		text.text = "1.5";

		Assert.Equal("1.50", text.text);
	}
}
