/*
 * Debug button handlers that show a timing-check modal set up with the active scene's name, and
 * hide it again on OK.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugPlayForAndroidSettng : MonoBehaviour {
	public GameObject modal;

	void Start () 
	{

	}

	public void OnPushActive() {
		modal.SetActive (true);
		string sceneName = SceneManager.GetActiveScene().name;
		modal.GetComponent<OtoTimingCheckModal>().InitModal(null, sceneName, string.Empty, string.Empty);
	}

	public void OnPushOK() {
		modal.SetActive (false);
	}


}
