/*
 * One entry in a list of adventure scenes. InitAdvScene stores the scene record and a callback and
 * shows the scene title; a button press hands this view back to the callback.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class AdvSceneDataView : PrefabBehaviour {

    // シーン情報
    public MstAdvSceneData sceneData { get; private set; }

    [SerializeField]
    Text txtTitle;
    [SerializeField]
    ButtonComponent btnComponent;

    Action<AdvSceneDataView> pushedAction;

    public void InitAdvScene(MstAdvSceneData _sceneData, Action<AdvSceneDataView> _pushedAction)
    {
        sceneData = _sceneData;
        pushedAction = _pushedAction;
        // The button is wired before the null check, so a view with no scene still reports presses
        // and keeps its old title.
        btnComponent.SetBtnInit(OnPushedScene);
        if (null == sceneData)
        {
            return;
        }

        // タイトルなど
        txtTitle.SetLabel(sceneData.sceneTitle);
    }
	
    void OnPushedScene()
    {
        if (null != pushedAction)
        {
            pushedAction(this);
        }
    }
}
