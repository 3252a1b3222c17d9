/*
 * Sets up a room's display: the door, curtain and signboard images, the positions used for
 * residents, and effects loaded into the room. Awake looks up the Image components and places the
 * signboard at (0, 16). SetCurtain and SetSignborad switch their objects on or off and return
 * whether each was active in the hierarchy before the change, so a caller can restore the earlier
 * state. The two effect setters load an effect prefab under this transform and activate it once it
 * is loaded.
 */
#region Namespace

using System;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

#endregion // Namespace

/// <summary>
/// SDの部屋の表示を設定するスクリプト
/// </summary>
public class SDRoomView : PrefabBehaviour
{
	#region Attribute
		[SerializeField, DisplayNameAttribute("デフォルトの住人の位置")]
		public	Vector3		defaultCharaPosition		= new Vector3(0.0f, -160.0f, 0.0f);
		[SerializeField, DisplayNameAttribute("来客時の居住人の位置")]
		public	Vector3		residentPositionToVisitRoom	= new Vector3(-150.0f, -160.0f, 0.0f);
		[SerializeField, DisplayNameAttribute("部屋サイズ")]
		public	Vector2		roomSize					= new Vector2(640.0f, 468.0f);
		[DisplayNameAttribute("壁")]
		public  GameObject      gmoWall                 = null;
		[SerializeField, DisplayNameAttribute("ドア")]
		private	GameObject		gmoDoor					= null;
		[SerializeField, DisplayNameAttribute("カーテン")]
		private	GameObject		gmoCurtain				= null;
		[SerializeField, DisplayNameAttribute("看板")]
		private	GameObject		gmoSignboard			= null;
		protected	MstItemData			itemData			= null;
		protected	GameObject			gmoItem				= null;


		private	Image			signboardImage			= null;
		private	Image			curtainImage			= null;
		/// <summary>
		/// The horizontal range for movement, defaulting to -290 through 290.
		/// </summary>
		public	Syrobex.Range	moveRange				= new Syrobex.Range(-290.0f, 290.0f);

	#endregion // Attribute
		
	#region Property
		
		/// <summary>
		/// Builds a new fixed position on each read.
		/// </summary>
		public		Vector3			sleepCharaPosition		{ get { return new Vector3(0.0f, -150.0f, 0.0f); }}

		public		Image				doorImage { get; private set; }

	#endregion // Property




	void Awake()
	{
		// The true argument lets the search find an Image on an inactive child.
		if (gmoDoor != null)		doorImage = gmoDoor.GetComponentInChildren<Image>(true);
		if (gmoSignboard != null)	{ signboardImage = gmoSignboard.GetComponent<Image>(); ((RectTransform)gmoSignboard.transform).anchoredPosition = new Vector2(0, 16);}
		if (gmoCurtain != null)     curtainImage = gmoCurtain.GetComponent<Image>();
	}

	#region Functions
		
		//カーテンの色指定とフラグ切り替え
		public bool	SetCurtain(bool flag, Color col)
		{
			// activeInHierarchy is false when a parent is inactive, even if the curtain itself is
			// active. A missing curtain is reported as false.
			var oldFlag = gmoCurtain != null ? gmoCurtain.activeInHierarchy : false;
			curtainImage.SetColor(col);
			gmoCurtain.SafeActive(flag);
			return oldFlag;
		}

		//看板のフラグと画像セット
		public bool	SetSignborad(Sprite sprite, bool flag)	
		{ 
			var oldFlag = gmoSignboard != null ? gmoSignboard.activeInHierarchy : false;
			gmoSignboard.SafeActive(flag);
			if (sprite != null) {
				signboardImage.SetImageNativeSize(sprite);
				if(signboardImage != null) {
					// Shrinks the sprite's native size to 70%, so a 200 x 100 sprite becomes 140 x
					// 70. A null sprite changes only whether the signboard is visible.
					signboardImage.rectTransform.sizeDelta = signboardImage.rectTransform.sizeDelta * 0.7f;
				}
			}
			return oldFlag;
		}

		
		/// <summary>
		///	部屋初期化処理
		/// </summary>
		public	void	ResetRoom()
		{
			// Returns the door to its unrotated pose.
			if(gmoDoor != null)	gmoDoor.transform.localRotation = Quaternion.identity;
		}

		public void SetReformEffect()
		{
			LoadEffect("Prefabs/Apartment/SDRoom/Effect/ReformEffect");
		}

		public	void	SetChangeClothesEffect()
		{
			LoadEffect("Prefabs/Apartment/SDRoom/Effect/ChangeClothesEffect");
		}

		private	void LoadEffect( string path )
		{
			// Loads with the PANEL cache type and activates the effect in the callback.
			// SDRoomEffectView then destroys the effect once it ends.
			PrefabBehaviour.Load<SDRoomEffectView>(path,cacheTransform, ( SDRoomEffectView _view ) => {
				_view.gameObject.SetActive(true);
			} ,Cache.CACHE_TYPE.PANEL);
		}


	#endregion // Functions
}
