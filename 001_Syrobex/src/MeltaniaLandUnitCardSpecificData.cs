/*
 * Holds one card's attraction id, name and two counts, all set together through SetData and
 * readable but not writable from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeltaniaLandUnitCardSpecificData
{
    public int attractionId { get; private set; }
    public string specificName { get; private set; }
    public int totalSpecificNum { get; private set; }
    public int effectBoostNum { get; private set; }

    /// <summary>
    /// Both counts default to 0 when they are omitted.
    /// </summary>
    public void SetData(int attractionId, string specificName, int totalSpecificNum = 0, int effectBoostNum = 0)
    {
        this.attractionId = attractionId;
        this.specificName = specificName;
        this.totalSpecificNum = totalSpecificNum;
        this.effectBoostNum = effectBoostNum;
    }
}
