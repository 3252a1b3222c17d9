/*
 * Keeps a static reference to the most recently awakened instance of T and clears it only when
 * that same instance is destroyed.
 */
using UnityEngine;

public abstract class ContentsBehaviour<T> : ContentsBehaviour
    where T : UnityEngine.Component
{
    protected static T me;

	public static T Instance
	{
		get
		{
			return me;
		}
	}

    protected virtual void Awake()
    {
        me = this as T;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (me == this)
        {
            me = null;
        }
    }
}
