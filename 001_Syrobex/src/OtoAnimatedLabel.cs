/*
 * An empty component that also runs in edit mode and adds no behaviour.
 */
using UnityEngine;


[ExecuteInEditMode]
public class OtoAnimatedLabel : MonoBehaviour
{
}
