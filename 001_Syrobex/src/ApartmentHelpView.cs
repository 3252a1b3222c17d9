/*
 * Exposes a write-only text property that sets the help label, preferring the ScrollText when one
 * is assigned and otherwise using the plain Text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アパートヘルプView.左下の>アイコンとその表示している領域.
/// アパートパートの初回に使われたチュートリアルの地点チュートリアルの項目/場所を表示.
/// </summary>
public class ApartmentHelpView : PrefabBehaviour
{
    [SerializeField]
    Text uiText;

    [SerializeField]
    ScrollText scrollText;

    public string text
    {
        set
        {
            if(null != scrollText)
            {
                scrollText.SetLabel(value);
            }
            else
            {
                // Reached only when scrollText is unassigned, so uiText must be set in that case.
                uiText.SetLabel(value);
            }

        }
    }
}
