/*
 * Holds the parts of a sprite-built character and switches them as animations and callers ask.
 * Sprites are split into a left-facing and a right-facing list, and at most one list is shown at a
 * time, also gated by a displayable flag. Facial patterns are edited as a serialized list and
 * rebuilt into a name-keyed dictionary after deserialization, which ChangeFaicalPattern uses to
 * swap face and eyebrow sprites. Prop items and effects are spawned under hand or sub-item roots
 * through a prop item manager and an effect manager, with sorting order taken from the character
 * view's base order times 60. Pet commands are forwarded to each pet view in the array.
 */
using System.Collections.Generic;
using UnityEngine;
using Syrobex;

[ExecuteInEditMode]
public class SDCharaStructure : SyrobexBehaviour,ISerializationCallbackReceiver {

	/// <summary>
	/// Set in InitStructureSprites once any right-facing renderer has a sprite; it is never cleared
	/// afterwards, so it stays true across later calls.
	/// </summary>
	public bool isEnableReverce
	{
		get;
		private set;
	}
	/// <summary>
	/// Base sorting order of the left hand, refreshed in UpdatedDrawSetting; the in-front position
	/// is this plus one.
	/// </summary>
	private int leftHandOrder = -3;

	/// <summary>
	/// One named expression; a null sprite in any slot leaves that renderer's current sprite as it
	/// is when the pattern is applied.
	/// </summary>
	[System.Serializable]
	public class FacialPattern
	{
		[DisplayName("表情名")]
		public string name;
		[DisplayName("左顔")]
		public Sprite lFace;
		[DisplayName("左眉毛")]
		public Sprite lEyebrows;
		[DisplayName("右顔")]
		public Sprite rFace;
		[DisplayName("右眉毛")]
		public Sprite rEyebrows;

		public FacialPattern(string _name)
		{
			name = _name;
			lFace = null;
			lEyebrows = null;
			rFace = null;
			rEyebrows = null;
		}
	}
		
	/// <summary>
	/// Filled from facialPatternList after deserialization; among patterns with the same name, the
	/// first one wins.
	/// </summary>
	private Dictionary<string,FacialPattern> dicFacialPattern;

	// シリアライズ実行時
	void ISerializationCallbackReceiver.OnBeforeSerialize(){
		if (null == facialPatternList && null != dicFacialPattern) {
			facialPatternList = new List<FacialPattern> (dicFacialPattern.Values);
		}
	}

	// デシリアライズ実行時
	void ISerializationCallbackReceiver.OnAfterDeserialize(){
		if (null == dicFacialPattern) {
			dicFacialPattern = new Dictionary<string, FacialPattern> ();
		}
		// Clearing before the refill drops patterns that were removed from the list.
		dicFacialPattern.Clear ();
		foreach (FacialPattern pattern in facialPatternList) {
			if (!dicFacialPattern.ContainsKey (pattern.name)) {
				dicFacialPattern.Add (pattern.name, pattern);
			}
		}
	}

	/// <summary>
	/// Finds and enables an effect manager among the parents when none is assigned, then releases
	/// the list; at run time the patterns stay reachable through the dictionary.
	/// </summary>
	void Awake()
	{
		if (null == effectManager) {
			effectManager = transform.GetComponentInParent<SpriteEffectManager> ();
		}
		if (null != effectManager) {
			effectManager.enabled = true;
		}

		ReleaseList ();
	}

	public void InitCharaInfo(MstCostumeData costume)
	{
		// A null costume keeps the current ids; charaId later feeds CreatePropItemWithCharaId.
		if (costume != null) {
			charaId = costume.charaId;
			costumeId = costume.costumeId;
		}
	}

	public void InitStructureSprites(List<SpriteRenderer> leftSpriteList,List<SpriteRenderer> rightSpriteList)
	{
		lSpriteList = leftSpriteList;
		rSpriteList = rightSpriteList;
		// The sprite-presence checks only affect isEnableReverce, because SetSpriteReverse(false)
		// below overwrites every non-null renderer's enabled flag.
		foreach(SpriteRenderer sprite in this.lSpriteList)
		{
			if(null != sprite)
			{
				sprite.enabled = (null != sprite.sprite);
			}
		}
		foreach(SpriteRenderer sprite in this.rSpriteList)
		{
			if(null != sprite)
			{
				sprite.enabled = (null != sprite.sprite);
			}
			isEnableReverce = isEnableReverce || (null != sprite && sprite.enabled);
		}
		// UpdatedDrawSetting then reads the hand's current order as the base with the hand not in
		// front.
		leftHandIsFront = false;
		leftHandWasFront = false;
		SetSpriteReverse (false);
		UpdatedDrawSetting ();
	}

	/// <summary>
	/// Changes the left hand order only when leftHandIsFront differs from the last applied value,
	/// so repeated calls without a change leave orders alone.
	/// </summary>
	public void UpdateStructure()
	{
		CheckLeftHandFront();
		foreach(var petview in petViews)
		{
			if(null != petview)
			{
				petview.UpdatePetStatus();
			}
		}
	}

	[SerializeField]
	public List<FacialPattern> facialPatternList = new List<FacialPattern>();

	/// <summary>
	/// Nulling the list lets OnBeforeSerialize rebuild it from the dictionary on the next
	/// serialization.
	/// </summary>
	private void ReleaseList()
	{
		AppDebug.Log ("ReleaseList", "Develop");
		
		if (null != facialPatternList) {
			facialPatternList.Clear ();
			facialPatternList = null;
		}
	}

	/// <summary>
	/// After this, ChangeFaicalPattern returns false for every key.
	/// </summary>
	public void Clear()
	{
		if (null != facialPatternList) {
			facialPatternList.Clear ();
		}
		if (null != dicFacialPattern) {
			dicFacialPattern.Clear ();
		}
	}

	/// <summary>
	/// Sorts renderers under the "leg" and "upper-body" children by name: names containing
	/// "reverce" go to the right-facing list, all others to the left. In the upper body, a name
	/// with "face" but not "accessary" becomes that side's face renderer and one with "eyebrows"
	/// its eyebrow renderer; face is tested first. Both children are expected to exist.
	/// </summary>
	public void SettingSpriteList()
	{
		SpriteRenderer[] renderers;
		Transform legTransform = transform.Find ("leg");
		Transform upperBodyTransform = transform.Find ("upper-body");
		if (null == lSpriteList) {
			lSpriteList = new List<SpriteRenderer> ();
		}
		if (null == rSpriteList) {
			rSpriteList = new List<SpriteRenderer> ();
		}
		lSpriteList.Clear ();
		rSpriteList.Clear ();

		renderers = legTransform.GetComponentsInChildren<SpriteRenderer> ();
		foreach (var sprite in renderers) {
			if (sprite.name.Contains ("reverce")) {
				rSpriteList.Add (sprite);
			} else {
				lSpriteList.Add (sprite);
			}
		}

		renderers = upperBodyTransform.GetComponentsInChildren<SpriteRenderer> ();
		foreach (var sprite in renderers) {
			if (sprite.name.Contains ("reverce")) {
				if (sprite.name.Contains ("face") && !sprite.name.Contains ("accessary")) {
					rFace.faceRenderer = sprite;
				} else if (sprite.name.Contains ("eyebrows")) {
					rFace.eyebrowsRenderer = sprite;
				}
				rSpriteList.Add (sprite);
			} else {
				if (sprite.name.Contains ("face") && !sprite.name.Contains ("accessary")) {
					lFace.faceRenderer = sprite;
				} else if (sprite.name.Contains ("eyebrows")) {
					lFace.eyebrowsRenderer = sprite;
				}
				lSpriteList.Add (sprite);
			}
		}
	}

	[DisplayName("左向きの顔")]
	public Face lFace;
	[DisplayName("右向きの顔")]
	public Face rFace;

	[DisplayName("左手(左向き)")]
	[SerializeField]
	private SpriteRenderer leftHand;
	[DisplayName("左手(右向き)")]
	[SerializeField]
	private SpriteRenderer revLeftHand;
	/// <summary>
	/// CheckLeftHandFront applies a change of this flag to both left hand renderers.
	/// </summary>
	[DisplayName("左手を体より前に")]
	[SerializeField]
	public bool leftHandIsFront = false;
	private bool leftHandWasFront = false;
	[DisplayName("左手アイテム配置位置")]
	[SerializeField]
	private Transform leftHandItemRoot;
	[DisplayName("右手アイテム配置位置")]
	[SerializeField]
	private Transform rightHandItemRoot;
	[DisplayName("エフェクトの親位置")]
	[SerializeField]
	private Transform effectTransform;
	[SerializeField]
	private SpriteEffectManager effectManager;
	[DisplayName("サブアイテムの親位置")]
	[SerializeField]
	private Transform subItemTransform;
	[SerializeField]
	private PropItemManager propItemManager;
	[SerializeField]
	private int charaId = 1;
	[SerializeField]
	private int costumeId = 1;

	[SerializeField]
	private SDCharaView charaview;

	[SerializeField]
	public SDPetView[] petViews;

	public List<SpriteRenderer> lSpriteList;
	public List<SpriteRenderer> rSpriteList;

	/// <summary>
	/// Last facing passed to SetSpriteReverse, reused by ChangeDisplayable to reapply visibility
	/// without turning.
	/// </summary>
	private bool wasReverce = false;
	private bool isDisplayable = true;

	public System.Action speakAction;

	/// <summary>
	/// Filled by CreateEffect's callback and stopped entry by entry in ResetAllSubItem, but only
	/// when there is no effect manager.
	/// </summary>
	private List<SpriteEffectManager.EffectData> effectList = new List<SpriteEffectManager.EffectData>();
	/// <summary>
	/// Zero or less turns off footstep sounds in AnimPlayWalkSe.
	/// </summary>
	[DisplayName("足音のSE番号")]
	[SerializeField]
	public int footStepsSe = 0;

	/// <summary>
	/// Reads the current order as the base and sets the last-applied flag opposite to the current
	/// one, so CheckLeftHandFront always applies; base 4 with the hand in front gives both hands
	/// order 5.
	/// </summary>
	public void UpdatedDrawSetting()
	{
		if(null != leftHand)
		{
			leftHandOrder = leftHand.sortingOrder;
			leftHandWasFront = !leftHandIsFront;
			CheckLeftHandFront();
		}
	}

	public void CheckLeftHandFront()
	{
		if(null != leftHand)
		{
			if(leftHandIsFront != leftHandWasFront)
			{
				leftHand.sortingOrder = leftHandIsFront ? leftHandOrder+1 : leftHandOrder;
				if(null != revLeftHand)
				{
					revLeftHand.sortingOrder = leftHandIsFront ? leftHandOrder+1 : leftHandOrder;
				}
				leftHandWasFront = leftHandIsFront;
			}
		}
	}

	public void CreatePropItem(string key)
	{
		CreatePropItemCore (key, subItemTransform);
	}

	public void CreatePropItemLeftHand(string key)
	{
		// Hand roots fall back to the sub-item root when unassigned.
		CreatePropItemCore (key, (null != leftHandItemRoot) ? leftHandItemRoot : subItemTransform);
	}

	public void CreatePropItemRightHand(string key)
	{
		CreatePropItemCore (key, (null != rightHandItemRoot) ? rightHandItemRoot : subItemTransform);
	}

	public void CreateRandomPropItemBothHands(AnimationEvent animationEvent)
	{
		// Integer Random.Range excludes its upper bound, so intParameter 4 picks 1 to 3; with
		// stringParameter "cup" and a pick of 2, the keys are "cup_L_2" and "cup_R_2", the same
		// number for both hands.
		int propRandom = UnityEngine.Random.Range (1, animationEvent.intParameter);
		string keyLeft  = string.Format("{0}_L_{1}",animationEvent.stringParameter,propRandom);
		string keyRight = string.Format("{0}_R_{1}",animationEvent.stringParameter,propRandom);
		CreatePropItemCore (keyLeft, (null != leftHandItemRoot) ? leftHandItemRoot : subItemTransform);
		CreatePropItemCore (keyRight, (null != rightHandItemRoot) ? rightHandItemRoot : subItemTransform);
	}

	public void CreateRandomPropItemLeftHand(AnimationEvent animationEvent)
	{
		int propRandom = UnityEngine.Random.Range (1, animationEvent.intParameter);
		string keyLeft  = string.Format("{0}_L_{1}",animationEvent.stringParameter,propRandom);
		CreatePropItemCore (keyLeft, (null != leftHandItemRoot) ? leftHandItemRoot : subItemTransform);
	}

	public void CreateRandomPropItemRightHand(AnimationEvent animationEvent)
	{
		int propRandom = UnityEngine.Random.Range (1, animationEvent.intParameter);
		string keyRight = string.Format("{0}_R_{1}",animationEvent.stringParameter,propRandom);
		CreatePropItemCore (keyRight, (null != rightHandItemRoot) ? rightHandItemRoot : subItemTransform);
	}

	public void CreatePropItemWithCharaId(string key)
	{
		// D2 pads the id to two digits, so key "bag" with charaId 3 becomes "bag_03".
		string key_character = string.Format ("{0}_{1:D2}", key,charaId);
		CreatePropItemCore (key_character, subItemTransform);
	}

	/// <summary>
	/// Before each creation the manager's layer comes from the character view, with its base order
	/// scaled by 60, so base 2 gives 120; without a view the manager keeps its last layer info.
	/// Nothing happens without a prop item manager.
	/// </summary>
	private void CreatePropItemCore(string key, Transform parent)
	{
		AppDebug.Log ("CreatePropItemCore:" + key + ":" + ((null != charaview) ? charaview.name : string.Empty) + ":" + key, "Develop");
		if(null != propItemManager)
		{
			if(null != charaview)
			{
				propItemManager.SetLayerInfo (charaview.sortingLayer, charaview.sortOrderBase * 60);
			}
			propItemManager.CreatePropItem(key,parent, null, 0, gameObject.layer);
		}
	}

	public void SetEventForPropItem(string eventName)
	{
		if (null != propItemManager) {
			propItemManager.SetEventAll (eventName);
		}
	}

	/// <summary>
	/// With an effect manager all of its effects end at once; without one only the effects in
	/// effectList are stopped. The list is emptied in both cases.
	/// </summary>
	public void ResetAllSubItem()
	{
		if (null != effectManager) {
			effectManager.EndAll ();
		} else {
			foreach (var effectData in effectList) {
				effectData.Stop ();
			}
		}
		effectList.Clear ();
		if (null != propItemManager) {
			propItemManager.EndAll ();
		}
	}

	public void SetSpriteForPropItem(string propItemName,string targetSpriteObjectName,Sprite setSprite,bool isReserve)
	{
		if (null != propItemManager) {
			propItemManager.SetSpriteForPropItem (propItemName, targetSpriteObjectName, setSprite, isReserve);
		}
	}

	/// <summary>
	/// Looks up the Animator on this object on every call; without one nothing happens.
	/// </summary>
	public void AnimSetTrriger(string value)
	{
		Animator animator = gameObject.GetComponent<Animator> ();
		if (null != animator) {
			animator.SetTrigger (value);
		}
	}
		
	public void AnimSpeak()
	{
		if (speakAction != null) {
			speakAction ();
		}
	}

	public void AnimPlaySe(int seId)
	{
		ContentsBehaviour<AppAudioManager>.Instance.PlaySe (seId, Cache.CACHE_TYPE.PANEL, true);
	}

	public void AnimPlayWalkSe()
	{
		if (footStepsSe > 0) {
			ContentsBehaviour<AppAudioManager>.Instance.PlaySe (footStepsSe, Cache.CACHE_TYPE.PANEL, true);
		}
	}
		
	/// <summary>
	/// Reapplying the last facing makes the new flag take effect at once on both sprite lists.
	/// </summary>
	public void ChangeDisplayable(bool isActive)
	{
		isDisplayable = isActive;
		SetSpriteReverse (wasReverce);
	}
		
	/// <summary>
	/// Only the character view's special effect objects are toggled; prop items and effects keep
	/// their state.
	/// </summary>
	public void SetSpecialEffectActive(bool isActive)
	{
		if (null != charaview && null != charaview.specialEffectObjects && 0 < charaview.specialEffectObjects.Count) {
			foreach (var o in charaview.specialEffectObjects) {
				o.enabled = isActive;
			}
		}
	}
		
	/// <summary>
	/// false enables the left list and disables the right, true does the opposite, and both are
	/// disabled while not displayable. Enabling does not check whether a renderer has a sprite.
	/// </summary>
	public void SetSpriteReverse(bool isReverce)
	{
		if(null != lSpriteList)
		{
			foreach(var sprite in lSpriteList)
			{
				if(null != sprite)
				{
					sprite.enabled = !isReverce && isDisplayable;
				}
			}
		}
		if(null != rSpriteList)
		{
			foreach(var sprite in rSpriteList)
			{
				if(null != sprite)
				{
					sprite.enabled = isReverce && isDisplayable;
				}
			}
		}

		wasReverce = isReverce;
	}
		
	/// <summary>
	/// The key is lowercased before lookup, so only pattern names stored in lower case can match;
	/// "random" in any case picks a pattern instead. True means a pattern was found, even if all
	/// its slots were null.
	/// </summary>
	public bool ChangeFaicalPattern(string key)
	{
		if (null == dicFacialPattern) {
			return false;
		}
		if (0 >= dicFacialPattern.Count) {
			return false;
		}

		string searchKey = key.ToLower ();
		if (searchKey == "random") {
			
			List<string> keys = new List<string> (dicFacialPattern.Keys);
			if (0 >= keys.Count) {
				return false;
			}
			// With three patterns, index is 0, 1 or 2, each equally likely.
			int index = UnityEngine.Random.Range (0, keys.Count);
			searchKey = dicFacialPattern [keys [index]].name;
		}

		if(dicFacialPattern.ContainsKey (searchKey))
		{
			if (null != dicFacialPattern [searchKey].lEyebrows) {
				lFace.eyebrowsRenderer.sprite = dicFacialPattern[searchKey].lEyebrows;
			}
			if (null != dicFacialPattern [searchKey].lFace) {
				lFace.faceRenderer.sprite = dicFacialPattern[searchKey].lFace;
			}
			if (null != dicFacialPattern [searchKey].rEyebrows) {
				rFace.eyebrowsRenderer.sprite = dicFacialPattern[searchKey].rEyebrows;
			}
			if (null != dicFacialPattern [searchKey].rFace) {
				rFace.faceRenderer.sprite = dicFacialPattern[searchKey].rFace;
			}
			return true;
		}
		return false;
	}
		
	/// <summary>
	/// Flips the view to the facing opposite its IsLeft; nothing happens without a view.
	/// </summary>
	public void TurnReverse()
	{
		if (null != charaview) {
			if (charaview.IsLeft) {
				charaview.TurnRight (true);
			} else {
				charaview.TurnLeft (true);
			}
		}
	}

	/// <summary>
	/// Both managers get the same layer and the order scaled by 60, so order 3 becomes 180.
	/// </summary>
	public void UpdateEffectLayer(int order, string sortingLayer = "")
	{
		if (null != this.effectManager) {
			this.effectManager.SetLayerInfo (sortingLayer, order * 60);
		}

		if (null != this.propItemManager) {
			this.propItemManager.SetLayerInfo (sortingLayer, order * 60);
		}
	}

	/// <summary>
	/// Uses this character's effect manager when present, otherwise the ApartmentManager's sprite
	/// effects; either way the created effect data goes into effectList through the callback.
	/// </summary>
	public void CreateEffect(string key)
	{
		if (null != this.effectManager) {
			if (null != charaview) {
				effectManager.SetLayerInfo (charaview.sortingLayer, charaview.sortOrderBase * 60);
			}
			this.effectManager.CreateEffect (key, effectTransform, Vector3.zero, Quaternion.identity, (data) => {
				effectList.Add (data);
			}, 0, gameObject.layer);
		} else {
			if (null != charaview) {
				ApartmentManager.SetSpriteEffectLayerInfo (charaview.sortingLayer, charaview.sortOrderBase * 60);
			}
			ApartmentManager.CreateSpriteEffect (key, effectTransform, Vector3.zero, Quaternion.identity, (data) => {
				effectList.Add (data);
			}, 0, gameObject.layer);
		}
	}

	/// <summary>
	/// Resets through the same backend that CreateEffect chooses.
	/// </summary>
	public void ResetEffect(string key)
	{
		if (null != this.effectManager) {
			this.effectManager.ResetEffect (key);
		} else {
			ApartmentManager.ResetSpriteEffect (key);
		}
	}
		
	/// <summary>
	/// This and the pet methods below forward to each non-null entry of petViews and skip null
	/// ones.
	/// </summary>
	public void InitPetOrder(int maxOrder, int minOrder, string sortingLayer = "",int layer = -1)
	{
		foreach(var petView in petViews)
		{
			if(null != petView)
			{
				petView.InitPetView(maxOrder,minOrder,sortingLayer,layer);
			}
		}
	}

	public void PetTurnLeft()
	{
		foreach(var petView in petViews)
		{
			if(null != petView)
			{
				petView.TurnLeft();
			}
		}
	}

	public void PetTurnRight()
	{
		foreach(var petView in petViews)
		{
			if(null != petView)
			{
				petView.TurnRight();
			}
		}
	}

	public void SetPetMotion(MotionSetting.PET_STATE petState)
	{
		foreach(var petView in petViews)
		{
			if(null != petView)
			{
				petView.SetPetMotion(petState);
			}
		}
	}

	public void SetPetReverce(bool isReverce)
	{
		foreach(var petView in petViews)
		{
			if(null != petView)
			{
				petView.SetPetReverce(isReverce);
			}
		}
	}

	public void SetPetActivate(bool isActive,bool isTween = false)
	{
		foreach (var petView in petViews) {
			if(null != petView)
			{
				petView.SetActivate(isActive,isTween);
			}
		}
	}

	/// <summary>
	/// Replacing the array with an empty one makes later pet calls do nothing.
	/// </summary>
	public void DestoryPetView()
	{
		foreach (var petView in petViews) {
			if(null != petView)
			{
				GameObject.Destroy(petView.gameObject);
			}
		}
		petViews = new SDPetView[0];
	}

	public void DisplayCharactor()
	{
		ChangeDisplayable (true);
		SetSpecialEffectActive (true);
	}

	public void HideCharactor()
	{
		ChangeDisplayable (false);
		SetSpecialEffectActive (false);
	}

	/// <summary>
	/// Renderers for one facing, filled by SettingSpriteList and given new sprites by
	/// ChangeFaicalPattern.
	/// </summary>
	[System.Serializable]
	public struct Face
	{
		[DisplayName("顔")]
		public SpriteRenderer faceRenderer;
		[DisplayName("眉毛")]
		public SpriteRenderer eyebrowsRenderer;
	}	
}
