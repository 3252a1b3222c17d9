/*
 * Shows the roll count of a free step: a single-roll image when the first rollInfo key is 1,
 * otherwise the count as two digit sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class GashaFreeGashaObject : PrefabBehaviour
{
	[SerializeField]
	private Sprite[] rollNumberImages;

	[SerializeField]
	private GameObject singleImageRoot;

	[SerializeField]
	private GameObject rollImageRoot;

	[SerializeField]
	private Image tensDigitNumber;

	[SerializeField]
	private Image firstDigitNumber;

	public void InitializeFreeGashaObject(int stepIndex, GashaData data)
	{
		GashaData.RollInfo rollInfo = data.rollInfoTable[stepIndex];
		int rollCount = rollInfo.rollInfo.First().Key;

		bool isSingle = rollCount == 1;

		singleImageRoot.SafeActive(isSingle);
		rollImageRoot.SafeActive(!isSingle);

		if (!isSingle)
		{
			// E.g. rollCount 10 gives digits 1 and 0; rollCount 5 gives 0 and 5, and the tens
			// digit is hidden.
			int tensDigit = rollCount / 10;
			int firstDigit = rollCount % 10;

			this.tensDigitNumber.sprite = this.rollNumberImages[tensDigit];
			this.tensDigitNumber.gameObject.SafeActive(tensDigit != 0);

			this.firstDigitNumber.sprite = this.rollNumberImages[firstDigit];
		}
	}
}
