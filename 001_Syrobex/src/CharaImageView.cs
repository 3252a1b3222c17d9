/*
 * Drives a layered character portrait: a main image plus face, eye and mouth images whose sprites
 * come from named FaceSprite sets, and an Animator whose bool parameters drive blinking, mouth
 * movement, show/hide and enlarging. Awake resolves the animator and main image, builds the
 * name-to-set dictionary and switches to the "Normal" set. ChangeFace picks a set, and
 * AnimChangeEye and AnimChangeMouth swap frames within it. Update starts a blink every three to
 * five seconds while the object is active in the hierarchy. Shadow and Filter clone the main image
 * once, behind or in front of it, and later only recolour that clone.
 */
using UnityEngine;
using System.Collections.Generic;
using Syrobex;

[RequireComponent (typeof (Animator))]
public class CharaImageView : PrefabBehaviour {

	/// <summary>
	/// One named expression: a base face sprite plus ordered eye and mouth frame lists, where index
	/// 0 is the resting frame that ChangeFace shows.
	/// </summary>
	[System.Serializable]
	public struct FaceSprite{
		public string name;
		public Sprite face;
		public List<Sprite> eye;
		public List<Sprite> mouth;
	}

	public FaceSprite[] faceArray;

	[SerializeField]
	private UnityEngine.UI.Image mainImage;
	[SerializeField]
	private UnityEngine.UI.Image faceImage;
	[SerializeField]
	private UnityEngine.UI.Image eyeImage;
	[SerializeField]
	private UnityEngine.UI.Image mouthImage;

	[SerializeField]
	private Animator animator;
	
	private const string keyAnimatorFaceType = "faceType";
	private const string keyAnimatorMouthMove = "mouthMoving";
	private const string keyAnimatorDisplay = "display";
	private const string keyAnimatorBig = "big";

	private System.Action viewEndCallback;

	private float deltaTime;
	private float blinkTime;
	/// <summary>
	/// Built from faceArray by InitFaceSprite; ChangeFace and the AnimChange methods look up the
	/// current set here by animName.
	/// </summary>
	private Dictionary<string,FaceSprite> dicFace;
	
	public bool isEyeStop{
		get;
		set;
	}

	public bool isMouthStop{
		get;
		set;
	}

	public RectTransform trnFacePosition;

	/// <summary>
	/// Name last passed to ChangeFace, kept even when no set matches it; passing an equal name
	/// makes ChangeFace return at once.
	/// </summary>
	private string animName = string.Empty;

	public float width{
		get{ return rectTransform.rect.width; }
	}

	public float height{
		get{ return rectTransform.rect.height; }
	}

	public int uniqueId{
		get; private set;
	}
	
	private UnityEngine.UI.Image shadow;
	private UnityEngine.UI.Image filter;

	/// <summary>
	/// The first assignment creates the shadow one unit to the right with this colour; later
	/// assignments recolour it and hide it when alpha is zero.
	/// </summary>
	public Color Shadow{
		set{
			if(null == shadow){
				CreateShadow(Vector3.right, value);
			}else{
				shadow.SetColor(value);
				shadow.gameObject.SetActive(0 < value.a);
			}
		}
	}

	/// <summary>
	/// Like Shadow, but the clone has no offset and sits in front; on an existing filter, an alpha
	/// of zero hides it.
	/// </summary>
	public Color Filter{
		set{
			if(null == filter){
				CreateFilter(value);
			}else{
				filter.SetColor(value);
				filter.gameObject.SetActive(0 < value.a);
			}
		}
	}

	void Awake(){
		if(null == animator){
			animator = gameObject.GetComponent<Animator>();
		}
		// Replaces any serialized mainImage with the Image on the child named "main", which
		// CreateShadow and CreateFilter clone.
		mainImage = transform.Find("main").gameObject.GetComponent<UnityEngine.UI.Image>();
		eyeImage.SafeActive(true);
		mouthImage.SafeActive(true);
		InitFaceSprite(faceArray);
	}

	/// <summary>
	/// Dictionary.Add throws on two sets with the same name, so names in the array must be unique.
	/// </summary>
	public void InitFaceSprite(FaceSprite[] _faceArray){
		faceArray = _faceArray;

		dicFace = new Dictionary<string, FaceSprite>();
		foreach(FaceSprite sprite in faceArray){
			dicFace.Add(sprite.name,sprite);
		}

		blinkTime = Random.Range (3f,5f);
		
		// 「通常顔」に変更
		animName = string.Empty;
		// animName is cleared first so ChangeFace does not skip when "Normal" was already current;
		// without a "Normal" set all three face layers end up disabled.
		ChangeFace("Normal");
	}

	void Update(){
		if(gameObject.activeInHierarchy){
			deltaTime += Time.deltaTime;
			// Example: with blinkTime 4.2, the blink starts on the first frame after 4.2 seconds
			// have accumulated, and a new 3 to 5 second interval is drawn.
			if(deltaTime > blinkTime){
				deltaTime = 0f;
				blinkTime = Random.Range (3f,5f);
				PlayEyeAnimation(true);
			}
		}
	}

	void OnDisable(){
		DisableImage();
	}

	protected override void ViewActionWillApper(){
		eyeImage.SafeActive(true);
		mouthImage.SafeActive(true);
		ViewDidApper();
	}
	
	protected override void ViewActionWillDisappear(){
		ViewDidDisappear();
	}

	public void Init(int id){
		uniqueId = id;
	}

	public void Init(int id, Vector3 offset, Color shadowColor){
		uniqueId = id;
		SetBlocksRaycast(false);
		CreateShadow(offset, shadowColor);
	}

	public void SetBlocksRaycast(bool flag){
		var canvasGroup = gameObject.GetComponent<CanvasGroup>();
		if(null != canvasGroup){
			canvasGroup.blocksRaycasts = flag;
		}
	}

	private void DisableImage(){
		if(null != faceImage){
			faceImage.gameObject.SafeActive(false);
		}
		if(null != eyeImage){
			eyeImage.gameObject.SafeActive(false);
		}
		if(null != mouthImage){
			mouthImage.gameObject.SafeActive(false);
		}
	}
	
	/// <summary>
	/// Indexes faceArray by position, so faceType 0 selects the first entry's name; out-of-range
	/// values are ignored.
	/// </summary>
	public void SetFaceAnimation(int faceType){
		if(faceType >= 0 && faceType < faceArray.Length){
			ChangeFace(faceArray[faceType].name);
		}
	}
	
	public void ChangeFace(string name){
		if(animName == name) return;
		animName = name;
		if(!string.IsNullOrEmpty(name) && dicFace.ContainsKey(name)){
			if(this.faceImage != null){
				// A set without a face sprite hides the face layer rather than showing an empty
				// image.
				bool display = (dicFace[name].face != null);
				this.faceImage.sprite = dicFace[name].face;
				this.faceImage.enabled = display;
			}
			if(this.eyeImage != null){
				// An empty eye or mouth list leaves that layer's previous sprite and enabled state
				// untouched.
				if(dicFace[name].eye.Count > 0){
					eyeImage.sprite = dicFace[name].eye[0];
					eyeImage.enabled = true;
				}
			}
			if(this.mouthImage != null){
				if(dicFace[name].mouth.Count > 0){
					mouthImage.sprite = dicFace[name].mouth[0];
					mouthImage.enabled = true;
				}
			}
		}else{
			// Empty or unknown names blank all three layers, and because animName still holds that
			// name, the AnimChange methods then do nothing.
			if(this.faceImage != null){
				this.faceImage.enabled = false;
			}
			if(this.eyeImage != null){
				this.eyeImage.enabled = false;
			}
			if(this.mouthImage != null){
				this.mouthImage.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Shows eye frame number pattern of the current set; a pattern at or past the list length is
	/// ignored.
	/// </summary>
	public void AnimChangeEye(int pattern){
		if(!string.IsNullOrEmpty(animName) && this.eyeImage != null){
			if(dicFace.ContainsKey(animName)){
				if(dicFace[animName].eye.Count > pattern){
					eyeImage.sprite = dicFace[animName].eye[pattern];
				}
			}
		}
	}
	
	public void AnimChangeMouth(int pattern){
		if(!string.IsNullOrEmpty(animName)){
			if(dicFace.ContainsKey(animName)){
				if(dicFace[animName].mouth.Count > pattern && this.mouthImage != null){
					mouthImage.sprite = dicFace[animName].mouth[pattern];
				}
			}
		}
	}
	
	public void PlayEyeAnimation(bool isPlay){
		if(null != animator && animator.isInitialized && !isEyeStop){
			animator.SetBool("eyeBlink", isPlay);
		}
	}
	
	public void PlayMouthAnimation(bool isPlay){
		if(null != animator && animator.isInitialized && !isMouthStop){
			// Writes the parameter only when it differs from the value already set.
			if(animator.GetBool(keyAnimatorMouthMove)!=isPlay){
				animator.SetBool(keyAnimatorMouthMove, isPlay);
			}
		}
	}
	
	/// <summary>
	/// The callback is stored and runs when OnAnimFadeAnimationEnd is called; each call replaces
	/// the previous callback, and passing null clears it.
	/// </summary>
	public void DisplayAnimation(bool isDisplay = true, System.Action callback = null){
		viewEndCallback = callback;
		// Without an animator, the appear or disappear step and the callback happen at once. With
		// one, ViewWillApper runs for both directions and the display parameter drives the
		// transition.
		if(null == animator){
			if(isDisplay){
				ViewWillApper(null);
			}else{
				ViewWillDisappear(null);
			}
			OnAnimFadeAnimationEnd();
		}else{
			ViewWillApper(null);
			animator.SetBool(keyAnimatorDisplay, isDisplay);
		}
	}

	public void OnAnimFadeAnimationEnd(){
		if(null != viewEndCallback){
			viewEndCallback();
		}
	}
	
	public void ScaleAnimation(bool isForward = true){
		if(null == animator){
			return;
		}
		animator.SetBool(keyAnimatorBig, isForward);
	}

	/// <summary>
	/// Each image is moved to the front in turn, so the order begins mouth, eye, face;
	/// SetAsLastSibling likewise ends face, eye, mouth, leaving mouth drawn on top.
	/// </summary>
	public void SetAsFirstSibling(){
		if(null != faceImage){
			faceImage.transform.SetAsFirstSibling();
		}
		if(null != eyeImage){
			eyeImage.transform.SetAsFirstSibling();
		}
		if(null != mouthImage){
			mouthImage.transform.SetAsFirstSibling();
		}
	}

	public void SetAsLastSibling(){
		if(null != faceImage){
			faceImage.transform.SetAsLastSibling();
		}
		if(null != eyeImage){
			eyeImage.transform.SetAsLastSibling();
		}
		if(null != mouthImage){
			mouthImage.transform.SetAsLastSibling();
		}
	}

	/// <summary>
	/// Runs only once and only when mainImage is set; the clone drops its children, is shifted by
	/// offset and placed first among siblings so it renders behind the other images.
	/// </summary>
	public void CreateShadow(Vector3 offset, Color col){
		if(null == shadow && null != mainImage){
			GameObject obj = ObjectManager.Instantiate(mainImage.gameObject, transform);
			if(null != obj){
				obj.name = "Shadow";
				obj.transform.DestroyImmediateChildObject();
				obj.transform.localPosition += offset;
				obj.transform.SetAsFirstSibling();
				shadow = obj.GetComponent<UnityEngine.UI.Image>();
				shadow.material = Resources.Load<Material>("Material/ActorShadow");
				shadow.color = col;
			}
		}
	}

	/// <summary>
	/// Placed last among siblings so the tinted clone renders over the rest.
	/// </summary>
	private void CreateFilter(Color col){
		if(null == filter){
			GameObject obj = ObjectManager.Instantiate(mainImage.gameObject, transform);
			if(null != obj){
				obj.name = "Filter";
				obj.transform.DestroyImmediateChildObject();
				obj.transform.SetAsLastSibling();
				filter = obj.GetComponent<UnityEngine.UI.Image>();
				filter.material = Resources.Load<Material>("Material/ActorShadow");
				filter.color = col;
			}
		}
	}
}
