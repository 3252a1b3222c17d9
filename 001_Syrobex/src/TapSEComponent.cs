/*
 * Plays the sound effect seId, with the panel cache type, whenever this UI object receives a
 * pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TapSEComponent : ContentsBehaviour, IPointerClickHandler
{
    [SerializeField]
    private int seId = 1;
    
    /// <summary>
    /// クリックイベント
    /// </summary>
    /// <param name="pointerEventData"></param>
    public void OnPointerClick(PointerEventData pointerEventData)
    {
        AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);

    }
}
