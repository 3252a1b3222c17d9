/*
 * Fills a heading Text and a value Text in one call through the SetLabel extension.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 見出しと内容の二つのテキストの組.
/// </summary>
public class GroupText : MonoBehaviour
{
	[SerializeField, DisplayName("見出し")]
	private Text txtTitle = null;

	[SerializeField, DisplayName("内容")]
	private Text txtValue = null;

	public void SetLabel(string title, string value)
	{
		txtTitle.SetLabel(title);
		txtValue.SetLabel(value);
	}
}
