using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills one probability-list entry with a card's name, rarity and rate.
/// </summary>
public class GashaProbabilityTarentDataView : PrefabBehaviour
{
	[SerializeField]
	private Text txtRarity;
	
	[SerializeField]
	private Text txtName;
	
	[SerializeField]
	private Text txtProbability;
	
	public void InitView(GashaRarityValueData data)
	{
		txtName.SetLabel(data.name);
		txtRarity.SetLabel(data.rarity);
		txtProbability.SetLabel(data.prob);
	}
}
