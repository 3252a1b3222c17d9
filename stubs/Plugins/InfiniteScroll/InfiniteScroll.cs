// Stand-in for uGUI InfiniteScroll (tsubaki): a scroll content that makes instantateItemCount copies
// of itemBase and reuses them as items numbered without end. On Start it makes the items, numbered
// from 0, has each IInfiniteScrollSetup on its object fill them (OnUpdateItem) and then calls their
// OnPostSetupItems. The items stand in a row along the direction from the content's origin, one
// item apart (itemScale, or itemBase's size when it is not set). Nothing is dragged here, so items
// change number only through CenterOn, which numbers them from the given one and puts the content
// back at its origin (the first item in the view's centre); ReLoadItem has onUpdateItem fill them
// again.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public interface IInfiniteScrollSetup
{
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject obj);
}

public class InfiniteScroll : UIBehaviour
{
	[Serializable]
	public class OnItemChangeEvent : UnityEvent<int, GameObject> { }

	public enum Direction { Vertical, Horizontal }

	public RectTransform itemBase;
	public int instantateItemCount = 9;
	public Direction direction;
	public float itemScale = -1f;
	public OnItemChangeEvent onUpdateItem = new OnItemChangeEvent();

	readonly List<RectTransform> itemList = new List<RectTransform>();
	int currentItemNo;

	protected override void Start()
	{
		var controllers = GetComponents<MonoBehaviour>().OfType<IInfiniteScrollSetup>().ToList();
		if (itemBase != null)
		{
			itemBase.gameObject.SetActive(false);
			for (int i = 0; i < instantateItemCount; i++)
			{
				var item = Instantiate(itemBase, transform, false);
				item.name = i.ToString();
				float step = itemScale > 0f ? itemScale : direction == Direction.Vertical ? itemBase.rect.height : itemBase.rect.width;
				item.anchoredPosition = direction == Direction.Vertical ? new Vector2(0f, -step * i) : new Vector2(step * i, 0f);
				item.gameObject.SetActive(true);
				itemList.Add(item);
				foreach (var controller in controllers) controller.OnUpdateItem(i, item.gameObject);
			}
		}
		foreach (var controller in controllers) controller.OnPostSetupItems();
	}

	public void ReLoadItem()
	{
		for (int i = 0; i < itemList.Count; i++) onUpdateItem.Invoke(currentItemNo + i, itemList[i].gameObject);
	}

	public void CenterOn(int index)
	{
		currentItemNo = index;
		transform.localPosition = Vector3.zero;
		ReLoadItem();
	}
}
