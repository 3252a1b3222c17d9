/*
 * Holds two protected strings for stage configuration text and result text, both starting as null,
 * and defines no behaviour.
 */
using UnityEngine;

public class OtoTextResultSceneController : MonoBehaviour
{
	#region "Private Properties"

	protected string _stageConfText = null;
	protected string _resultText = null;

	#endregion // Private Properties

	#region "Monobehaviour Callback"

	#endregion // Monobehaviour Callback
}
