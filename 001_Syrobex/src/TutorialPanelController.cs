/*
 * Tutorial page that plays the first story scene and reports its steps to the server before moving
 * to the first panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Syrobex;

/// <summary>
/// チュートリアルページのコントローラ
/// </summary>
public class TutorialPanelController : PanelController
{
	private const int ADV_ID = 1010001;

	protected override void ViewActionWillApper() {
		ViewDidApper();
		// Steps 0 and 1 report step 1 as done before playing; step 2 plays directly; other steps
		// play nothing.
		switch(TutorialManager.tutorialStep) {
			case 0:
			case 1:
				RequestAdvStasrt();
				break;
			
			case 2:
				ADVManager.PlayADV(ADV_ID, null, EndFirstAdventure);
				break;
		}
	}

	/** ADVの起動 */
	private void RequestAdvStasrt() {
		IDictionary<object,object> args = new Dictionary<object,object> {
			{"step_no", 1},
			{"main_story_id", ADV_ID}
		};
		RequestApiAccess(
			"tutorial/step/done", 
			args, 
			(ServerAccess _access, AppData _data) => {
			ADVManager.PlayADV(ADV_ID, null, EndFirstAdventure);
		});
	}

	private void EndFirstAdventure(AdventureViewer viewer) {
		IDictionary<object,object> args = new Dictionary<object,object> {
			{"step_no", 2},
			{"main_story_id", ADV_ID}
		};
		RequestApiAccess(
			"tutorial/step/done", 
			args, 
			(ServerAccess _access, AppData _data) => {
			// Once step 2 is recorded, the viewer is destroyed and the tutorial's first panel
			// opens.
			Destroy(viewer.gameObject);
			//待機所へ
			PageManager.Open(TutorialManager.GetFirstPanelName());
		});
	}
}
