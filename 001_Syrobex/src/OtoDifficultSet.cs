/*
 * Level picker that keeps the chosen level in difficult and shows the matching label in white with
 * the rest in grey. MakeLabelItem rebuilds the labels under a grid from a prefab, binds each
 * label's click to its OnPushLabelN handler by name, and resets the choice to level 1. Each
 * handler passes its own number to SetLevel.
 */
using System.Collections;

using UnityEngine;

public class OtoDifficultSet : MonoBehaviour {
	public int difficult;
	public UILabel[] levelLabels;

	public int defaultNum;
	public UIGrid grid;
	public UILabel makeLabelPrefab;
	public string strItemPrefix = "stg.";

	void Awake () {

		// defaultNum counts from zero, so 0 selects level 1 and its first label.
		SetLevel (defaultNum + 1);
	}

	public void MakeLabelItem(int itemCount) {
		if ( ( makeLabelPrefab == null ) || ( grid == null ) ) {
			return;
		}
		// Inactive objects skip the rebuild, because Unity cannot start the coroutine below on an
		// inactive object.
		if (gameObject.activeInHierarchy == false) {
			return;			
		}

		foreach (Transform child in grid.transform) {
			Destroy (child.gameObject);
		}


		levelLabels = new UILabel[itemCount];

		for (int i = 0 ; i < itemCount ; i++) {

			UILabel instance = (UILabel)Instantiate(makeLabelPrefab);
			
			// The local scale is saved before reparenting and restored after, so the grid's
			// transform does not resize the label.
			Vector3 ms = instance.transform.localScale;
			instance.transform.parent = grid.transform;
			instance.transform.localScale = ms;
			instance.gameObject.name = "stg." + (i + 1).ToString("D4");
			instance.text = strItemPrefix + (i + 1);
			instance.gameObject.SetActive (true);

			UIEventTrigger etrigger = instance.GetComponent<UIEventTrigger>();

			if (etrigger != null) {
				etrigger.onClick = new System.Collections.Generic.List<EventDelegate>();
				// The handler is bound by method name; for example item index 2 binds
				// OnPushLabel3.
				etrigger.onClick.Add (new EventDelegate (this, "OnPushLabel" + (i + 1)));
			} else {
				UIButtonMessage btnmsg = instance.GetComponent<UIButtonMessage>();
				if (btnmsg != null) {
					btnmsg.functionName = "OnPushLabel" + (i + 1);
				}
			}
			levelLabels[i] = instance;
		}

		grid.Reposition ();
		grid.repositionNow = true;
		// Destroy only takes effect after this frame, so the old children are still in the grid
		// here; WaitAndRepos lays the grid out again one frame later.
		StartCoroutine( WaitAndRepos(grid) );
		SetLevel (1);
	}

	private IEnumerator WaitAndRepos(UIGrid grid) {
		yield return null;
		grid.Reposition ();
		grid.repositionNow = true;
	}

	private void SetLevel(int level){
		difficult = level;
		SetLabels (level - 1);
	}
	
	private void SetLabels(int num){
		foreach (var l in levelLabels){
			l.color = Color.gray;
		}
		// A level beyond the label count leaves every label grey.
		if( levelLabels.Length > num ) {
			levelLabels [num].color = Color.white;
		}
	}
	
	public void OnPushLabel1(){SetLevel (1);}
	public void OnPushLabel2(){SetLevel (2);}
	public void OnPushLabel3(){SetLevel (3);}
	public void OnPushLabel4(){SetLevel (4);}
	public void OnPushLabel5(){SetLevel (5);}
	public void OnPushLabel6(){SetLevel (6);}
	public void OnPushLabel7(){SetLevel (7);}
	public void OnPushLabel8(){SetLevel (8);}
	public void OnPushLabel9(){SetLevel (9);}
	public void OnPushLabel10(){SetLevel (10);}
	public void OnPushLabel11(){SetLevel (11);}
	public void OnPushLabel12(){SetLevel (12);}
}
