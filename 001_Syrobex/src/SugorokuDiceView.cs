/*
 * Rolls a die by passing Unity's int Random.Range(1, 3), which gives 1 or 2, to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class SugorokuDiceView : PrefabBehaviour
{
    // Public functions ==============================
    
    public void Play(Action<int> callback)
    {
        if(null != callback)
        {
            callback(UnityEngine.Random.Range(1, 3));
        }
    }
}
