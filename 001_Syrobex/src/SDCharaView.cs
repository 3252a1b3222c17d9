/*
 * Runs a 2D character built from sprites. It loads a base animator controller and material, and
 * turns motion names into Animator bool and trigger parameters. It also keeps two sprite sets,
 * normal and "reverce", whose visibility swaps when the rotation transform's y angle crosses the
 * facing boundary. Awake creates a "Top" anchor under the head, lowers shadow orders, and records
 * every sprite's base sorting order. DrawSetting later offsets those bases by sortOrderBase * 60,
 * so each character draws inside its own band of orders. Update replays motions queued while the
 * object was inactive, turns the character to follow its x movement, and swaps sprite sets. When a
 * structure is set, facing, display, pet and material work is handed to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Syrobex;
using static Syrobex.MotionSetting;

/// <summary>
/// DrawSetting, SortingLayerSetting and SetSpriteReverse read the sprite lists that Awake builds in
/// InitRotateChecker, so they must not run before Awake.
/// </summary>
public class SDCharaView : PrefabBehaviour
{
	/// <summary>
	/// ActivateTapAnim's grade as callers name it (grades 2 to 4; 3 is the reaction the card views play).
	/// </summary>
	public static class TAP_ANIM
	{
		public const int LIKE_POSITIVE = 3;
	}
	/// <summary>
	/// ActivateFinishEffect's values as callers name them: 0 clears the effect, 3 is the jump a good live result plays.
	/// </summary>
	public enum FinishType { NONE = 0, JOYFUL = 3 }
	/// <summary>
	/// Image set numbers that callers give InitSDChara, which takes them as the sorting order (0, as a character on the UI layer gets).
	/// </summary>
	public enum SD_IMAGE_TYPE_NO { EVENT = 0 }

	/// <summary>
	/// Holds the facing that TurnLeft or TurnRight last asked for. It changes at once, even while
	/// the turn tween is still rotating.
	/// </summary>
	private bool isTurnLeft 		= true;

	[SerializeField]
	private Animator	myAnimator;
	public Animator	animator { get { return myAnimator; } }

	[SerializeField]
	private AnimationClip spNormalAnim;
	[SerializeField]
	private AnimationClip spActiveAnim;
	[SerializeField]
	private AnimationClip spMovingAnim;
	[SerializeField]
	private AnimationClip spSleepAnim;

	/// <summary>
	/// InitSDChara loads this material only once and applies it to every child sprite.
	/// </summary>
	private const string BASE_SD_MATERIAL 	= "Material/charactorSprite";
	private const string BASE_ANIM_CTRL_PASS = "Animator/SD/base";
	/// <summary>
	/// These flags are set after the first attempt even when Resources.Load returns null, so a
	/// missing asset is never tried again.
	/// </summary>
	private bool loadedMaterial = false;
	private bool loadedAnimCtrl = false;

	/// <summary>
	/// When true, Update compares world x with the previous frame's x and turns the character
	/// toward its movement.
	/// </summary>
	public bool useAutoTurnMovement { get; set; }
	/// <summary>
	/// Swaps the turn direction in CheckAutoTurn. Normally, moving right turns the character right.
	/// </summary>
	public bool turnReverce { get; set; }

	/// <summary>
	/// InitRotateChecker clears this when no "reverce" sprites exist, and Update then skips facing
	/// checks entirely.
	/// </summary>
	private bool isEnableReverce = true;
	[SerializeField]
	private TweenRotation myRotate;


	/// <summary>
	/// A bool motion asked for while the object was inactive. Update replays these in order once
	/// the object is active again.
	/// </summary>
	private struct ReserveMotion
	{
		public string name;
		public bool active;

		public ReserveMotion(string _name, bool _active)
		{
			name	= _name;
			active	= _active;
		}
	}

	private Queue<ReserveMotion>	reserveMotion	= new Queue<ReserveMotion>();

	/// <summary>
	/// Children with these names have their "shadow" sprites pushed one order lower in Awake.
	/// </summary>
	private string[] lowerOrderShadowNames = new string[]
	{
		"armR-1",
		"hair_back",
		"_reverce_hair_back",
		"_normal_hair_back"
	};

    [SerializeField]
    [DisplayName("頭オブジェクト（サイズ調整用）")]
	private Transform	head;
	private float 		_scale		= 1.0f;
	[SerializeField]
	private float 		_width 		= 50f;

	[SerializeField]
	private float		headScale = 0.93f;

    [SerializeField]
    [DisplayName("感情アイコン位置")]
    private Transform    emoticonTransform;


	public SDCharaStructure structure;

	[SerializeField]
	public	List<Renderer> specialEffectObjects		= null;
	/// <summary>
	/// Index-aligned with specialEffectObjects and holds each effect's sortingOrder as first seen,
	/// so DrawSetting can rebuild orders without adding offsets twice.
	/// </summary>
	List<int>	specialEffectBaseOrderList          = null;
	

	/// <summary>
	/// The normal and reverse sprite lists sit alongside base-order lists with matching indices.
	/// DrawSetting always starts from these captured bases, so calling it again replaces the offset
	/// instead of stacking it.
	/// </summary>
	List<SpriteRenderer> normalSpriteList		= null;
	List<SpriteRenderer> revercSrpiteList		= null;
	List<int>	normalBaseOrderList				= null;
	List<int>	revercBaseOrderList				= null;

	/// <summary>
	/// The y angle from the last facing check. CheckReverceSprite swaps sprites only when the angle
	/// crosses the facing boundary between checks.
	/// </summary>
	float preRotateY	= 0f;

	/// <summary>
	/// The tween's transform when myRotate is set, otherwise this transform.
	/// </summary>
	Transform rotateTransform = null;

	float prePositionX = 0f;

	public bool IsLeft 
	{ 
		get { return isTurnLeft; } 
	}


	/// <summary>
	/// Angles from 0 to 90, and angles of -90 or less, count as left. For example, 0 and 90 are
	/// left, 180 and 270 are right, and -120 is left.
	/// </summary>
	private bool IsLeftRotate(float rotate)
	{
		return (rotate >= 0f && rotate <= 90f) || (rotate <= -90f);
	}

	private Transform	topTransform;

	/// <summary>
	/// World position of the "Top" anchor that Awake places under the head. Speech and item
	/// balloons start from here.
	/// </summary>
	public Vector3 topPosition { get { return topTransform.position; } }
	public Vector3 topLocalPosition { get { return topTransform.localPosition; } }

	public string sortingLayer { get; private set; }
    /// <summary>
    /// Set by DrawSetting to the given order plus one. It is multiplied by ADD_ORDER_RATE to give
    /// the start of this character's order band.
    /// </summary>
    public int sortOrderBase {
        get;
        set;
    }

	/// <summary>
	/// Name of the last bool motion that was set, kept so that "Idle" can switch it off.
	/// </summary>
	private string motionName = string.Empty;

	public CharaMotion charaMotion;

	EmoticonView emoticon = null;

	public float Scale
	{
		get { return _scale; }
		// Scales the whole object evenly. The head keeps its own extra scale from SetHeadScale or
		// headScale.
		set 
		{
			_scale = value;
			cacheTransform.localScale = Vector3.one * _scale;
		}
	}

	public float width
	{
		get { return _width; }
	}

	public float height
	{
		get { return 150f; }
	}

	private float turnDuration
	{
		get { return 0.3f; }
	}

	public void SetHeadScale(float scale)
	{
		if(null != head)
			head.localScale = Vector3.one * scale;
	}

	#region motion

	#region playcard tapsystem

	/// <summary>
	/// Replays a queued motion. Unlike the public overload, it drops the motion rather than queuing
	/// it again if the object went inactive. "Idle" sets no parameter of its own: it turns the last
	/// bool motion off, and motionName stays the same.
	/// </summary>
	void ChangeMotion(ReserveMotion motion)
	{
		if(null == myAnimator || !gameObject.activeInHierarchy)
			return;
		string keyword = string.Empty;
		switch(motion.name)
		{
	    case "Idle":
			keyword = "";
			if(!string.IsNullOrEmpty(motionName) && motionName != "Idle")
				ChangeMotion(motionName, false);
			return;
		case "Walk":
			keyword = "walk";
			break;
		case "Catched":
			keyword = "charaCatched";
			break;
		case "WaveHands":
			keyword = "charaWaveHand";
			break;
		case "SitDown":
			keyword = "charaSitDown";
			break;
		case "Hold":
			keyword = "holdLongNote";
			break;
		case "TurnPose":
			keyword = "charaTurnPose";
			break;
		case "Jump":
			keyword = "charaJump";
			break;
		case "Banzai":
			keyword = "charaBanzai";
			break;
		case "Snooze":
			keyword = "charaSnooze";
			break;
	    }
		// An unknown name logs a warning and changes nothing. An empty name returns without a
		// warning.
		if(string.IsNullOrEmpty(keyword))
		{
			if(!string.IsNullOrEmpty(motion.name))
				AppDebug.LogWarning("no motion keyword " + motion.name, "Develop");
			return;
		}
		motionName = motion.name;
		myAnimator.SetBool(keyword, motion.active);

	}

	/// <summary>
	/// While the object is inactive, every call is queued, so the bools are replayed in call order
	/// once Update runs again. A null animator drops the call instead.
	/// </summary>
	public void ChangeMotion(string name, bool isActive)
	{
		if(null == myAnimator)
			return;
		if(!gameObject.activeInHierarchy)
		{
			reserveMotion.Enqueue(new ReserveMotion(name, isActive));
			return;
		}
		string keyword = string.Empty;
		switch(name)
		{
		case "Idle":
			keyword = "";
			if(!string.IsNullOrEmpty(motionName) && motionName != "Idle")
				ChangeMotion(motionName, false);
			return;
		case "Walk":
			keyword = "walk";
			break;
		case "Catched":
			keyword = "charaCatched";
			break;
		case "WaveHands":
			keyword = "charaWaveHand";
			break;
		case "SitDown":
			keyword = "charaSitDown";
			break;
		case "Hold":
			keyword = "holdLongNote";
			break;
		case "TurnPose":
			keyword = "charaTurnPose";
			break;
		case "Jump":
			keyword = "charaJump";
			break;
		case "Banzai":
			keyword = "charaBanzai";
			break;
		case "Snooze":
			keyword = "charaSnooze";
			break;
		}
		if(string.IsNullOrEmpty(keyword))
		{
			if(!string.IsNullOrEmpty(name))
				AppDebug.LogWarning("no motion keyword " + name, "Develop");
			return;
		}
		motionName = name;
		myAnimator.SetBool(keyword, isActive);
	}

	/// <summary>
	/// Short names map to the animator's trigger names, and any other name is used as the trigger
	/// name itself. Unlike ChangeMotion, calls made while the object is inactive are dropped, not
	/// queued.
	/// </summary>
	public void TriggerSet(string name)
	{
		if(null == myAnimator || !gameObject.activeInHierarchy)
			return;
		string keyword = string.Empty;
		switch(name)
		{
		case "HighJump":
			keyword = "charaHighJump";
			break;
		case "Landing":
			keyword = "charaLanding";
			break;
		case "NotActive":
			keyword = "charaNotActive";
			break;
		case "ClapCard":
			keyword = "charaClapCard";
			break;
		case "IntoCard":
			keyword = "charaIntoCard";
			break;
		case "ExitCard":
			keyword = "charaExitCard";
			break;
		case "jumpOnce":
			keyword = "charaJumpOnce";
			break;
		default:
			keyword = name;
			break;
		}
		myAnimator.SetTrigger(keyword);
	}

	/// <summary>
	/// Writes the bool only when it differs from the current value.
	/// </summary>
	public void BoolSet(string name, bool val)
	{
		if(null == myAnimator || !gameObject.activeInHierarchy)
			return;
		if(myAnimator.GetBool(name) != val)
			myAnimator.SetBool(name, val);
	}

	#endregion

	#endregion

	/// <summary>
	/// The stored sortingLayer keeps its old value when the given name is empty, but the sprites
	/// still take the name as given. An unknown layer name gives a negative index, and then no
	/// layers change.
	/// </summary>
	public void SortingLayerSetting(string sortingLayerName, string layerName)
	{
		if(!string.IsNullOrEmpty(sortingLayerName))
			sortingLayer = sortingLayerName;
		int layerInt = LayerMask.NameToLayer(layerName);
		if( layerInt >= 0 )
			gameObject.SetLayer(layerInt);
		foreach(var key in normalSpriteList)
		{
			key.sortingLayerName = sortingLayerName;
			if( layerInt >= 0 )
				key.gameObject.layer = layerInt;
		}
		foreach(var key in revercSrpiteList)
		{
			key.sortingLayerName = sortingLayerName;
			if( layerInt >= 0 )
				key.gameObject.layer = layerInt;
		}
	}

	//アニメーションのControllerを書き換え。元に戻す際はoverride->originalで
	public RuntimeAnimatorController ChangeAnimator(RuntimeAnimatorController ractrl)
	{
		// The previous controller is kept so that Clone can put it on the copy.
		// InitSpecialAnimatorState may wrap the new controller in an override, so the returned
		// controller can differ from ractrl.
		preRuntimeAnimatorController 	= myAnimator.runtimeAnimatorController;
		myAnimator.runtimeAnimatorController = ractrl;
		InitSpecialAnimatorState();
		return myAnimator.runtimeAnimatorController;
	}

	#region Life cycle

	/// <summary>
	/// Resets the PrefabBehaviour flags. Clone calls this on the copy.
	/// </summary>
	public override void Initialize()
	{
		displayed		= false;
		isReady			= false;
		isDestory		= false;
		isAutoInActive 	= true;
		isInstantiate	= true;
	}

	public void InitCharaInfo(MstCostumeData costume)
	{
		if(structure != null)
			structure.InitCharaInfo(costume);
	}

	public void InitSDChara(int order, string sortingLayer = "", int layer = -1, bool adjustPetOrder = false)
	{
		// The base controller is loaded only once. If the asset is missing, the prefab's own
		// controller stays in place.
		if(loadedAnimCtrl == false && animator != null)
		{
			RuntimeAnimatorController asset = Resources.Load<RuntimeAnimatorController>(BASE_ANIM_CTRL_PASS);
			if(asset != null)
			{
				animator.runtimeAnimatorController = asset;
			}
			loadedAnimCtrl = true;
		}
		if(!loadedMaterial)
		{
			var mt = Resources.Load<Material>(BASE_SD_MATERIAL);
			if(mt != null)
			{
				SetMaterial(mt);
			}
			loadedMaterial = true;
		}

		// Resets the stored x so auto-turn does not react to movement that happened before setup.
		prePositionX	= transform.position.x;
		this.sortingLayer  = sortingLayer;
		if(head != null)
			head.localScale = Vector3.one * headScale;
		DrawSetting(order, sortingLayer, layer: layer, adjustPetOrder: adjustPetOrder);
		if(structure != null)
		{
			structure.SetPetMotion(PET_STATE.NORMAL);
		}

		// Runs last so the special clip overrides apply to whatever controller is now in place.
		InitSpecialAnimatorState();
	}

	/// <summary>
	/// Each call builds a new material for all sprites. An empty or unknown shader name leaves the
	/// materials as they were.
	/// </summary>
	public void LoadShader(string shaderName)
	{
		if(string.IsNullOrEmpty(shaderName))
			return;
		var shader = Shader.Find(shaderName);
		if(shader != null)
		{
			var mat = new Material(shader);
			SetMaterial(mat);
		}
	}
	
	/// <summary>
	/// Includes inactive children, and every sprite gets this same material instance.
	/// </summary>
	private void SetMaterial(Material mt)
	{
		var target = gameObject;
		if(structure != null)
			target = structure.gameObject;
		var sprites = target.GetComponentsInChildren<SpriteRenderer>(true);
		foreach(var sp in sprites)
		{
			sp.material = mt;
		}
	}
	/// <summary>
	/// Each order step spans 60 sorting orders. For example, order 2 gives sortOrderBase 3 and an
	/// offset of 180, so a sprite whose base is 5 draws at 185.
	/// </summary>
	public const int ADD_ORDER_RATE = 60;

	/// <summary>
	/// The highest and lowest orders given out by the last DrawSetting. They are passed to the
	/// structure when adjustPetOrder is true.
	/// </summary>
	private int maxSortingOrder = System.Int32.MinValue;
	private int minSortingOrder = System.Int32.MaxValue;

	public void DrawSetting(int _order, string _sortingLayer = "", int layer = -1,bool adjustPetOrder = false)
	{
		sortOrderBase = _order + 1;
		if( !string.IsNullOrEmpty( _sortingLayer ) )
			sortingLayer  = _sortingLayer;
		if(layer >= 0)
			gameObject.SetLayer(layer);

        // Reset first so the extremes come only from this call's sprites.
        maxSortingOrder = System.Int32.MinValue;
        minSortingOrder = System.Int32.MaxValue;

		for (int index = 0; index < normalSpriteList.Count; ++index)
		{
			SpriteRenderer sp = normalSpriteList[index];
			sp.sortingOrder = normalBaseOrderList[ index ] + sortOrderBase * ADD_ORDER_RATE;
            if (maxSortingOrder < sp.sortingOrder)
            {
                maxSortingOrder = sp.sortingOrder;
            }
            if (sp.sortingOrder < minSortingOrder)
            {
                minSortingOrder = sp.sortingOrder;
            }

			// Sprites use the stored sortingLayer, which is the earlier value when _sortingLayer
			// is empty. The structure calls below receive _sortingLayer exactly as passed.
			if( !string.IsNullOrEmpty( sortingLayer ) )
				sp.sortingLayerName = sortingLayer;
		}

		for (int index = 0; index < revercSrpiteList.Count; ++index)
		{
			SpriteRenderer sp = revercSrpiteList[index];
			sp.sortingOrder = revercBaseOrderList[ index ] + sortOrderBase * ADD_ORDER_RATE;
            if (maxSortingOrder < sp.sortingOrder)
            {
                maxSortingOrder = sp.sortingOrder;
            }
            if (sp.sortingOrder < minSortingOrder)
            {
                minSortingOrder = sp.sortingOrder;
            }

			if( !string.IsNullOrEmpty( sortingLayer ) )
				sp.sortingLayerName = sortingLayer;
		}

		if(specialEffectObjects != null)
		{
			for(int i=0; i<specialEffectObjects.Count; i++)
			{
				var pe = specialEffectObjects[i];
				if( pe != null )
				{
					// The count check covers entries added after InitRotateChecker ran. A
					// missing base keeps the effect's current order.
					if(specialEffectBaseOrderList != null && specialEffectBaseOrderList.Count > i)
						pe.sortingOrder = specialEffectBaseOrderList[ i ] + sortOrderBase * ADD_ORDER_RATE;
					if( !string.IsNullOrEmpty( sortingLayer ) )
						pe.sortingLayerName = sortingLayer;
				}
			}
		}
		if(structure != null)
		{
			structure.UpdatedDrawSetting();
			structure.UpdateEffectLayer(sortOrderBase, _sortingLayer);
			// With adjustPetOrder, the pet gets the real span of the character's orders. Otherwise
			// it gets a fixed wide span, for example 10001 and -9997 for order 2.
			if(adjustPetOrder)
				structure.InitPetOrder(maxSortingOrder, minSortingOrder, _sortingLayer, layer);
			else
				structure.InitPetOrder(9999 + _order, -9999 + _order, _sortingLayer, layer);

		}
	}

	public void SetEdgeLine(bool isActive)
	{
	}

	/// <summary>
	/// The controller in use before the last ChangeAnimator call. It stays null until
	/// ChangeAnimator is called.
	/// </summary>
	RuntimeAnimatorController preRuntimeAnimatorController = null;
	/// <summary>
	/// Does nothing when all four special clips are unset. Otherwise it reuses an existing override
	/// controller or wraps the current controller in a new one. Then it fills the four clip slots
	/// and updates the animator by zero time so the change shows at once.
	/// </summary>
	private void InitSpecialAnimatorState()
	{
		if(spNormalAnim == null && spActiveAnim == null && spMovingAnim == null && spSleepAnim == null)
			return;
		AppDebug.Log("===== override: InitSpecialAnimatorState ====", "Develop");
		var overrideController = myAnimator.runtimeAnimatorController as AnimatorOverrideController;

		if(null == overrideController)
		{
			overrideController = new AnimatorOverrideController ();
			overrideController.runtimeAnimatorController = animator.runtimeAnimatorController;
			animator.runtimeAnimatorController = overrideController;
		}

		overrideController ["chara_spParts@Normal"] = spNormalAnim;
		overrideController ["chara_spParts@Active"] = spActiveAnim;
		overrideController ["chara_spParts@Moving"] = spMovingAnim;
		overrideController ["chara_spParts@Sleep"] = spSleepAnim;
		animator.Update(0);
	}

	/// <summary>
	/// InitShadowOrder runs before InitRotateChecker, so the base orders it records already include
	/// the one-step shadow shift. The structure gets Speak so it can play speech stored by
	/// SetSpeakData.
	/// </summary>
	void Awake()
	{
		var go = ObjectManager.Create("Top", head);
		topTransform = go.transform;
		topTransform.localPosition = new Vector3( 0, 1.1f, 0 );
		InitShadowOrder();
		InitRotateChecker();
		SetEdgeLine(Cache.kvsOption.isSDEdgeLineOn);
		if(null != structure)
			structure.speakAction = this.Speak;
	}

	/// <summary>
	/// Queued motions are applied first, then auto-turn may start a turn, then the facing check
	/// swaps sprites if the angle has crossed the boundary.
	/// </summary>
	void Update()
	{
		while(reserveMotion.Count > 0)
		{
			ChangeMotion(reserveMotion.Dequeue());
		}
		if(useAutoTurnMovement)
			CheckAutoTurn();
		
		if(isEnableReverce)
			CheckReverceSprite();
		if(structure != null)
			structure.UpdateStructure();
	}

	/// <summary>
	/// charaMotion runs again each time the object is enabled.
	/// </summary>
	void OnEnable()
	{
		if(charaMotion != null)
		{
			charaMotion.Execute();
		}
	}

	public bool ChangeFaicalPattern(string key)
	{
		if(null != structure)
			return structure.ChangeFaicalPattern(key);
		return false;
	}

	#endregion

	/// <summary>
	/// Captures the starting angle and sorts child sprites into the two sets. The lists are built
	/// only on the first call, so later calls just refresh the angle.
	/// </summary>
	void InitRotateChecker()
	{
		if(rotateTransform == null)
		{
			rotateTransform = myRotate != null ? myRotate.transform : transform;
			// The tween is disabled here and only started by TurnLeft or TurnRight.
			if(null != myRotate)
				myRotate.enabled = false;
		}
		
		preRotateY = rotateTransform.localEulerAngles.y;
		// Despite its name, true means the current angle is in the right-facing range, which is
		// when the reverse sprites should show.
		bool isLeftRotate = !IsLeftRotate(preRotateY);

		if(normalSpriteList == null && revercSrpiteList == null )
		{
			normalSpriteList = new List<SpriteRenderer>();
			revercSrpiteList = new List<SpriteRenderer>();
			normalBaseOrderList = new List<int>();
			revercBaseOrderList = new List<int>();
            specialEffectBaseOrderList = new List<int> ();
			var target = gameObject;
			if(structure != null)
				target = structure.gameObject;
			SpriteRenderer[] sprites = target.GetComponentsInChildren<SpriteRenderer>(true);
			foreach(var sp in sprites)
			{
				// Renderers without a sprite are removed and never tracked.
				if(sp.sprite == null)
				{
					sp.RemoveComponent();
					continue;
				}
				// Any name containing "reverce" joins the reverse set, which shows only while
				// facing right. All other sprites show only while facing left.
				if(sp.name.Contains("reverce"))
				{
					if(sp.enabled != isLeftRotate)
						sp.enabled = isLeftRotate;
					revercSrpiteList.Add(sp);
					revercBaseOrderList.Add(sp.sortingOrder);
				}
				else
				{
					if(sp.enabled != !isLeftRotate)
						sp.enabled = !isLeftRotate;
					normalSpriteList.Add(sp);
					normalBaseOrderList.Add(sp.sortingOrder);
				}
			}

			if(specialEffectObjects != null)
			{
				foreach(var sp in specialEffectObjects)
				{
					// Null entries keep a placeholder so indices stay aligned with specialEffectObjects.
                    specialEffectBaseOrderList.Add (sp != null ? sp.sortingOrder : 0);
				}
			}
			
			isEnableReverce = revercSrpiteList.Count > 0;

			if(structure != null)
				structure.InitStructureSprites(normalSpriteList, revercSrpiteList);
		}
	}

	/// <summary>
	/// Each call lowers the matching shadows by one more step. Only Awake calls it.
	/// </summary>
	void InitShadowOrder()
	{
		if(lowerOrderShadowNames != null)
		{
			foreach(string boneName in lowerOrderShadowNames)
			{
				var target = transform.FindInChildren(boneName);
				if(target != null)
				{
					var spriteRenderers = target.GetComponentsInChildren<SpriteRenderer>(true);
					foreach(SpriteRenderer sp in spriteRenderers)
					{
						if(sp.name.Contains("shadow"))
							sp.sortingOrder = sp.sortingOrder - 1;
					}
				}
			}
		}
	}


	/// <summary>
	/// Destroys the whole game object, not just this component.
	/// </summary>
	public void Destroy()
	{
		Destroy(gameObject);
	}

	#region specify operation

        /// <summary>
        /// If the character already faces left, the tween is skipped and the rotation snaps to 0.
        /// Otherwise the tween turns from the current angles to 0 over turnDuration. The sprite
        /// sets swap later, in Update, once the angle crosses the boundary.
        /// </summary>
        public void TurnLeft(bool isTween = true)
    {
		if(isTurnLeft)
        isTween = false;


		if(myRotate != null && isTween)
		{
			myRotate.from = myRotate.transform.localEulerAngles;
			myRotate.to = Vector3.zero;
			myRotate.duration = turnDuration;			//0.3秒かける
			//再生を初めからにしておく
			myRotate.ResetToBeginning();
			myRotate.PlayForward();
		}
		else
		{
			if(null != rotateTransform)
				rotateTransform.localEulerAngles = Vector3.zero;
		}

		if(structure != null)
			structure.PetTurnLeft();
	
	
		isTurnLeft = true;

    
	}

	/// <summary>
	/// Works like TurnLeft, with a target of 180 degrees.
	/// </summary>
	public void TurnRight(bool isTween = true)
	{
		if(!isTurnLeft)
		isTween = false;
		

		if(myRotate != null && isTween)
		{
			myRotate.from = myRotate.transform.localEulerAngles;
			myRotate.to = Vector3.up * 180;
			myRotate.duration = turnDuration;			//0.3秒かける
			//再生を初めからにしておく
			myRotate.ResetToBeginning();
			myRotate.PlayForward();
		}
		else
		{
			if(null != rotateTransform)
				rotateTransform.SetLocalEulerAnglesY(180);
		}

		if(structure != null)
			structure.PetTurnRight();
		
		isTurnLeft = false;

    
	}

	/// <summary>
	/// Runs every frame while auto-turn is on. For example, when x rises and turnReverce is false,
	/// it calls TurnRight. When x has not changed, the facing stays as it is.
	/// </summary>
	void CheckAutoTurn()
	{
		if(transform.position.x > prePositionX)
		{
			if(turnReverce)
			{
				TurnLeft(true);
			}
			else
			{
				TurnRight(true);
			}
		}
		else if(transform.position.x < prePositionX)
		{
			if(turnReverce)
			{
				TurnRight(true);
			}
			else
			{
				TurnLeft(true);
			}
		}

		prePositionX = transform.position.x;
	}

	/// <summary>
	/// Swaps only on a crossing. For example, a move from 0 to 95 degrees crosses from left to
	/// right and shows the reverse set, while 95 to 180 changes nothing.
	/// </summary>
	void CheckReverceSprite()
	{
		if(null == rotateTransform)
			return;
		float yRotate = rotateTransform.localEulerAngles.y;
		if(preRotateY != yRotate)
		{
			if(IsLeftRotate(preRotateY) && !IsLeftRotate(yRotate))
			{
				SetSpriteReverse(true);
			}
			else if(!IsLeftRotate(preRotateY) && IsLeftRotate(yRotate))
			{
				SetSpriteReverse(false);
			}
			preRotateY = yRotate;
		}
	}

	/// <summary>
	/// Without a structure, it toggles the two sets directly and skips null entries.
	/// </summary>
	public void SetSpriteReverse(bool isReverce)
	{
		if(structure != null)
			structure.SetSpriteReverse(isReverce);
		else
		{
			foreach(var key in normalSpriteList)
			{
				if(key != null)
					key.enabled = !isReverce;
			}
			foreach(var key in revercSrpiteList)
			{
				if(key != null)
					key.enabled = isReverce;
			}
		}
	}

	public void SetSpeed(float speed)
	{
		if(null != myAnimator)
			myAnimator.speed = speed;
	}

	/// <summary>
	/// Without a structure, only the set that matches IsLeft becomes visible, and only when
	/// isActive is true. The pet follows without a tween.
	/// </summary>
	public void DisplayCharactor(bool isActive)
	{
		if(structure != null)
			structure.ChangeDisplayable(isActive);
		else
		{
			foreach(var key in normalSpriteList)
			{
				if(key != null)
					key.enabled = IsLeft && isActive;
			}
			foreach(var key in revercSrpiteList)
			{
				if(key != null)
					key.enabled = !IsLeft && isActive;
			}
		}
		SetPetActivate(isActive, false);
	}

	#endregion
	#region Motion

	public void SetIdle()
	{
		ChangeMotion("Idle", true);
	}

	/// <summary>
	/// The pet is hidden while the character is caught, and a sound effect plays only when it is
	/// caught.
	/// </summary>
	public void SetCatched(bool isCatched)
	{
		ChangeMotion("Catched", isCatched);
		SetPetActivate(!isCatched);
		if(isCatched)
		{
			AppAudioManager.PlaySE(14, Cache.CACHE_TYPE.PANEL);
		}
	}

	/// <summary>
	/// The pet returns to NORMAL only if MOVING was the last state, so stopping a walk does not
	/// undo a state set since.
	/// </summary>
	public void SetWalking(bool isWalking)
	{
		ChangeMotion("Walk", isWalking);
		if(isWalking)
			SetPetState(PET_STATE.MOVING);
		else if(prePetState == PET_STATE.MOVING)
			SetPetState(PET_STATE.NORMAL);
	}

	public void SetWaveHand(bool isWave)
	{
		ChangeMotion("WaveHands", isWave);
	}

	public void SetSitDown(bool isSit)
	{
		ChangeMotion("SitDown", isSit);
		if(isSit)
			SetPetState(PET_STATE.WAIT);
		else if(prePetState == PET_STATE.WAIT)
			SetPetState(PET_STATE.NORMAL);
			
	}
	public void SetHold(bool isHold)
	{
		ChangeMotion("Hold", isHold);
	}

	public void SetTurnPose(bool isTurnPose)
	{
		ChangeMotion("TurnPose", isTurnPose);
		if(isTurnPose)
			SetPetState(PET_STATE.ACTIVE);
		else if(prePetState == PET_STATE.ACTIVE)
			SetPetState(PET_STATE.NORMAL);
	}

	/// <summary>
	/// Jump, TurnPose, and the live-play methods all use ACTIVE. Ending a jump therefore also
	/// resets an ACTIVE state that one of those set.
	/// </summary>
	public void SetJump(bool isJump)
	{
		ChangeMotion("Jump", isJump);
		if(isJump)
			SetPetState(PET_STATE.ACTIVE);
		else if(prePetState == PET_STATE.ACTIVE)
			SetPetState(PET_STATE.NORMAL);
	}

	public void SetHighJump()
	{
		TriggerSet("HighJump");
		SetPetActivate(false);
	}
	public void SetLanding()
	{
		TriggerSet("Landing");
		SetPetActivate(true);
	}
	/// <summary>
	/// The bool is set before the trigger. It is set even while the object is inactive, whereas
	/// TriggerSet then drops the trigger.
	/// </summary>
	public void JumpOnce(bool isUnbarance = true)
	{
		if(null != myAnimator)
			myAnimator.SetBool("charaJumpUnbarance", isUnbarance);
			
		TriggerSet("jumpOnce");
	}

	public void SetBoardNotActive()
	{
		TriggerSet("NotActive");
	}

	public void SetEffectClapCard()
	{
		TriggerSet("ClapCard");
	}
	public void SetEffectIntoCard()
	{
		TriggerSet("IntoCard");
		SetPetActivate(false);
	}
	public void SetEffectExitCard()
	{
		TriggerSet("ExitCard");
	}



	/// <summary>
	/// Sets the pet state only when Banzai starts. Ending Banzai leaves the pet state unchanged.
	/// </summary>
	public void SetBanzai(bool isBanzai)
	{
		if(isBanzai)
			SetPetState(PET_STATE.ACTIVE);
		
		ChangeMotion("Banzai", isBanzai);
	}

	public void SetFootStepSe(int seId)
	{
		if(structure != null)
		{
			structure.footStepsSe = seId;
		}
	}

	public void SetSnooze(bool isSnooze)
	{
		ChangeMotion("Snooze", isSnooze);
	}

	/// <summary>
	/// Gate for the live-play calls below. While it is false, those calls are dropped, not queued.
	/// </summary>
	bool isAnimation
	{
		get
		{
			return null != myAnimator && myAnimator.enabled && gameObject.activeInHierarchy;
		}
	}

	public void ActivateMusicReady(bool isActive)
	{
		if(!isAnimation)
			return;
		myAnimator.SetBool("musicStart", isActive);
		SetPetState(PET_STATE.ACTIVE);
	}

	/// <summary>
	/// Speed changes only for a positive value, so the default -1 keeps the current speed. A new
	/// speed stays in effect for later animations.
	/// </summary>
	public void ActivateTapAnim(int quality, float speed = -1)
	{
		if(!isAnimation)
			return;
		if(speed > 0)
			myAnimator.speed = speed;
		myAnimator.SetInteger("tapGrade", quality);
		myAnimator.SetTrigger("tapped");
	}

	/// <summary>
	/// The pet becomes ACTIVE only when the tension changes to 2 or more.
	/// </summary>
	public void SetStageTension(int tension)
	{
		if(!isAnimation)
			return;
		if(myAnimator.GetInteger("stageTension") != tension)
		{
			myAnimator.SetInteger("stageTension", tension);
			if(tension >= 2)
				SetPetState(PET_STATE.ACTIVE);
		}
	}

	public void ActivateHoldAnim(bool isHold, float speed = -1)
	{
		if(!isAnimation)
			return;
		if(speed > 0)
			myAnimator.speed = speed;
		myAnimator.SetBool("holdLongNote", isHold);
		if(!isHold)
			SetPetState(PET_STATE.ACTIVE);
	}

	public void ActivateSyncroTap(float speed = -1)
	{
		if(!isAnimation)
			return;
		if(speed > 0)
			myAnimator.speed = speed;
		myAnimator.SetTrigger("syncroTapped");
		SetPetState(PET_STATE.ACTIVE);
	}

	#region ショット関連

	public void AcitivatePompEffect(float speed = -1)
	{
		if(!isAnimation)
			return;
		if(speed > 0)
			myAnimator.speed = speed;
		myAnimator.SetTrigger("pomp");
		SetPetState(PET_STATE.ACTIVE);
	}

	#endregion
	/// <summary>
	/// Speed is reset to 1. Param 0 (NONE) up to 2 makes the pet ACTIVE, and 3 (JOYFUL) sets it
	/// back to NORMAL.
	/// </summary>
	public void ActivateFinishEffect(int param) {
		if(!isAnimation)
			return;
		myAnimator.speed = 1;
		myAnimator.SetInteger("finishEffect", param);
		if(param <= 2)
		{
			SetPetState(PET_STATE.ACTIVE);
		}
		else if( param > 0 )
		{
			SetPetState(PET_STATE.NORMAL);
		}
	}

	public void ActivateSkillEffect(){
		if(!isAnimation)
			return;
		myAnimator.SetTrigger("skill");
		SetPetState(PET_STATE.ACTIVE);
	}

	#endregion

	#region projection

	public void SetSelectState(bool isSelect)
	{
		if(!isAnimation)
			return;
		myAnimator.SetBool("charaSelect", isSelect);
	}

	/// <summary>
	/// Needs a structure.
	/// </summary>
	public void SetShadow()
	{
		structure.CreatePropItem("Shadow (OtoGame)");
	}

	/// <summary>
	/// The first call starts loading the view. Play runs on this call only if the load callback has
	/// already set emoticon when Load returns.
	/// </summary>
	public void PlayEmoticon(int type)
	{
		if(null == emoticon)
		{
			Load<EmoticonView>("Prefabs/Emoticon/EmoticonView", emoticonTransform, (EmoticonView _view)=>
			{
				emoticon = _view;
				emoticon.gameObject.SetLayer(gameObject.layer);
			},
			Cache.CACHE_TYPE.PANEL);
		}
		if(null != emoticon)
		{
			emoticon.ViewWillApper();
			emoticon.Play(type);
		}
	}

	public void StopEmoticon()
	{
		if(null != emoticon)
		{
			emoticon.ViewWillDisappear();
		}
	}

	public void SetSpriteForPropItem(string propItemName, string targetSpriteObjectName, Sprite setSprite, bool isReserve=true)
	{
		structure.SetSpriteForPropItem(propItemName, targetSpriteObjectName, setSprite, isReserve);
	}

	/// <summary>
	/// Searches this object's own children, not the structure, and replaces alpha along with the
	/// color.
	/// </summary>
	public void SetColor(Color color)
	{
		var sprites = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		foreach(SpriteRenderer sp in sprites)
		{
			sp.color = color;
		}
	}

	/// <summary>
	/// Keeps each sprite's RGB. Only an exact object-name match with except is skipped.
	/// </summary>
	public void SetAlpha(float alpha, string except = "shadow")
	{
		var sprites = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		foreach(SpriteRenderer sp in sprites)
		{
			if(sp.gameObject.name != except)
			{
				var c = sp.color;
				c.a = alpha;
				sp.color = c;
			}
		}

		
	}

	

	#endregion

	/// <summary>
	/// The copy is placed at local zero under the parent. Its balloon, sprite effects and prop
	/// items are removed. Its flags and rotation state are then reset, and its facing is snapped to
	/// match this view without a tween. The optional controller is this view's saved previous
	/// controller, which is null if ChangeAnimator was never called.
	/// </summary>
	public SDCharaView Clone(Transform parent, bool useCharaAnimator = false)
	{
		var go = ObjectManager.Instantiate(gameObject, parent);
		go.name += "(Clone)";
		go.transform.localPosition = Vector3.zero;

		//吹き出しの離脱
		var bv = go.GetComponentInChildren<BalloonView>();
		if(null != bv)
            bv.ViewWillDestroy();
		//エフェクトの破棄
		var effects = go.GetComponentsInChildren<SpriteEffect>();
		int max = effects.Length;
		for(int i = 0; i < max; ++i)
		{
			Destroy(effects[i].gameObject);
		}
		//pRのも離脱させる
		var items = go.GetComponentsInChildren<PropItemView>();
		max = items.Length;
		for(int i = 0; i < max; ++i)
		{
			Destroy(items[i].gameObject);
		}

		var sv = null != go ? go.GetComponent<SDCharaView>() : null;
		if(null != sv)
		{
			sv.Initialize();
			sv.InitRotateChecker();
			if(useCharaAnimator == true)
				sv.ChangeAnimator(preRuntimeAnimatorController);
			if(isTurnLeft)
				sv.TurnLeft(false);
			else
				sv.TurnRight(false);
		}

		return sv;
	}

	#region ballonview

	BalloonView balloonView = null;

	public bool isBalloonView { get { return null != balloonView; } }

	/// <summary>
	/// Only the latest call is kept. It plays when the structure calls speakAction.
	/// </summary>
	public void SetSpeakData(string message, MstCharaData chara, int resourceId, float time)
	{
		speakData = new SpeakData(message, chara, resourceId, time);
	}

	/// <summary>
	/// Plays the stored speech once and then clears it.
	/// </summary>
	private void Speak()
	{
		if(speakData != null)
		{
			Speak(speakData.message, speakData.chara, speakData.resourceId, speakData.time);
			speakData = null;
		}
	}

	/// <summary>
	/// An empty message is ignored. An existing balloon has its voice stopped and is destroyed
	/// before the new one is made. The canvas draws 100 orders above the band start; for example,
	/// sortOrderBase 3 gives 280.
	/// </summary>
	public void Speak(string message, MstCharaData chara, int resourceId, float time)
	{
		if(string.IsNullOrEmpty(message))
			return;
		if(null != balloonView)
		{
			balloonView.StopVoice();
			Destroy(balloonView.gameObject);
			balloonView = null;
		}
		BalloonView.Create(cacheTransform, (BalloonView _view)=>
		{
			balloonView = _view;
			if(null != balloonView)
			{
				balloonView.cacheTransform.localPosition = Vector3.zero;
				balloonView.SetData(message, time, DestroyBalloonView);
				balloonView.ViewWillApper();
				balloonView.transform.position = topPosition;
				balloonView.transform.SetLocalPositionX(0);
				balloonView.transform.AddLocalPositionY(10);
				var canvas = balloonView.GetComponent<Canvas>();
				if( null != canvas)
				{
					canvas.sortingLayerName = sortingLayer;
					canvas.sortingOrder = sortOrderBase * ADD_ORDER_RATE + 100;
				}
				balloonView.transform.SetAsLastSibling();
				balloonView.PlayVoice(chara, resourceId);
			}
		});
		
	}

	SpeakData speakData;

	class SpeakData
	{
		public string message;
		public MstCharaData chara;
		public int resourceId;
		public float time;

		public SpeakData(string m, MstCharaData c, int r, float t)
		{
			message = m;
			chara = c;
			resourceId = r;
			time = t;
		}
	}

	/// <summary>
	/// Called back by the balloon when it goes away, so isBalloonView turns false.
	/// </summary>
	private void DestroyBalloonView(PrefabBehaviour behaviour)
	{
		balloonView = null;
	}

	#endregion

	#region balloon item

	BalloonItemView balloonItemView = null;

	/// <summary>
	/// Replaces any existing item balloon and places it like a speech balloon. It returns null if
	/// creation fails.
	/// </summary>
	public BalloonItemView BalloonItem(Sprite sprite, float time)
	{
		if(null != balloonItemView)
		{
			Destroy(balloonItemView.gameObject);
			balloonItemView = null;
		}
		balloonItemView = BalloonItemView.Create(sprite, time, Vector3.zero, cacheTransform);
		if(null != balloonItemView)
		{
			balloonItemView.transform.position = topPosition;
			balloonItemView.transform.SetLocalPositionX(0);
			balloonItemView.transform.AddLocalPositionY(10);
		}
		return balloonItemView;
	}

	#endregion

	#region hitPointEffect

	/// <summary>
	/// The last state passed to SetPetState. The Set methods above check it before resetting the
	/// pet to NORMAL.
	/// </summary>
	private PET_STATE prePetState = PET_STATE.NORMAL;

	/// <summary>
	/// Writes the animator's specialState integer and the structure's pet motion. A missing
	/// animator or structure is skipped.
	/// </summary>
	public void SetPetState(PET_STATE petState)
	{
		if(null != myAnimator)
			myAnimator.SetInteger("specialState", (int)petState);
		if(structure != null)
			structure.SetPetMotion(petState);
		prePetState = petState;
	}

	public void SetPetActivate(bool isActive, bool isTween = true)
	{
		if(null == structure)
			return;
		structure.SetPetActivate(isActive, isTween);
	}

	public void DestroyPetView()
	{
		if(null == structure)
			return;
		structure.DestoryPetView();
	}

	#endregion
}
