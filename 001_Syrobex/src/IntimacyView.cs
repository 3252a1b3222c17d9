/*
 * Shows an intimacy level and a gauge, splitting a value into levels of 100 points each, and can
 * fire a gauge-moved animator trigger.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///
/// 親愛度表示Viewクラス
///
/// </summary>
public class IntimacyView : PrefabBehaviour
{

	[SerializeField]
	[DisplayName ("ゲージ")]
	protected Image gauge;
	[SerializeField]
	[DisplayName ("レベル")]
	protected Text lvText;

	private const int separate = 100;
	protected Animator animator;
	protected const string strTriggerGaugeMoved = "gaugeMoved";

	protected virtual void Awake ()
	{
		// The Animator is optional; PlayGaugeMovedAnim checks for null.
		animator = gameObject.GetComponent<Animator> ();
	}



	public void SetData (int value, int max)
	{
		// For example, value 250 gives level 3 with the gauge half full. Reaching max fills the
		// gauge, and max 0 or less empties it.
		int level_value = value % separate;
		if (0 >= max) {
			gauge.SetFillAmount (0f);
		} else if (value == max) {
			gauge.SetFillAmount (1f);
		} else {
			gauge.SetFillAmount (((float)level_value / (float)separate));
		}

		int level = (value / separate) + 1;
		lvText.SetLabel (level.ToString ());
	}

	public void PlayGaugeMovedAnim ()
	{
		if (animator != null) {
			animator.SetTrigger (strTriggerGaugeMoved);
		}
	}
}
