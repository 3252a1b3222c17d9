/*
 * Turns the building's GraphicRaycaster, and so its UI pointer input, on or off; nothing happens
 * when no raycaster is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アパート建物View.
/// </summary>
public class ApartmentBuildingView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("GraphicRaycaster")]
    GraphicRaycaster gr;

    public void Raycast(bool flag) {
        if(null != gr) {
            gr.enabled = flag;
        }
    }
}
