using UnityEngine;

public class DebugTestPlayDispErrorLog : MonoBehaviour
{
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
