/*
 * Event handlers that randomise what a prop shows: one fills three text labels with one of five
 * symbol sets, the other shows one of two donut objects.
 */
using UnityEngine;

public class PropItemEvent : MonoBehaviour {

	public void OnRandomWordAtTalk()
	{
		UnityEngine.UI.Text t1 = transform.Find("Anchor/Words (Canvas)/Text (1)").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Text t2 = transform.Find("Anchor/Words (Canvas)/Text (2)").GetComponent<UnityEngine.UI.Text>();
		UnityEngine.UI.Text t3 = transform.Find("Anchor/Words (Canvas)/Text (3)").GetComponent<UnityEngine.UI.Text>();

		// Random.Range with integer bounds excludes the maximum, so randVal is 0 to 4 and every
		// value has its own case.
		int randVal = UnityEngine.Random.Range(0, 5);
		switch(randVal)
		{
		case 0:
			t1.text = "●";
			t2.text = "▲";
			t3.text = "■";
			break;
		case 1:
			t1.text = "◎";
			t2.text = "〜";
			t3.text = "☆";
			break;
		case 2:
			t1.text = "！";
			t2.text = "！";
			t3.text = "！";
			break;
		case 3:
			t1.text = "●";
			t2.text = "●";
			t3.text = "●";
			break;
		case 4:
			t1.text = "X";
			t2.text = "X";
			t3.text = "X";
			break;
		default:
			break;
		}
	}

	public void OnRandomDonutsAtEat()
	{
		GameObject donutsObj01 = transform.Find("Anchor/Donuts_01").gameObject;
		GameObject donutsObj02 = transform.Find("Anchor/Donuts_02").gameObject;

		if(!donutsObj01 || !donutsObj02) return;

		donutsObj01.SetActive(false);
		donutsObj02.SetActive(false);

		// Gives 0 or 1; both donuts are hidden first so exactly one ends up active.
		int rand = UnityEngine.Random.Range(0, 2);
		switch(rand)
		{
			case 0:
				donutsObj01.SetActive(true);
				break;
			case 1:
			default:
				donutsObj02.SetActive(true);
				break;
		}
	}
}
