using UnityEngine;

/// <summary>
/// Filter section shown or hidden as a whole; State maps to the GameObject's active flag.
/// </summary>
public abstract class FilterGroup : PrefabBehaviour{
	public abstract int groupElement { get; }

    public bool State
    {
        get{
            // activeSelf, so State reads what was set even while a parent is inactive.
            return this.gameObject.activeSelf;
        }
        set
        {
            this.gameObject.SafeActive(value);
        }
    }
}
