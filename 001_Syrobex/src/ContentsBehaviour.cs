/*
 * Base component with a lazily cached Transform, a counter of running processes, and a busy check
 * that combines that counter with modal, page and network state. It also has coroutine helpers
 * that run a callback after a number of frames or seconds, and show/hide helpers.
 */
using UnityEngine;
using System.Collections;

public class ContentsBehaviour : UtilComponent
{
	private Transform _cacheTransform;

	#region Transform
	/// <summary>
	/// Fetched from transform on first access and cleared in OnDestroy.
	/// </summary>
	public new Transform cacheTransform
	{
		get
		{
			if (null == _cacheTransform)
			{
				_cacheTransform = transform;
			}
			return _cacheTransform;
		}
	}
	/// <summary>
	/// Null when the cached transform is not a RectTransform.
	/// </summary>
	public RectTransform rectTransform
	{
		get
		{
			return cacheTransform as RectTransform;
		}
	}
	#endregion
	
	#region process
	virtual public bool isProcess
	{
		get
		{
			// Increments and decrements must be paired; extra decrements drive the count negative,
			// which reads as not busy.
			return processCount > 0;
		}
	}
	int processCount = 0;
	protected void ProcessIncrement()
	{
		processCount++;
	}
	protected void ProcessDecrement()
	{
		processCount--;
	}
	protected void ResetProcess()
	{
        processCount = 0;
    }
    #endregion

    protected virtual void OnDestroy()
    {
        _cacheTransform = null;
    }

    /// <summary>
    /// Returns true at the first busy source found, checking in order: own process count, open
    /// modals, page transition, network access.
    /// </summary>
    public bool IsProcess(bool checkModal = true, bool checkScene = true, bool checkAccess = true)
    {
        if (isProcess)
        {
            return true;
        }

        if (checkModal && AppMgrs.modal.currentModalCtrl.Count > 0)
        {
            return true;
        }

        if (checkScene && Syrobex.PageManager.IsProcess())
        {
            return true;
        }

        if (checkAccess && AppMgrs.access.isProcess)
        {
            return true;
        }
        return false;
    }

    public void CallbackWaitForFrame(System.Action action, int frame)
    {
        StartCoroutine(IeCallbackWaitForFrame(action, frame));
    }

    /// <summary>
    /// Because StartCoroutine runs up to the first yield at once, a frame count of 0 or less runs
    /// the action inside the CallbackWaitForFrame call; a count of 2 runs it after two frames.
    /// </summary>
    IEnumerator IeCallbackWaitForFrame(System.Action action, int frame)
    {
        while(frame > 0)
        {
            frame--;
            yield return null;
        }
        if (null != action)
        {
            action();
        }
    }

    public void CallbackWaitForSeconds(System.Action action, float seconds)
    {
        StartCoroutine(IeCallbackWaitForSeconds(action, seconds));
    }

    IEnumerator IeCallbackWaitForSeconds(System.Action action, float seconds)
    {
        // WaitForSeconds uses scaled time, so a time scale of 0 stalls the callback.
        yield return new WaitForSeconds(seconds);
        if (null != action)
        {
            action();
        }
    }

	public virtual void Enable()
	{
		gameObject.SafeActive (true);
	}

	public virtual void Disable()
	{
		gameObject.SafeActive (false);
	}
}
