/*
 * Empty MonoBehaviour with an empty public constructor and no behaviour.
 */
using UnityEngine;

public class DebugTestCheckScore : MonoBehaviour {

	public DebugTestCheckScore () {
	
	}
}
