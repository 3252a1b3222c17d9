/*
 * Pauses the game through OtoGameRunner's shared instance, on either a collider mouse press or an
 * EventSystem pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class OtoPauseButton : MonoBehaviour, IPointerClickHandler
{
    public void OnMouseDown()
    {
        AppDebug.Log("OnMouseDown", "Develop");
        OtoGameRunner.Instance.Pause();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OtoGameRunner.Instance.Pause();
    }
}
