/*
 * Defines a Unity asset that holds one booster's kind, a note and a multiplier.
 */
using UnityEngine;

public class OtoBooster : ScriptableObject {
    public enum TYPE {
        NONE,
        BAD_AS_COMBO_IN_FEVER,
        ATTRIB_MARKER_OCCURRENCE,
        GAUGE_INCREMENT_IN_FEVER,
        SCORE_INCREMENT_IN_FEVER,
        /// <summary>
        /// SIZE comes last, so its value, 5, equals the number of entries before it.
        /// </summary>
        SIZE
    }
    
    public TYPE Type;
    public string Comment;
    /// <summary>
    /// Defaults to 1, so an asset left unedited holds a multiplier of one.
    /// </summary>
    public float Factor = 1;
}
