/*
 * Debug panel that maps three sliders onto the static red, blue and green soul test values in
 * DebugTestPlayGame, scaled by maxSoul, and shows each value in a text label. Start sets each
 * slider from the current value, and each slider handler writes the new value back.
 */
using UnityEngine;

public class DebugPlayForParamator : MonoBehaviour {
	public GameObject modal;

	public UISlider redSoul;
	public UISlider blueSoul;
	public UISlider greenoul;

	public TextMesh labelSliderRedValue;
	public TextMesh labelSliderBlueValue;
	public TextMesh labelSliderGreenValue;

	private const float delayRate = 0.5f;
	/// <summary>
	/// A slider value from 0 to 1 maps to 0 to maxSoul; for example 0.25 gives 5000.
	/// </summary>
	private float maxSoul = 20000.0f;

	void Start () 
	{
		redSoul.value = DebugTestPlayGame.testRedSoul / maxSoul;
		blueSoul.value = DebugTestPlayGame.testBlueSoul / maxSoul;
		greenoul.value = DebugTestPlayGame.testGreenSoul / maxSoul;
		labelSliderRedValue.text = DebugTestPlayGame.testRedSoul.ToString();
		labelSliderBlueValue.text = DebugTestPlayGame.testBlueSoul.ToString();
		labelSliderGreenValue.text = DebugTestPlayGame.testGreenSoul.ToString();

	}

	public void OnPushActive() {
		modal.SetActive (true);
	}

	/** 赤シャウトスライダが変更された
	*/
	public void OnRedSliderChange(){
		// The int cast drops the fraction, so a slider value of 0.00004 (0.8 souls) stores 0.
		DebugTestPlayGame.testRedSoul = (int)(redSoul.value * maxSoul);
		labelSliderRedValue.text = DebugTestPlayGame.testRedSoul.ToString();
	}

	/** 青シャウトスライダが変更された
	*/
	public void OnBlueSliderChange(){
		DebugTestPlayGame.testBlueSoul = (int)(blueSoul.value * maxSoul);
		labelSliderBlueValue.text = DebugTestPlayGame.testBlueSoul.ToString();
	}

	/** 緑シャウトスライダが変更された
	*/
	public void OnGreenSliderChange(){
		DebugTestPlayGame.testGreenSoul = (int)(greenoul.value * maxSoul);
		labelSliderGreenValue.text = DebugTestPlayGame.testGreenSoul.ToString();
	}

	public void OnPushOK() {
		modal.SetActive (false);
	}
}
