/*
 * Music slot picker: each OnPushLabelN shows label N in white and the others in grey, and destroys
 * the playData object if one is set. Awake starts on the first label.
 */
using UnityEngine;

public class OtoMusicSet : OtoBehavior {
	public TestPlayData playData;
	public UILabel[] levelLabels;

	protected override void Awake () {
		base.Awake ();
		
		OnPushLabel1 ();
	}
	
	private void SetLevel(int level){
		SetLabels (level - 1);
		if (playData != null) {
			Destroy(playData.gameObject);
		}
	}
	
	private void SetLabels(int num){
		foreach (var l in levelLabels){
			l.color = Color.gray;
		}
		AppDebug.Log ("item:" + num, "Develop");
		// The index counts from zero, so level 1 lights levelLabels[0]; an index past the end
		// leaves all labels grey.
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
}
