using UnityEngine;

/// <summary>
/// Filter section shown or hidden as a whole; State maps to the GameObject's active flag.
/// </summary>
public abstract class FilterGroup : PrefabBehaviour{
	public abstract int groupElement { get; }

    public bool State
    {
        get{
            // activeInHierarchy is false when a parent is inactive, even if this object is set
            // active.
            return this.gameObject.activeInHierarchy;
        }
        set
        {
            this.gameObject.SafeActive(value);
        }
    }
}
