/*
 * Sets the name plate's text and shows it only when the name is non-empty; an empty name leaves it
 * as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameplateView : PrefabBehaviour
{
	[SerializeField]
	[DisplayName("名前")]
	private Text nameText;

	public void SetData(string name)
	{
		nameText.SetLabel(name);
		if (!string.IsNullOrEmpty(name))
		{
			ViewWillApper(null);
		}
	}
}
