/*
 * Filter group that reports its Inspector-chosen Element as its groupElement integer.
 */
using UnityEngine;

public class MusicFilterGroup : FilterGroup
{
	public enum Element
	{
		None = 0,
		Group,
        GroupComposition
	}

	[SerializeField]
	Element element;

	public override int groupElement{ get{ return (int)element; } }
}
