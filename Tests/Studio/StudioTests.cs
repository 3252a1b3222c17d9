using System;
using System.Reflection;
using Studio;
using UnityEngine;
using Xunit;

/// <summary>
/// Studio job: a furniture piece from the master data is created on the floor grid and added through
/// the room edit mode, unconfirmed until the edit is decided and confirmed; the grid refuses a piece
/// over a cell another piece covers.
/// </summary>
[Collection("PlayerLoop")]
public class StudioTests : IDisposable
{
	const string FLOOR_PREFAB = "Prefabs/Studio/Parts/Object/StudioItemImg_Floor";
	readonly Transform floor, wall, celling;
	readonly Server.ApiServer server;

	public StudioTests()
	{
		PlayerLoop.Reset();
		StudioManager.DeleteInstance();
		// The pieces load their pictures from the server stand-in (it has none: a missing picture is skipped).
		server = NetworkTests.StartHost();
		// The furniture master: two floor pieces, one cell and two cells wide.
		NetworkTests.LoadMasterData(server, ("m_furniture", "{\"columns\":[\"item_id\",\"furniture_type\",\"category\",\"order_no\",\"size_x\",\"size_y\",\"size_height\",\"base_height\",\"studio_resource\",\"stack_type\"],"
			+ "\"data\":[[9101,2,0,1,1,1,1,64,\"chair_9101\",\"disable\"],[9102,2,0,2,2,1,1,64,\"sofa_9102\",\"disable\"]]}"));
		// The floor piece's prefab as the panel's cache holds it: a StudioObjectImageView laid out on the
		// floor, standing on no other piece.
		var prefab = Resources.Load<StudioObjectImageView>("Prefabs/Studio/Parts/Object/StudioObjectImageView");
		typeof(StudioObject).GetField("_layoutType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(prefab, LAYOUT_TYPE.FLOOR);
		prefab.parentObject = null;
		Cache.AddUnityObject(FLOOR_PREFAB, prefab.gameObject, Cache.CACHE_TYPE.PANEL);
		// The studio panel's surfaces.
		floor = new GameObject("floor").transform;
		wall = new GameObject("wall").transform;
		celling = new GameObject("celling").transform;
		StudioManager.instance.InitStudioPanel(floor, wall, celling, null);
	}

	public void Dispose()
	{
		// The pictures' requests end (not found) before the server stops.
		NetworkTests.Until(() => !AccessMonoManager.Instance.GetAccessComponent(Access.LOADER_TYPE.None).isProcess);
		server.Stop();
		StudioManager.DeleteInstance();
		MasterDataPack.Reset();
		Cache.ResetCacheAll();
		PlayerLoop.Reset();
	}

	static StudioObject Create(MstStudioFurnitureData furniture, int x, int y)
	{
		StudioObject created = null;
		StudioManager.instance.CreateStudioObject(furniture, x, y, StudioManager.instance.GetStudioObjectList().Count, obj => created = obj);
		Assert.True(PlayerLoop.RunUntil(() => created != null, 10));
		return created;
	}

	[Fact]
	public void AddedFurnitureStandsOnTheGridAndIsConfirmedWithTheEdit()
	{
		var chair = Cache.mst.GetFurnitureData(9101);
		Assert.Equal(FLOOR_PREFAB, chair.resourceName);
		var edit = UnityEngine.Object.Instantiate(Resources.Load<StudioEditModeRoom>("Prefabs/Studio/StudioEditModeRoom"));
		bool ended = false, decided = false;
		edit.InitEditMode(floor, wall, celling, () => ended = true);

		// As the studio panel adds a piece from the storage: created at the grid's centre, unconfirmed, then handed to the edit mode.
		StudioObject piece = null;
		StudioManager.instance.CreateStudioObject(chair, 5, 2, StudioManager.instance.GetStudioObjectList().Count, obj =>
		{
			obj.isConfilmed = false;
			edit.AddStudioObject(obj, () => decided = true, null, null);
			piece = obj;
		});
		Assert.True(PlayerLoop.RunUntil(() => piece != null, 10));
		Assert.Same(floor, piece.transform.parent);
		Assert.Contains(piece, StudioManager.instance.GetStudioObjectList());
		Assert.Equal((5, 2), (piece.nowGridPos.x, piece.nowGridPos.y));
		Assert.Equal(GRID_STATUS.ADDING, StudioManager.instance.floorStatus[5, 2].status);
		Assert.Same(piece, StudioManager.instance.floorStatus[5, 2].onObject);

		// The layout confirm waits while the piece is being added; the decide button ends the adding.
		edit.OnPushEditConfilm();
		Assert.Equal(GRID_STATUS.ADDING, StudioManager.instance.floorStatus[5, 2].status);
		edit.OnPushItemDecideOne();
		Assert.True(decided);
		edit.OnPushEditConfilm();
		Assert.True(piece.isConfilmed);
		Assert.Equal(GRID_STATUS.OBJECT, StudioManager.instance.floorStatus[5, 2].status);
		Assert.Equal(GRID_STATUS.NONE, StudioManager.instance.floorStatus[4, 2].status);
		Assert.True(ended);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void GridRefusesAPieceOverACellAnotherPieceCovers()
	{
		var sofa = Create(Cache.mst.GetFurnitureData(9102), 3, 1);
		var chair = Create(Cache.mst.GetFurnitureData(9101), 0, 0);
		Assert.Equal(GRID_STATUS.OBJECT, StudioManager.instance.floorStatus[4, 1].status);

		Assert.True(StudioManager.instance.CheckObjectDuplicate(chair, Cell(4, 1)));
		Assert.True(StudioManager.instance.CheckObjectDuplicate(chair, Cell(3, 1)));
		Assert.False(StudioManager.instance.CheckObjectDuplicate(chair, Cell(5, 1)));
		Assert.False(StudioManager.instance.CheckObjectDuplicate(chair, Cell(4, 2)));
		// The sofa does not refuse itself, but it may not hang over the grid's edge.
		Assert.False(StudioManager.instance.CheckObjectDuplicate(sofa, Cell(3, 1)));
		Assert.True(StudioManager.instance.CheckObjectDuplicate(sofa, Cell(StudioManager.GRID_X - 1, 1)));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	static GridPosition Cell(int x, int y)
	{
		var pos = new GridPosition();
		pos.SetData(x, y);
		return pos;
	}
}
