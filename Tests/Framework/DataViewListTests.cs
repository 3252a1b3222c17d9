/*
 * Tests the scrolling data list. It builds one row per item under the ScrollRect's content, lays
 * the rows out one cell apart, and reuses existing rows for new data instead of creating more. The
 * PlayerLoop collection keeps this test apart from other tests that run frames. The loop is reset
 * before and after, so frames and caught exceptions don't carry over.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class DataViewListTests : System.IDisposable
{
	public DataViewListTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	[Fact]
	public void AListGetsADataViewForEachItemUnderItsContentAndReusesThemForTheNextData()
	{
		var scroll = new GameObject("list", typeof(RectTransform)).AddComponent<ScrollRect>();
		var content = (RectTransform)new GameObject("content", typeof(RectTransform)).transform;
		content.SetParent(scroll.transform, false);
		scroll.content = content;
		var list = scroll.gameObject.AddComponent<DataViewListScrollComponent>();
		// As a screen fills its list: the data, the row prefab and the row's setter.
		System.Action<PrefabBehaviour, object> setRow = (view, data) => ((NameplateView)view).SetData((string)data);

		list.InitData(new List<string> { "Aoi", "Ren", "Mio" }, "Prefabs/Apartment/Parts/NameplateView", setRow);
		// Rows are built over frames, so the test runs up to 10 frames until the list reports
		// every row checked.
		Assert.True(PlayerLoop.RunUntil(() => list.isAllChecked, 10));

		var rows = list.GetActiveObjects();
		Assert.Equal(3, list.dataCount);
		Assert.Equal(new[] { "Aoi", "Ren", "Mio" }, rows.Select(row => row.GetComponentInChildren<Text>(true).text));
		Assert.All(rows, row => Assert.Same(content, row.transform.parent));
		Assert.All(rows, row => Assert.True(row.isShow));
		Assert.Same(rows[1].transform, list.GetTargetObject("Ren"));
		// Rows are laid out one cell apart down the content, which grows to hold them.
		Assert.Equal(-list.getViewSize.y, ((RectTransform)rows[1].transform).anchoredPosition.y - ((RectTransform)rows[0].transform).anchoredPosition.y, 3);
		// Three rows of one cell height each make the content 3 times getViewSize.y tall.
		Assert.Equal(3 * list.getViewSize.y, content.sizeDelta.y, 3);

		list.InitData(new List<string> { "Kai" }, "Prefabs/Apartment/Parts/NameplateView", setRow);
		Assert.True(PlayerLoop.RunUntil(() => list.isAllChecked, 10));

		var next = list.GetActiveObjects();
		// One item leaves one active row, taken from the earlier three. The other two stay as
		// inactive children, so the content still holds 3 children.
		Assert.Single(next);
		Assert.Contains(next[0], rows);
		Assert.Equal("Kai", next[0].GetComponentInChildren<Text>(true).text);
		Assert.Equal(2, rows.Count(row => !row.gameObject.activeSelf));
		Assert.Equal(3, content.childCount);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
