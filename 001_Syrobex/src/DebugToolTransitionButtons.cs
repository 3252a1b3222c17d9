using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugToolTransitionButtons : MonoBehaviour {

	public string transitionSceneName;
    //	debug tool controlによる, active制御
    public bool isActive = true;

	/// <summary>
	/// NGUI click handler. The name "QuiteGame" quits the application instead of loading a scene.
	/// </summary>
	void OnClick () {
        //	debug tool controlによる, active制御
        if( !isActive ){ return; }
		//--- 遷移先のシーン名が QuiteGameなら ゲームを終了 ---
		if(transitionSceneName == "QuiteGame")
		{
			Application.Quit();
			return;
		}
		//--- 上記以外なら シーンを読み込んで移動する ---
		SceneManager.LoadScene( transitionSceneName );
	}
}
