/*
 * Reports each Unity lifecycle callback by calling the virtual Debug with the callback's name. The
 * base Debug does nothing, so subclasses decide what to record, with FormatAsLog and _log as text
 * helpers.
 */
using UnityEngine;

public class OtoGameObjectDebug : MonoBehaviour
{
	public string FormatAsLog(string caller, string msg)
	{
		// With a null or empty msg the result is just "name.caller", with no colon.
		string res = this.name + "." + caller;
		if (!string.IsNullOrEmpty(msg))
			res += ": " + msg;
		return res;
	}

	public virtual void Debug(string caller)
	{
	}
	
	protected virtual string _log()
	{
		var go = this.gameObject;
		return "activeSelf = " + go.activeSelf;
	}

	#region "MonoBehaviour Callbacks"
	
	public void Reset()
	{
		Debug("Reset");
	}

	public void Awake()
	{
		Debug("Awake");
	}

	public void Start()
	{
		Debug("Start");
	}

	public void Update()
	{
		Debug("Update");
	}

	public void FixedUpdate()
	{
		Debug("FixedUpdate");
	}

	public void LateUpdate()
	{
		Debug("LateUpdate");
	}

	public void OnEnable()
	{
		Debug("OnEnable");
	}

	public void OnDisable()
	{
		Debug("OnDisable");
	}

	public void OnDestroy()
	{
		Debug("OnDestroy");
	}

	#endregion	// MonoBehaviour Callbacks
}
