/*
 * Full-screen room scene: an interior image fills the screen and a character image loaded for a
 * costume sits on top, with the main header hidden while it shows. A left mouse button press hides
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class InRoomView : PrefabBehaviour
{
	private CharaImageView charaImageView;

	private int charaLoadSerial;

	private GameImageView interiorView;

	public static InRoomView Create(Transform parent)
	{
		GameObject gameObject = ObjectManager.Create("InRoomView", parent);
		InRoomView inRoomView = gameObject.AddComponent<InRoomView>();
		return inRoomView;
	}

	/// <summary>
	/// Builds the interior image at run time: a child object with an Image becomes the
	/// GameImageView target, fitted to the full screen.
	/// </summary>
	private void Awake()
	{
		displayed = false;
		isReady = true;
		isAutoInActive = true;
		isDestory = false;
		interiorView = base.gameObject.AddComponent<GameImageView>();
		GameObject gameObject = ObjectManager.Create("image", interiorView.transform);
		gameObject.AddComponent<Image>();
		interiorView.gameObjectTarget = gameObject;
		interiorView.isFitSize = true;
		interiorView.isFullScreen = true;
	}

	private void Update()
	{
		// GetMouseButton is true on every frame the button is held, so holding it calls
		// ViewWillDisappear repeatedly.
		if (Input.GetMouseButton(0))
		{
			ViewWillDisappear(null);
		}
	}

	public void Init(int costumeId, int interiorId)
	{
		if (null != interiorView)
		{
			string fileName = string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.INTERIOR_ADV], interiorId);
			interiorView.LoadImageName(fileName);
		}
		// Any character from an earlier Init is destroyed before the new load starts.
		if (null != charaImageView)
		{
			charaImageView.ViewWillDestroy(null);
			charaImageView = null;
		}
		MstCostumeData costumeData = Cache.mst.GetCostumeData(costumeId);
		// The serial discards stale loads. If Init runs twice before loading ends, the first
		// callback compares 1 with 2 and destroys its own view, so only the latest costume stays.
		int serial = ++charaLoadSerial;
		if (costumeData != null && null == charaImageView)
		{
			PrefabBehaviour.Load<CharaImageView>(costumeData.charaPrefabPath, base.transform, delegate(CharaImageView _view)
			{
				if (serial != charaLoadSerial)
				{
					if (null != _view)
					{
						_view.ViewWillDestroy(null);
					}
					return;
				}
				charaImageView = _view;
				if (null != charaImageView)
				{
					charaImageView.Init(costumeData.costumeId);
					charaImageView.ViewWillApper(null);
				}
			}, Cache.CACHE_TYPE.PANEL, null);
		}
	}

	protected override void ViewActionWillApper()
	{
		MainScene mainScene = AppSceneManager.CurrentScene<MainScene>();
		mainScene.headerCtrl.ActivateHeader(false);
		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear()
	{
		MainScene mainScene = AppSceneManager.CurrentScene<MainScene>();
		mainScene.headerCtrl.ActivateHeader(true);
		base.ViewActionWillDisappear();
	}
}
