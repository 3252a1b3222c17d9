/*
 * Drives the tutorial overlay drawn on top of the UI. It loads its own canvas and a set of cover
 * prefabs. It highlights a target by drawing a copy of it with an arrow marker and a cover, and it
 * shows a navigator's text bubble. Init must run first; the canvas and covers load asynchronously,
 * so cover and marker calls skip any piece still loading. ShowMarker records copies and hidden
 * originals in shared lists that HideMarker destroys and reactivates, and naviRequest ties each
 * navigator load to the newest ShowNavigation or HideNavigation call. Static members hold the
 * server's tutorial step and chosen gasha group, which pick the first panel and the group data
 * (music, characters, scenario).
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Syrobex;

public class TutorialManager : ContentsBehaviour<TutorialManager>
{
    public enum MARKER_TYPE
	{
		NONE = 0,
		RIGHT_ARROW,
		LEFT_ARROW,
		UPPER_ARROW,
		DOWNER_ARROW
	}

    public enum SHADOW_TYPE
    {
        NONE = 0,
        SHADOW,
        PINHOLE,
        WHITE,
        CLEAR
    }

    /// <summary>
    /// Step names as the screens use them, each the AppDefine.TUTORIAL_STEP value it stands for,
    /// in the order the screens go through them.
    /// Profile: name input 11, a step completed at once 12, the avatar items sent 13, then on to the gasha 21.
    /// </summary>
    public const int NAME_INPUT = AppDefine.TUTORIAL_STEP.USER_NAME, AVATOR_CHANGE = AppDefine.TUTORIAL_STEP.USER_BIRTHDAY,
        AVATOR_WEAR = AppDefine.TUTORIAL_STEP.AVATOR_EDIT, TUTORIAL_END = AppDefine.TUTORIAL_STEP.GASHA_SELECT;
    /// <summary>Apartment: top 61, choosing a room 62 (sent by the room assignment), the wish 63, the story event 64.</summary>
    public class STEP
    {
        public const int APARTMENT_TOP = AppDefine.TUTORIAL_STEP.APARTMENT_TOP, DECIDE_ROOM = AppDefine.TUTORIAL_STEP.APARTMENT_ROOMEDIT,
            FINISH_DECIDE_ROOM = AppDefine.TUTORIAL_STEP.APARTMENT_WISH, ADV_EVENT = AppDefine.TUTORIAL_STEP.APARTMENT_WATCH;
    }
    /// <summary>Gasha: the pull 21, its result 22, the menu to the talent page 31.</summary>
    public class TUTORIAL_STEP
    {
        public const int GASHA = AppDefine.TUTORIAL_STEP.GASHA_SELECT, SHOW_TALENT = AppDefine.TUTORIAL_STEP.GASHA_RESULT,
            OPEN_MENU = AppDefine.TUTORIAL_STEP.USER_WELCOME;
    }

    /// <summary>
    /// Covers and marker stay null until their loads started in Init complete, and every use of
    /// them checks for null first.
    /// </summary>
    ArrowMarker marker = null;
    PrefabBehaviour shadow = null;
    PrefabBehaviour white = null;
    PinHoleCover pinhole = null;
    PrefabBehaviour clear = null;
    NaviMessenger navi = null;
    /// <summary>
    /// ShowNavigation and HideNavigation each increment this counter; a navigator load whose
    /// captured value no longer matches destroys its object instead of showing it.
    /// </summary>
    int naviRequest = 0;

    static public bool isTutorial
    {
        get
        {
            // A step below 99 counts as tutorial; tutorialStep starts at 0, so this reads true
            // until SetTutorialStep stores 99 or more.
            return tutorialStep < 99;
        }
    }
    static public int tutorialStep
    {
        get;
        private set;
    }
    static public int tutorialSelectGasha
    {
        get;
        private set;
    }
    /// <summary>
    /// Copies the step and the selected gasha group from the common data; a missing key leaves the
    /// earlier value in place.
    /// </summary>
    static public void SetTutorialStep(AppData commonData)
    {
        if (commonData.ContainsKey("tutorial_step_no"))
        {
            tutorialStep = (int)commonData["tutorial_step_no"];
        }
        if (commonData.ContainsKey("tutorial_select_no"))
        {
            tutorialSelectGasha = (int)commonData["tutorial_select_no"];
        }
    }

    // 実行中はtrue
    public bool isPlayingNavi
    {
        // After HideNavigation(false) the navigator reference is kept, so the result then rests on
        // its active state alone.
        get
        {
            return (navi != null && navi.gameObject.activeInHierarchy);
        }
    }

    /// <summary>
    /// Camera and canvas given to Init; rootTran is the tutorial's own canvas, instantiated once
    /// and parented under rootCanvas.
    /// </summary>
    UnityEngine.Camera rootCamera = null;
	Canvas rootCanvas = null;
	RectTransform rootTran = null;

    /// <summary>
    /// Creates the manager under parent only on the first call; later calls return the existing one
    /// and ignore parent.
    /// </summary>
    static public TutorialManager CreateInstance(Transform parent)
    {
        if (null == me)
        {
            me = ObjectManager.Create<TutorialManager>("TutorialMaager", parent);
        }
		return me;
    }

	/// <summary>
	/// Stores the camera and canvas, then loads rootTran if absent and re-enters itself from that
	/// load's callback. Only a call that finds rootTran present attaches it and starts loading each
	/// cover or marker that is still null, so calls made after those loads finish load nothing
	/// again.
	/// </summary>
	public void Init(UnityEngine.Camera camera, Canvas cv)
	{
		rootCamera = camera;
        rootCanvas = cv;
		if( rootTran == null ) {
			string path = "Prefabs/Tutorial/rootTran";
			// rootTran is also loaded asynchronously, so the cover loads below wait for it and
			// run from its callback.
			AppUtility.Load<RectTransform>( path, (_prfb)=>{
				rootTran = GameObject.Instantiate( _prfb );
				Init( rootCamera, rootCanvas );
			}, Cache.CACHE_TYPE.PANEL );
			return;
		} else {
			InitRootTran();
		}
		// Each piece is loaded with rootTran as its parent, so all of them sit on the tutorial
		// canvas.
		if (null == pinhole)
        {
            string path = "Prefabs/Tutorial/CoverPinHole";
            PrefabBehaviour.Load<PinHoleCover>(path, rootTran, (PinHoleCover obj) =>
            {
                pinhole = obj;
            }, Cache.CACHE_TYPE.PANEL);
        }
        if (null == shadow)
        {
            string path = "Prefabs/Tutorial/CoverShadow";
            PrefabBehaviour.Load<PrefabBehaviour>(path, rootTran, (PrefabBehaviour obj) =>
            {
                shadow = obj;
            }, Cache.CACHE_TYPE.PANEL);
        }
        if (null == white)
        {
            string path = "Prefabs/Tutorial/CoverWhite";
            PrefabBehaviour.Load<PrefabBehaviour>(path, rootTran, (PrefabBehaviour obj) =>
            {
                white = obj;
            }, Cache.CACHE_TYPE.PANEL);
        }
        if (null == clear)
        {
            string path = "Prefabs/Tutorial/CoverClear";
            PrefabBehaviour.Load<PrefabBehaviour>(path, rootTran, (PrefabBehaviour obj) =>
            {
                clear = obj;
            }, Cache.CACHE_TYPE.PANEL);
        }
        if (null == marker)
		{
            string path = "Prefabs/Tutorial/Marker";
            PrefabBehaviour.Load<ArrowMarker>(path, rootTran, (ArrowMarker obj) =>
            {
                marker = obj;
            }, Cache.CACHE_TYPE.PANEL);
        }
	}

	/// <summary>
	/// Attaches the tutorial canvas to the root canvas with rootCanvas's layer, then sets its
	/// sorting: order 1 in "Default" when Init got the scene's modal camera, otherwise order 99 in
	/// "UI". With no current scene, the sorting is left as the prefab has it.
	/// </summary>
	void InitRootTran()
	{
		rootTran.SetParent( rootCanvas.transform, false );
		rootTran.Stretched();
        rootTran.gameObject.SetLayer(rootCanvas.gameObject.layer);

		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		if(scene != null)
		{
			Canvas cv = rootTran.GetComponent<Canvas>();
            if (rootCamera == scene.modalCamera)
            {
				cv.sortingOrder = 1;
				cv.sortingLayerName = "Default";
			}
			else
            {
				cv.sortingOrder = 99;
				cv.sortingLayerName = "UI";
			}
		}
	}

	/// <summary>
	/// Scales x and y by the root camera's orthographic size, e.g. size 5 gives (5, 5, 1); does
	/// nothing until both the camera and the canvas exist.
	/// </summary>
	void SetRootScale()
	{
        if (rootCamera != null && rootTran != null)
        {
            float scale = rootCamera.orthographicSize;
            rootTran.SetLocalScale(scale, scale, 1.0f);
        }
	}

    /// <summary>
    /// Shows one cover; NONE falls to default and shows nothing, and only PINHOLE passes obj on to
    /// its cover.
    /// </summary>
    public void ShowShadow( SHADOW_TYPE shadowType = SHADOW_TYPE.WHITE, GameObject obj = null)
    {
        switch (shadowType)
        {
            default:
                break;
            case SHADOW_TYPE.PINHOLE:
                if (null != pinhole)
                {
                    pinhole.Show(obj);
                }
                break;
            case SHADOW_TYPE.SHADOW:
                if (null != shadow)
                {
                    shadow.ViewWillApper();
                }
                break;
            case SHADOW_TYPE.WHITE:
                if (null != white)
                {
                    white.ViewWillApper();
                }
                break;
            case SHADOW_TYPE.CLEAR:
                if (null != clear)
                {
                    clear.ViewWillApper();
                }
                break;
        }
    }

    /// <summary>
    /// The float overloads turn the distance into an upward offset, e.g. 100 becomes (0, 100); a
    /// null behaviour returns null and shows nothing.
    /// </summary>
    public GameObject ShowMarker(MonoBehaviour behaviour, MARKER_TYPE markerType, float markerDistance = 100, bool unactiveBase = true, UnityEngine.Camera targetCamera = null, SHADOW_TYPE shadowType = SHADOW_TYPE.WHITE)
    {
        if (null == behaviour)
        {
			return null;
        }
		return ShowMarker(behaviour.gameObject, markerType, Vector2.up * markerDistance, unactiveBase, targetCamera, shadowType);
    }

    /// <summary>
    /// Originals hidden and copies made by ShowMarker since the last HideMarker, which reactivates
    /// the originals, destroys the copies and clears both lists.
    /// </summary>
    List<GameObject> unactivedTargets = new List<GameObject>();
    List<GameObject> createdCopys = new List<GameObject>();

    public GameObject ShowMarker(MonoBehaviour behaviour, MARKER_TYPE markerType, Vector2 addPosition, bool unactiveBase = true, UnityEngine.Camera targetCamera = null, SHADOW_TYPE shadowType = SHADOW_TYPE.WHITE)
    {
        if (null == behaviour)
        {
            return null;
        }
		return ShowMarker(behaviour.gameObject, markerType, addPosition, unactiveBase, targetCamera, shadowType);
    }

	public GameObject ShowMarker(GameObject gmo, MARKER_TYPE markerType, float markerDistance = 100, bool unactiveBase = true, UnityEngine.Camera targetCamera = null, SHADOW_TYPE shadowType = SHADOW_TYPE.WHITE)
	{
		return ShowMarker(gmo, markerType, Vector2.up * markerDistance, unactiveBase, targetCamera, shadowType);
	}

    /// <summary>
    /// Highlights gmo by placing a copy of it on the tutorial canvas at gmo's screen position and
    /// rotation; returns the copy, which HideMarker later destroys.
    /// </summary>
    public GameObject ShowMarker(GameObject gmo, MARKER_TYPE markerType, Vector2 addPosition, bool unactiveBase = true, UnityEngine.Camera targetCamera = null, SHADOW_TYPE shadowType = SHADOW_TYPE.WHITE)
    {
		var copyObject = ObjectManager.Instantiate(gmo, Instance.rootTran);
        copyObject.transform.position = GetCopyPosition(gmo, targetCamera);
		copyObject.transform.rotation = gmo.transform.rotation;
		// Moving rootTran to the last sibling draws the tutorial canvas after its siblings under
		// the root canvas.
		rootTran.SetAsLastSibling();

        // Arrow angles are DOWNER 0, UPPER 180, LEFT -90 and RIGHT 90 degrees; with NONE the
        // marker is not shown, but InitMarker still runs with 0.
        if ( marker != null )
        {
	        if (markerType != MARKER_TYPE.NONE)
            {
                marker.ViewWillApper();
                marker.transform.position = copyObject.transform.position;
            }
			var rotate = 0.0f;
			switch (markerType)
			{
				default:
					break;
				case MARKER_TYPE.LEFT_ARROW:
					rotate = -90.0f;
					break;
				case MARKER_TYPE.RIGHT_ARROW:
					rotate = 90.0f;
					break;
				case MARKER_TYPE.DOWNER_ARROW:
					rotate = 0.0f;
					break;
				case MARKER_TYPE.UPPER_ARROW:
					rotate = 180.0f;
					break;
			}
            marker.InitMarker(rotate, addPosition);
        }
        ShowShadow(shadowType, copyObject);
        // Started before the original is hidden, so the coroutine reads the original's position
        // while it is still active.
        StartCoroutine( IWaitMarkerMoveStop( gmo, copyObject, targetCamera ) );
		// The original is listed so HideMarker can reactivate it.
		if(unactiveBase)
		{
			gmo.SafeActive(false);
			unactivedTargets.Add(gmo);
		}
		createdCopys.Add(copyObject);
		return copyObject;
    }

	/// <summary>
	/// Each frame, moves the copy to the target's current screen position. It stops on the first
	/// frame the target has not moved since the last, or once the copy is destroyed, so a target
	/// that pauses one frame and then moves again leaves the copy behind.
	/// </summary>
	IEnumerator IWaitMarkerMoveStop( GameObject target, GameObject copy, UnityEngine.Camera targetCamera )
	{
		var trnTarget = target.transform;
		var prePos = trnTarget.position;

		while ( true )
		{
			yield return null;
			if ( copy == null || trnTarget.position == prePos )
			{
				break;
			}
			copy.transform.position = GetCopyPosition( target, targetCamera );
			prePos = trnTarget.position;
		}
	}

    /// <summary>
    /// Maps gmo from targetCamera's view (Camera.main by default) to the root camera's view: world
    /// to screen, then screen back to world. The screen point's z, its depth from targetCamera, is
    /// reused as the depth in front of the root camera.
    /// </summary>
    public static Vector3 GetCopyPosition(GameObject gmo, UnityEngine.Camera targetCamera = null)
    {
        if (targetCamera == null)
        {
            targetCamera = UnityEngine.Camera.main;
        }
		var screenPos = targetCamera.WorldToScreenPoint(gmo.transform.position);
		return Instance.rootCamera.ScreenToWorldPoint(screenPos);
    }

    /// <summary>
    /// Allowed bands for the navigator's x anchor: 0.23 to 0.43 on the left, 0.6 to 0.77 on the
    /// right.
    /// </summary>
    const float NAVI_LEFT_MIN = 0.23f;
    const float NAVI_LEFT_MAX = 0.43f;
    const float NAVI_RIGHT_MIN = 0.6f;
    const float NAVI_RIGHT_MAX = 0.77f;

    /// <summary>
    /// Replaces any current navigator with a freshly loaded one. The x anchor is pushed into the
    /// nearest band: 0.1 becomes 0.23, 0.47 and 0.5 become 0.43, 0.55 becomes 0.6 and 0.9 becomes
    /// 0.77, while 0.3 and 0.7 stay.
    /// </summary>
    public void ShowNavigation(string message, Vector2 anchorPos, System.Action endAction = null, bool showWhiteShadow = true)
    {
        if (null != navi)
        {
            GameObject.Destroy(navi.gameObject);
            navi = null;
        }
        float x = anchorPos.x;
        if ( x < NAVI_LEFT_MIN )
        {
            anchorPos.x = NAVI_LEFT_MIN;
        }
        else if( NAVI_LEFT_MAX < x && x <= 0.5f )
        {
            anchorPos.x = NAVI_LEFT_MAX;
        }
        else if(0.5f <= x && x < NAVI_RIGHT_MIN)
        {
            anchorPos.x = NAVI_RIGHT_MIN;
        }
        else if( NAVI_RIGHT_MAX < x )
        {
            anchorPos.x = NAVI_RIGHT_MAX;
        }
        
        string path = "Prefabs/Tutorial/Naviusa";
        // The load is asynchronous. The captured number lets only the newest call show its result;
        // a later Show or Hide makes this load destroy what it brought.
        int request = ++naviRequest;
        PrefabBehaviour.Load<NaviMessenger>(path, rootTran, (NaviMessenger obj) =>
        {
            if (request != naviRequest)
            {
                if (obj != null)
                {
                    GameObject.Destroy(obj.gameObject);
                }
                return;
            }
            navi = obj;
            navi.ViewWillApper();
            navi.PlayText(message, anchorPos, endAction);
        }, Cache.CACHE_TYPE.PANEL);
        // The white cover shows at once, before the navigator finishes loading.
        if( showWhiteShadow && white != null )
        {
            white.ViewWillApper();
        }
		rootTran.SetAsLastSibling();
    }
    // ナビゲータを最前面に表示する
    public void NaviDisplayFront()
    {
        if (null != navi)
        {
            navi.transform.SetAsLastSibling();
        }
    }

	public void HideAll()
	{
        HideCover();
		HideMarker();
		HideNavigation();
	}

    /// <summary>
    /// Hides every cover and the marker arrow; with hideMarker false the copies stay and the hidden
    /// originals stay inactive.
    /// </summary>
    public void HideCover(bool hideMarker=true)
    {
        if (null != Instance.pinhole)
        {
            Instance.pinhole.ViewWillDisappear();
        }
        if (null != Instance.shadow)
        {
           Instance.shadow.ViewWillDisappear();
        }
        if (null != Instance.white)
        {
            Instance.white.ViewWillDisappear();
        }
        if (null != Instance.marker)
        {
            Instance.marker.ViewWillDisappear();
        }
        if (null != Instance.clear)
        {
            Instance.clear.ViewWillDisappear();
        }
        if(hideMarker)
        {
            HideMarker();
        }
    }

	public void HideMarker()
	{
		if(createdCopys != null)
		{
			foreach(var element in createdCopys)
			{
				if(element != null)
				{
					GameObject.Destroy(element);
				}
			}
			createdCopys.Clear();
		}
		if(unactivedTargets != null)
		{
			foreach(var element in unactivedTargets)
			{
				if(element != null)
				{
					element.SafeActive(true);
				}
			}
			unactivedTargets.Clear();
		}
        if (marker != null)
        {
            marker.ViewWillDisappear();
        }
	}

    /// <summary>
    /// Increments naviRequest first, so a load still pending from ShowNavigation discards its
    /// result. The navigator gets isDestroy before it disappears; false keeps the reference. The
    /// white cover is hidden only when a navigator existed.
    /// </summary>
    public void HideNavigation(bool isDestroy=true)
    {
        naviRequest++;
        if( null != navi)
        {
            navi.isDestory = isDestroy;
            navi.ViewWillDisappear();
            if (isDestroy)
            {
                navi = null;
            }
            if (white!=null)
            {
                white.ViewWillDisappear();
            }
        }
	}

	/// <summary>
	/// Reports stepId to "tutorial/step/done" and calls action from the response callback without
	/// reading the response; the wrapper is created on first use and reused.
	/// </summary>
	public void RequestStepDone(int stepId, System.Action action)
	{
		if ( apiAccessRapper == null )
		{
			apiAccessRapper = new ApiAccessRapper();
		}

		apiAccessRapper.RequestApiAccess(
			"tutorial/step/done",
			new Dictionary<object,object>(){
				{"step_no",stepId}
			},
			(_access, _appdata)=>{
				if( action != null )
				{
					action();
				}
                return;
			},true,Access.GiveupReboot,null,Access.LOADER_TYPE.Normal
		);
	}

	ApiAccessRapper apiAccessRapper = null;

	static System.Action<Access> cwb = null;

    /// <summary>
    /// While in the tutorial, returns the start page TutorialSetting gives for the current step;
    /// returns "HOME_TOP" after the tutorial or when the step has no entry.
    /// </summary>
    public static string GetFirstPanelName()
    {
        AppDebug.Log("GetFirstPanelName:" + tutorialStep);
        if ( isTutorial)
        {
            var tutorialSetting = TutorialSetting.Instance;
            var dic = tutorialSetting.dicOption;
            if (dic.ContainsKey(tutorialStep))
            {
                return dic[tutorialStep].startPageName;
            }
        }
        return "HOME_TOP";
    }

    /// <summary>
    /// Only sets the static value; nothing is sent to the server here.
    /// </summary>
    static public void SaveSelectedTutorialGroup(int selectedGashaId)
	{
        tutorialSelectGasha = selectedGashaId;
	}
    /// <summary>
    /// Each getter resolves the group for the saved gasha choice, so an unresolved group yields the
    /// fields of a new default Option.
    /// </summary>
    public int GetTutorialMusicId()
	{
        return GetTutorialGroupData(tutorialSelectGasha).playMusicId;
	}
    public int GetTutorialLeaderCharaId()
	{
        return GetTutorialGroupData(tutorialSelectGasha).leaderCharaId;
    }
    public int GetTutorialPartnerCharaId()
	{
        return GetTutorialGroupData(tutorialSelectGasha).partnerCharaId;
	}
    public int GetTutorialSubScenarioId()
	{
        return GetTutorialGroupData(tutorialSelectGasha).playSubScenarioId;
	}
    /// <summary>
    /// Looks the group up by id. With no match and some options present, it takes the user's card
    /// of highest rarityId (the first one seen wins ties) and returns the first option whose leader
    /// is that card's character, saving that option's id so later calls find it directly. E.g.
    /// cards of rarity 3 (character 5) and rarity 4 (character 8) select the option led by
    /// character 8. Otherwise it logs an error and returns a new Option.
    /// </summary>
    private TutorialGroupSetting.Option GetTutorialGroupData(int selectedGashaId)
	{
		var tutorialGroupSetting = TutorialGroupSetting.Instance;
		if (tutorialGroupSetting != null)
        {
			if (tutorialGroupSetting.dicOption.ContainsKey(selectedGashaId))
			{
                return tutorialGroupSetting.dicOption[selectedGashaId];
			}else if( tutorialGroupSetting.options.Length > 0){
                MstCardData rareMst = null;
                foreach ( var deck in Cache.user.card.Values )
                {
                    if (rareMst == null || deck.mstCard.rarityId > rareMst.rarityId)
                    {
                        rareMst = deck.mstCard;
                    }
                }

                if (rareMst != null)
                {
                    var charaId = rareMst.charactorId;
                    foreach (var elem in tutorialGroupSetting.options)
                    {
                        if (charaId == elem.leaderCharaId)
                        {
                            SaveSelectedTutorialGroup(elem.id);
                            return elem;
                        }
                    }
                }
                        
			}
		}
        AppDebug.LogError("TutorialGroupの設定データがありません");
        return new TutorialGroupSetting.Option();
	}
}
