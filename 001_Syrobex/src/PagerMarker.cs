/*
 * Shows an on or off look by activating one of two objects and hiding the other.
 */
using UnityEngine;

public class PagerMarker : PrefabBehaviour
{
	#region field
	[SerializeField]
	[DisplayName("ON時")]
	GameObject gmoON;
	[SerializeField]
	[DisplayName("OFF時")]
	GameObject gmoOFF;
	public bool State
	{
		get
		{
			if (gmoON != null && gmoOFF != null)
			{
				if (gmoON.activeInHierarchy && !gmoOFF.activeInHierarchy) {
					return true;
				}
				else if (!gmoON.activeInHierarchy && gmoOFF.activeInHierarchy) {
					return false;
				}
			}
			// If either object is missing, or both are active, or both are inactive, State reads
			// as false. It also reads false while a parent is inactive.
			return false;
		}
		set
		{
			if (gmoON != null && gmoOFF != null)
			{
				if (value)
				{
					gmoON.SetActive(value);
					gmoOFF.SetActive(!value);
				}
				else
				{
					gmoON.SetActive(value);
					gmoOFF.SetActive(!value);
				}
			}
		}
	}
	#endregion
}
