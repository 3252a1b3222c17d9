using System;
using System.Collections.Generic;
using UnityEngine;
using Studio;
using Syrobex;

/// <summary>
/// Holds what stands in the studio: the furniture pieces, the characters, the background and the
/// floor grid (floorStatus) the characters' minds read. Every surface is a grid of 11 by 5 cells
/// (the cells the edit modes let the cursor reach); a cell is 86 wide and 40 high on the floor, 74
/// high on the wall and 86 high on the ceiling. A piece may only stand where its footprint is on
/// the grid and no other piece of the same surface covers it. The edit modes keep a backup taken
/// when an edit starts: pieces removed during the edit only hide until it is confirmed, so a reset
/// brings the layout back as it was.
/// </summary>
public class StudioManager
{
	public const int GRID_X = 11;
	public const int GRID_Y = 5;
	const int CELL_WIDTH = 86;
	const string CHARA_PREFAB_PATH = "Prefabs/Studio/Parts/StudioChara";

	private static StudioManager _instance;

	public static StudioManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new StudioManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Forgets the studio; the panel destroys the objects with itself.
	/// </summary>
	public static void DeleteInstance()
	{
		_instance = null;
	}

	private Transform trnFloorRoot;
	private Transform trnWallRoot;
	private Transform trnCellingRoot;
	private GameImageView backGround;
	private MstStudioFurnitureData backGroundData;

	private List<StudioObject> objectList = new List<StudioObject>();
	private List<StudioChara> charaList = new List<StudioChara>();
	private List<StudioObject> removeTargetObjectList = new List<StudioObject>();
	private UserStudioMotionList motionList;
	private ApiAccessRapper rapper = new ApiAccessRapper();

	private GridStatus[,] _floorStatus = new GridStatus[GRID_X, GRID_Y];

	private List<BackUpChildObject> backupObjectList = new List<BackUpChildObject>();
	private MstStudioFurnitureData backupBackGroundData;
	private List<int[]> backupCharaStatus = new List<int[]>();

	/// <summary>
	/// Floor cells by [x, y]: each placed floor piece marks the cells it covers (its anchor cell as
	/// the main grid), each shown character the cell it stands on or walks to.
	/// </summary>
	public GridStatus[,] floorStatus
	{
		get { return _floorStatus; }
	}

	#region Grid
	private static int GetCellHeight(LAYOUT_TYPE layoutType)
	{
		switch (layoutType)
		{
			case LAYOUT_TYPE.FLOOR: return 40;
			case LAYOUT_TYPE.WALL: return 74;
			default: return 86;
		}
	}

	public static GridPosition GetGridLength(LAYOUT_TYPE layoutType)
	{
		GridPosition length = new GridPosition();
		length.SetData(GRID_X, GRID_Y);
		return length;
	}

	public static Vector3 GetLocalPosFromGrid(LAYOUT_TYPE layoutType, GridPosition gridPos)
	{
		return new Vector3(gridPos.x * CELL_WIDTH, gridPos.y * GetCellHeight(layoutType), 0f);
	}

	/// <summary>
	/// The nearest cell: (130, 61) on the floor gives [2,2].
	/// </summary>
	public static GridPosition GetGridFromLocalPos(LAYOUT_TYPE layoutType, Vector2 localPos)
	{
		GridPosition gridPos = new GridPosition();
		gridPos.SetData(Mathf.RoundToInt(localPos.x / CELL_WIDTH), Mathf.RoundToInt(localPos.y / GetCellHeight(layoutType)));
		return gridPos;
	}

	/// <summary>
	/// The server counts cells from 1; a piece on another gives its slot with y 1.
	/// </summary>
	public static GridPosition GetServerPosFromStudio(StudioObject obj)
	{
		GridPosition pos = new GridPosition();
		pos.SetData(obj.nowGridPos.x + 1, obj.nowGridPos.y + 1);
		return pos;
	}

	private static bool IsInGrid(int x, int y)
	{
		return 0 <= x && x < GRID_X && 0 <= y && y < GRID_Y;
	}

	private static bool IsCovering(StudioObject obj, int x, int y)
	{
		GridPosition pos = obj.nowGridPos;
		return pos.x <= x && x < pos.x + obj.sizeX && pos.y <= y && y < pos.y + obj.sizeY;
	}

	/// <summary>
	/// Floor pieces that block the floor: placed on it directly and not removed.
	/// </summary>
	private bool IsFloorBlock(StudioObject obj)
	{
		return obj != null && obj.layoutType == LAYOUT_TYPE.FLOOR && obj.parentObject == null && obj.isActive;
	}

	/// <summary>
	/// Rebuilds the floor cells from the pieces and the shown characters.
	/// </summary>
	private void UpdateFloorStatus()
	{
		for (int x = 0; x < GRID_X; x++)
		{
			for (int y = 0; y < GRID_Y; y++)
			{
				_floorStatus[x, y].Reset();
			}
		}
		foreach (StudioObject obj in objectList)
		{
			if (!IsFloorBlock(obj))
			{
				continue;
			}
			GridPosition pos = obj.nowGridPos;
			for (int x = pos.x; x < pos.x + obj.sizeX; x++)
			{
				for (int y = pos.y; y < pos.y + obj.sizeY; y++)
				{
					if (IsInGrid(x, y))
					{
						_floorStatus[x, y].Set(GRID_STATUS.OBJECT, obj, x == pos.x && y == pos.y);
					}
				}
			}
		}
		foreach (StudioChara chara in charaList)
		{
			if (chara != null && chara.isActive && chara.gameObject.activeSelf && IsInGrid(chara.moveTo.x, chara.moveTo.y))
			{
				_floorStatus[chara.moveTo.x, chara.moveTo.y].Set(GRID_STATUS.CHARA, chara);
			}
		}
	}

	/// <summary>
	/// Whether obj may not stand at gridPos. A piece is refused off the grid or over another piece
	/// of its surface (pieces set on others excepted); a character as in the x, y form below.
	/// </summary>
	public bool CheckObjectDuplicate(StudioObject obj, GridPosition gridPos)
	{
		if (obj.objectType == OBJECT_TYPE.CHARA)
		{
			return CheckObjectDuplicate(obj as StudioChara, gridPos.x, gridPos.y);
		}
		if (gridPos.x < 0 || gridPos.y < 0 || gridPos.x + obj.sizeX > GRID_X || gridPos.y + obj.sizeY > GRID_Y)
		{
			return true;
		}
		foreach (StudioObject other in objectList)
		{
			if (other == obj || other.layoutType != obj.layoutType || other.parentObject != null || !other.isActive)
			{
				continue;
			}
			GridPosition pos = other.nowGridPos;
			if (gridPos.x < pos.x + other.sizeX && pos.x < gridPos.x + obj.sizeX
				&& gridPos.y < pos.y + other.sizeY && pos.y < gridPos.y + obj.sizeY)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Whether the cell is taken for chara: off the floor, under a floor piece, or held by another
	/// character (where it stands or walks to).
	/// </summary>
	public bool CheckObjectDuplicate(StudioChara chara, int x, int y)
	{
		if (!IsInGrid(x, y))
		{
			return true;
		}
		foreach (StudioObject obj in objectList)
		{
			if (IsFloorBlock(obj) && IsCovering(obj, x, y))
			{
				return true;
			}
		}
		GridPosition pos = new GridPosition();
		pos.SetData(x, y);
		foreach (StudioChara other in charaList)
		{
			if (other != null && other != chara && other.isActive && other.CheckDuplicate(pos))
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckObjectDuplicate(StudioChara chara, GridPosition gridPos, out bool isLeftDp, out bool isRightDp, out bool isUpDp, out bool isDownDp)
	{
		isLeftDp = CheckObjectDuplicate(chara, gridPos.x - 1, gridPos.y);
		isRightDp = CheckObjectDuplicate(chara, gridPos.x + 1, gridPos.y);
		isUpDp = CheckObjectDuplicate(chara, gridPos.x, gridPos.y + 1);
		isDownDp = CheckObjectDuplicate(chara, gridPos.x, gridPos.y - 1);
		return CheckObjectDuplicate(chara, gridPos.x, gridPos.y);
	}

	/// <summary>
	/// Whether another shown character holds the cell chara stands on.
	/// </summary>
	public bool CheckCharaDuplicate(StudioChara chara)
	{
		foreach (StudioChara other in charaList)
		{
			if (other != null && other != chara && other.isActive && other.CheckDuplicate(chara.nowGridPos))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The free floor cell nearest to pos (pos itself when free), looked for ring by ring around pos
	/// brought onto the floor; pos when the floor is full.
	/// </summary>
	public GridPosition GetEmptyNearPosition(StudioChara chara, GridPosition pos)
	{
		int cx = Mathf.Clamp(pos.x, 0, GRID_X - 1);
		int cy = Mathf.Clamp(pos.y, 0, GRID_Y - 1);
		for (int r = 0; r < GRID_X; r++)
		{
			for (int dx = -r; dx <= r; dx++)
			{
				for (int dy = -r; dy <= r; dy++)
				{
					if (Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dy)) == r && !CheckObjectDuplicate(chara, cx + dx, cy + dy))
					{
						GridPosition empty = new GridPosition();
						empty.SetData(cx + dx, cy + dy);
						return empty;
					}
				}
			}
		}
		return pos;
	}
	#endregion

	#region Panel
	public void InitStudioPanel(Transform floorRoot, Transform wallRoot, Transform cellingRoot, GameImageView backGroundView)
	{
		trnFloorRoot = floorRoot;
		trnWallRoot = wallRoot;
		trnCellingRoot = cellingRoot;
		backGround = backGroundView;
		if (backGroundData != null && backGround != null)
		{
			backGround.LoadImageName(backGroundData.fileName);
		}
	}

	/// <summary>
	/// Registers every costume's SD character prefab in its costume bundle, so the characters load
	/// from there.
	/// </summary>
	public void RegistCharaAssetBundle()
	{
		foreach (MstCostumeData costume in Cache.mst.costume.Values)
		{
			if (costume.charaData == null)
			{
				continue;
			}
			string bundle = string.Format(DEFINE_FILE.ASSET_BUNDLE.COSTUME_ASSET_PATH, costume.charaData.resourcePrefix, costume.resourceId);
			AppUtility.RegistAssetBunlde(costume.sdCharaPrefabPath, bundle, Cache.ASSETBUNDLE_CACHE_TYPE.COSTUME);
		}
	}

	public void SetStudioMotionList(UserStudioMotionList list)
	{
		motionList = list;
	}

	public UserStudioMotionList GetStudioMotionList()
	{
		return motionList;
	}

	public MstStudioFurnitureData GetBackGroundData()
	{
		return backGroundData;
	}

	public void ChangeBackGround(MstStudioFurnitureData furniture)
	{
		if (furniture == null)
		{
			return;
		}
		backGroundData = furniture;
		if (backGround != null)
		{
			backGround.LoadImageName(furniture.fileName);
		}
	}

	public static MotionSetting.Data GetAnimSet(string key)
	{
		StudioMotionSetting.Data setting = SyrobexScriptableObject<StudioMotionSetting>.Instance.GetMotion(key);
		return setting != null ? setting.motion : null;
	}

	public static MotionSetting.Data GetAnimSet(int id)
	{
		StudioMotionSetting.Data setting = SyrobexScriptableObject<StudioMotionSetting>.Instance.GetMotion(id);
		return setting != null ? setting.motion : null;
	}
	#endregion

	#region Furniture
	public List<StudioObject> GetStudioObjectList()
	{
		return objectList;
	}

	private Transform GetRoot(LAYOUT_TYPE layoutType)
	{
		switch (layoutType)
		{
			case LAYOUT_TYPE.FLOOR: return trnFloorRoot;
			case LAYOUT_TYPE.WALL: return trnWallRoot;
			default: return trnCellingRoot;
		}
	}

	/// <summary>
	/// Loads the piece's prefab onto its surface at [x, y] with index as its order, and hands it to
	/// callback once it is in the list.
	/// </summary>
	public void CreateStudioObject(MstStudioFurnitureData furniture, int x, int y, int index, Action<StudioObject> callback)
	{
		PrefabBehaviour.Load<StudioObjectImageView>(furniture.resourceName, GetRoot(furniture.layoutType), (StudioObjectImageView view) =>
		{
			if (view != null)
			{
				view.InitFurniture(furniture);
				view.InitStudioObject(x, y, index);
				view.ViewWillApper();
				objectList.Add(view);
				if (callback != null)
				{
					callback(view);
				}
				UpdateFloorStatus();
			}
			else if (callback != null)
			{
				callback(null);
			}
		}, Cache.CACHE_TYPE.PANEL);
	}

	/// <summary>
	/// Replaces the furniture and background with a saved layout. Pieces set on others are put on
	/// their base once every piece has loaded; isBackup then takes the layout as the one a reset
	/// returns to.
	/// </summary>
	public void CreateStudioObjectFromUserSet(UserStudioFurniture layout, Action<StudioObject, Vector2> touched, Action<StudioObject> clicked,
		Action<StudioObject, Vector2> dragged, Action<StudioObject, Vector2> released, bool isBackup)
	{
		foreach (StudioObject obj in objectList.ToArray())
		{
			RemoveStudioObject(obj, true);
		}
		ClearRemoveTargetObjectList();
		ChangeBackGround(Cache.mst.GetFurnitureData(layout.backGroundItemId));

		Dictionary<int, StudioObject> created = new Dictionary<int, StudioObject>();
		List<UserStudioFurniture.LayoutData> list = new List<UserStudioFurniture.LayoutData>();
		foreach (UserStudioFurniture.LayoutData data in layout.layoutData)
		{
			if (data.furniture != null)
			{
				list.Add(data);
			}
		}
		int waiting = list.Count;
		Action onLoaded = () =>
		{
			if (--waiting > 0)
			{
				return;
			}
			foreach (UserStudioFurniture.LayoutData data in list)
			{
				StudioObject parent;
				if (data.baseLayoutNo != 0 && created.ContainsKey(data.layoutNo) && created.TryGetValue(data.baseLayoutNo, out parent))
				{
					created[data.layoutNo].SetParent(parent, data.posX - 1);
				}
			}
			SortStudioObjectIndex();
			UpdateFloorStatus();
			if (isBackup)
			{
				BackupGridStatus();
			}
		};
		if (waiting == 0)
		{
			waiting = 1;
			onLoaded();
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			UserStudioFurniture.LayoutData data = list[i];
			CreateStudioObject(data.furniture, data.posX - 1, data.posY - 1, i, (StudioObject obj) =>
			{
				if (obj != null)
				{
					obj.InitAction(touched, clicked, dragged, released);
					created[data.layoutNo] = obj;
				}
				onLoaded();
			});
		}
	}

	/// <summary>
	/// Takes obj out of the studio. isDestroy destroys it at once; otherwise it only hides until the
	/// edit is confirmed, so a reset can bring it back.
	/// </summary>
	public void RemoveStudioObject(StudioObject obj, bool isDestroy)
	{
		if (obj == null)
		{
			return;
		}
		obj.ResetParent();
		objectList.Remove(obj);
		if (isDestroy)
		{
			removeTargetObjectList.Remove(obj);
			UnityEngine.Object.Destroy(obj.gameObject);
		}
		else
		{
			obj.gameObject.SetActive(false);
			if (!removeTargetObjectList.Contains(obj))
			{
				removeTargetObjectList.Add(obj);
			}
		}
		UpdateFloorStatus();
	}

	/// <summary>
	/// Clears every piece (pieces on others first) in the way a removal during an edit does.
	/// </summary>
	public void RemoveStudioObjectAll()
	{
		foreach (StudioObject obj in objectList.ToArray())
		{
			if (obj.parentObject != null)
			{
				RemoveStudioObject(obj, false);
			}
		}
		foreach (StudioObject obj in objectList.ToArray())
		{
			RemoveStudioObject(obj, false);
		}
	}

	/// <summary>
	/// Destroys what earlier removals kept for a reset.
	/// </summary>
	public void ClearRemoveTargetObjectList()
	{
		foreach (StudioObject obj in removeTargetObjectList)
		{
			if (obj != null)
			{
				UnityEngine.Object.Destroy(obj.gameObject);
			}
		}
		removeTargetObjectList.Clear();
	}

	/// <summary>
	/// Ends an edit: removed pieces are destroyed and every piece counts as confirmed. isBackup makes
	/// this layout the one a reset returns to; without it the change since the backup stays visible
	/// to IsChangedStudioObjectStatus, so the panel saves it.
	/// </summary>
	public void ConfilmStudioObject(bool isBackup)
	{
		ClearRemoveTargetObjectList();
		foreach (StudioObject obj in objectList)
		{
			obj.isConfilmed = true;
		}
		UpdateFloorStatus();
		if (isBackup)
		{
			BackupGridStatus();
		}
	}

	/// <summary>
	/// Pieces standing on their own come first, so a piece's base gets its layout number first.
	/// </summary>
	public void SortStudioObjectIndex()
	{
		List<StudioObject> sorted = objectList.FindAll(obj => obj.parentObject == null);
		sorted.AddRange(objectList.FindAll(obj => obj.parentObject != null));
		objectList = sorted;
	}

	/// <summary>
	/// Placed count per item id.
	/// </summary>
	public Dictionary<int, int> GetSettingObjectCountData()
	{
		Dictionary<int, int> countData = new Dictionary<int, int>();
		foreach (StudioObject obj in objectList)
		{
			countData[obj.itemId] = countData.ContainsKey(obj.itemId) ? countData[obj.itemId] + 1 : 1;
		}
		return countData;
	}

	/// <summary>
	/// Keeps the layout (each piece with its base and cell), the background and the characters'
	/// costume and motion, as they are when an edit starts.
	/// </summary>
	public void BackupGridStatus()
	{
		backupObjectList.Clear();
		foreach (StudioObject obj in objectList)
		{
			BackUpChildObject backup = new BackUpChildObject();
			backup.SetData(obj);
			backupObjectList.Add(backup);
		}
		backupBackGroundData = backGroundData;
		backupCharaStatus.Clear();
		foreach (StudioChara chara in charaList)
		{
			backupCharaStatus.Add(GetCharaStatus(chara));
		}
	}

	/// <summary>
	/// Puts the layout back as the backup holds it: pieces added since are destroyed, removed ones
	/// come back, and each returns to its cell or to its place on its base.
	/// </summary>
	public void SetFromBackup()
	{
		List<StudioObject> backupObjs = new List<StudioObject>();
		foreach (BackUpChildObject backup in backupObjectList)
		{
			backupObjs.Add(backup.obj);
		}
		foreach (StudioObject obj in objectList.ToArray())
		{
			if (!backupObjs.Contains(obj))
			{
				RemoveStudioObject(obj, true);
			}
		}
		objectList.Clear();
		foreach (BackUpChildObject backup in backupObjectList)
		{
			if (backup.obj == null)
			{
				continue;
			}
			removeTargetObjectList.Remove(backup.obj);
			backup.obj.gameObject.SetActive(true);
			backup.obj.isConfilmed = true;
			objectList.Add(backup.obj);
			if (backup.parent == null)
			{
				backup.obj.ResetParent();
				backup.obj.transform.localPosition = GetLocalPosFromGrid(backup.obj.layoutType, backup.position);
				backup.obj.UpdateGridPosition();
			}
		}
		foreach (BackUpChildObject backup in backupObjectList)
		{
			if (backup.obj != null && backup.parent != null)
			{
				backup.obj.SetParent(backup.parent, backup.position.x);
			}
		}
		foreach (StudioObject obj in objectList)
		{
			obj.UpdateOrder();
		}
		if (backupBackGroundData != backGroundData)
		{
			ChangeBackGround(backupBackGroundData);
		}
		UpdateFloorStatus();
	}

	/// <summary>
	/// Whether the layout or the background differs from the backup.
	/// </summary>
	public bool IsChangedStudioObjectStatus()
	{
		if (backupBackGroundData != backGroundData || backupObjectList.Count != objectList.Count)
		{
			return true;
		}
		foreach (BackUpChildObject backup in backupObjectList)
		{
			StudioObject obj = backup.obj;
			if (obj == null || !objectList.Contains(obj) || obj.parentObject != backup.parent || !obj.nowGridPos.Equal(backup.position))
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region Chara
	public List<StudioChara> GetStudioCharaList()
	{
		return charaList;
	}

	/// <summary>
	/// Loads a studio character in the costume (the character's default costume when the id is not
	/// known) at [x, y]; autoTurn is set on it once its SD view has loaded.
	/// </summary>
	public void CreateStudioChara(int charaId, int costumeId, int x, int y, int index, Action<StudioChara> callback, bool autoTurn)
	{
		MstCostumeData costume = Cache.mst.GetCostumeData(costumeId);
		if (costume == null)
		{
			MstCharaData chara = Cache.mst.GetCharaData(charaId);
			costume = chara != null ? chara.defaultCostume : null;
		}
		if (costume == null)
		{
			AppDebug.LogError("StudioManager: no costume for chara " + charaId + " costume " + costumeId);
			return;
		}
		PrefabBehaviour.Load<StudioChara>(CHARA_PREFAB_PATH, trnFloorRoot, (StudioChara studioChara) =>
		{
			if (studioChara == null)
			{
				return;
			}
			studioChara.InitStudioChara(costume, x, y, index, () => studioChara.SetAutoTurn(autoTurn));
			charaList.Add(studioChara);
			if (callback != null)
			{
				callback(studioChara);
			}
			UpdateFloorStatus();
		}, Cache.CACHE_TYPE.PANEL);
	}

	/// <summary>
	/// Replaces the characters with a saved set, each at a random cell with its saved photo motion.
	/// </summary>
	public void CreateStudioCharaFromUserSet(UserStudioCharaSet charaSet, Action<StudioObject, Vector2> touched, Action<StudioObject> clicked,
		Action<StudioObject, Vector2> dragged, Action<StudioObject, Vector2> released)
	{
		foreach (StudioChara chara in charaList.ToArray())
		{
			RemoveStudioChara(chara);
		}
		for (int i = 0; i < charaSet.assingCharaList.Count; i++)
		{
			UserStudioCharaSet.CharaSet set = charaSet.assingCharaList[i];
			CreateStudioChara(set.charaId, set.costumeId, UnityEngine.Random.Range(0, 10), UnityEngine.Random.Range(0, 4), i, (StudioChara chara) =>
			{
				chara.InitAction(touched, clicked, dragged, released);
				chara.photoMotion = set.motionId > 0 ? Cache.mst.GetMotionData(set.motionId) : null;
			}, true);
		}
	}

	public void RemoveStudioChara(StudioChara chara)
	{
		if (chara == null)
		{
			return;
		}
		charaList.Remove(chara);
		UnityEngine.Object.Destroy(chara.gameObject);
		UpdateFloorStatus();
	}

	/// <summary>
	/// Destroys every piece and character, kept removals too.
	/// </summary>
	public void RemoveAll()
	{
		foreach (StudioObject obj in objectList.ToArray())
		{
			RemoveStudioObject(obj, true);
		}
		ClearRemoveTargetObjectList();
		foreach (StudioChara chara in charaList.ToArray())
		{
			RemoveStudioChara(chara);
		}
		UpdateFloorStatus();
	}

	public void UpdateCharactors(bool isPlayingMode)
	{
		foreach (StudioChara chara in charaList.ToArray())
		{
			chara.UpdateCharactor(isPlayingMode);
		}
	}

	/// <summary>
	/// A character has chosen where to go: the floor is rebuilt so the next mind sees the cell taken.
	/// </summary>
	public void UpdateCharaMind(StudioChara chara)
	{
		UpdateFloorStatus();
	}

	/// <summary>
	/// Puts the costume on the character of charaId (when it differs) and sets motion as its photo
	/// motion.
	/// </summary>
	public void ChangeCharaStatus(int charaId, MstCostumeData costume, MstMotionData motion)
	{
		foreach (StudioChara chara in charaList)
		{
			if (chara.mCostume == null || chara.mCostume.charaId != charaId)
			{
				continue;
			}
			if (costume != null && chara.mCostume.costumeId != costume.costumeId)
			{
				chara.ChangeCostume(costume);
			}
			chara.photoMotion = motion;
		}
	}

	/// <summary>
	/// Sends the costume and then the motion of one character to the server, and calls success once
	/// both are stored.
	/// </summary>
	public void RequestChangeCharaStatus(MstCostumeData costume, MstMotionData motion, Action success)
	{
		IDictionary<object, object> costumeParam = new Dictionary<object, object>()
		{
			{ "chara_id", costume.charaId },
			{ "item_id", costume.costumeId },
		};
		rapper.RequestApiAccess("studio/chara/edit/costume", costumeParam, (ServerAccess _access, AppData _data) =>
		{
			UpdateCharaAssign(_data);
			if (motion == null)
			{
				if (success != null) success();
				return;
			}
			IDictionary<object, object> motionParam = new Dictionary<object, object>()
			{
				{ "chara_id", costume.charaId },
				{ "motion_id", motion.motionId },
			};
			rapper.RequestApiAccess("studio/chara/edit/motion", motionParam, (ServerAccess _access2, AppData _data2) =>
			{
				UpdateCharaAssign(_data2);
				if (success != null) success();
			});
		});
	}

	private void UpdateCharaAssign(AppData data)
	{
		if (data["action"].ContainsKey("chara_assign"))
		{
			Cache.user.UpdateStudioCharaSet(data["action"]["chara_assign"]);
		}
	}

	private static int[] GetCharaStatus(StudioChara chara)
	{
		return new int[] { chara.mCostume != null ? chara.mCostume.costumeId : 0, chara.photoMotionId, chara.GetInstanceID() };
	}

	/// <summary>
	/// Whether the characters, their costumes or photo motions differ from the backup.
	/// </summary>
	public bool IsChangedStudioCharaStatus()
	{
		if (backupCharaStatus.Count != charaList.Count)
		{
			return true;
		}
		for (int i = 0; i < charaList.Count; i++)
		{
			int[] now = GetCharaStatus(charaList[i]);
			int[] backup = backupCharaStatus[i];
			if (now[0] != backup[0] || now[1] != backup[1] || now[2] != backup[2])
			{
				return true;
			}
		}
		return false;
	}
	#endregion
}
