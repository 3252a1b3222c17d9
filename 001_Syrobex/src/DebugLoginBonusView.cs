/*
 * One row in the login bonus debug list: it shows its id and, when its button is pressed, passes
 * that id to the callback given to SetData.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DebugLoginBonusView : PrefabBehaviour
{
    [SerializeField]
    private Text text = default;
    [SerializeField]
    private ButtonComponent button = default;

    private int id;
    private Action<int> callback;
    
    public void SetData(int _id, Action<int> action)
    {
        id = _id;
        callback = action;

        text.SetLabel(id);
        button.SetBtnInit(OnButton);
    }
    
    void OnButton()
	{
		callback?.Invoke(id);
	}
}
