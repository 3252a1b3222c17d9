/*
 * Displays one board cell in the scroll list. SetData picks the music or treasure object, the icon
 * and base sprites by resource key, and the mission marker. AttachPiece and DetachPiece add the
 * piece's jacket art and focus animation on top of the base class's piece handling. Appear,
 * disappear, focus and treasure opening are animator triggers, and AnimDisappear,
 * AnimationTreasureOpenFinished and AnimationPlaySE carry out the follow-up steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// リストに表示するオブジェクト
/// </summary>
public class SugorokuMassView : SugorokuMassObject
{
	#region Variable

	/// <summary> アイコンスプライト </summary>
	[Serializable]
	private class MassSprite
	{
		public Sprite iconSprite = null;
		public Sprite baseSprite =  null;
		public string prefix = string.Empty;

		public void SetSprite( Image iconImage, Image baseImage )
		{
			iconImage.sprite = iconSprite;
			baseImage.sprite = baseSprite;
		}
	}

	[SerializeField]
	private MassSprite[] spriteArray = null;

	[SerializeField]
	[DisplayName("アニメーター")]
	private Animator animator = null;

	[SerializeField]
	private GameObject gmoRoot = null;		// 表示用ルートオブジェクト
	[SerializeField]
	[DisplayName("アイコン")]
	private Image iconImage = null;			                          // アイコン
	[SerializeField]
	[DisplayName("土台")]
	private Image baseImage = null;			                          // 土台

	[SerializeField]
	private Image jacketImage = null;			                      // ジャケット

	[SerializeField]
	private GameObject gmoMission = null;	                         // ミッション

	/// <summary> データ </summary>
	private MstEventSugorokuCellData myData = null;	// データ

	private const string OBJECT_PREFAB_PATH = "Prefabs/Event/Sugoroku/Object/";	// オリジナルオブジェクトの生成先のパス

	private Dictionary<string, MassSprite> dicSprite = null;

	public bool isTreasure
	{
		get
		{
			return myData != null ? myData.isTreasure : false;
		}
	}

	[SerializeField]
	private GameObject gmoMusic = null;	                         // 楽曲
    [SerializeField]
	private GameObject gmoTreasure = null;	                         // 宝箱

	private bool isAppear = false;

	#endregion

	// 初期
	protected override void Awake()
	{
		base.Awake();
		
        // 一時的に表示を切っておく
		jacketImage.SafeActive(false);
		UnForcus();
		dicSprite = new Dictionary<string, MassSprite>();
		// Sprites are keyed by prefix; a repeated prefix makes Dictionary.Add throw.
		foreach (var sprite in spriteArray)
		{
			dicSprite.Add(sprite.prefix, sprite);
		}
		if(Application.isPlaying)
		{
			// In play mode the array is dropped once copied, so lookups go only through dicSprite.
			spriteArray = null;
		}
        gmoMusic.SafeActive(false);
        gmoTreasure.SafeActive(false);
		displayed = false;
	}

    void OnDisable()
    {
    }

    public override void OnPool()
    {
		// Returning the cell to the pool releases any piece and hides its jacket.
		DetachPiece();
    }

	// 表示する処理
	protected override void ViewActionWillApper()
	{
		// The appear animation runs once, for the first appearance after SetData asked for it.
		if( isAppear )
		{
			Appear();
			isAppear = false;
		}

		base.ViewActionWillApper();
	}

	// 破棄する処理
	protected override void ViewActionWillDisappear()
	{
		Disappear();
	}

	#region Data処理

	/// <summary> データの設定 </summary>
	public void SetData( MstEventSugorokuCellData data, bool appear )
	{
		isAppear = appear;

		myData = data;

		// オブジェクトを表示
		if( data.isTreasure )
		{
            gmoMusic.SafeActive(false);
            gmoTreasure.SafeActive(true);
		}
		else
		{
            gmoMusic.SafeActive(true);
            gmoTreasure.SafeActive(false);
		}

		// A resource key with no matching prefix leaves the current sprites unchanged.
		if(dicSprite.ContainsKey(myData.resource))
		{
			dicSprite[myData.resource].SetSprite(iconImage, baseImage);
		}

		// ミッションがあれば表示
		gmoMission.SafeActive( data.isMission );
	}

	#endregion

	#region Update処理

	public override void AttachPiece( SugorokuPieceView piece )
	{
		base.AttachPiece( piece );

		// The jacket follows the piece's current jacketSprite; a null sprite hides it.
		AttachMusicJacket( piece.jacketSprite );
	}

	public override void DetachPiece()
	{
		base.DetachPiece();

		DetachMusicJacket();
	}

	public void AttachMusicJacket( Sprite sprite )
	{
		if( null != sprite )
		{
			// A null sprite hides the jacket but does not trigger UnForcus.
			Forcus();
		}

		jacketImage.sprite = sprite;
		jacketImage.SafeActive( null != sprite );
	}

	public void DetachMusicJacket()
	{
		UnForcus();

		jacketImage.sprite = null;
		jacketImage.SafeActive( false );
	}

	/// <summary> 拡大して見せる </summary>
	private void Forcus()
	{
		if( null != iconImage )
		{
			animator.SetTrigger("ForcusTrigger");
		}
	}

	/// <summary> 拡大して見せるのをやめる </summary>
	private void UnForcus()
	{
		if( null != iconImage )
		{
			animator.SetTrigger("UnForcusTrigger");
		}
	}

	public void Appear()
	{
		gmoRoot.SafeActive( false );	// 演出終了まで描画させない
		animator.SetTrigger("AppearTrigger");
	}

	public void Disappear()
	{
		animator.SetTrigger("DisappearTrigger");
	}

	#region Open

	private Action doAction = null;

	//! 宝箱を開ける演出
	public void Open(Action callback)
	{
		// Only one callback is kept; a second Open before the animation ends replaces the first.
		doAction = callback;
		animator.SetTrigger("TreasureOpenTrigger");
	}
	//! 退出演出完了後
	public void AnimDisappear()
	{
		// Finishes the disappear phase that Disappear started through the animator.
		ViewDidDisappear();
	}
	/// <summary>
	/// 宝箱開封終了
	/// </summary>
	private void AnimationTreasureOpenFinished()
	{
		if(doAction != null)
		{
			doAction();
		}
	}
	/// <summary>
	/// アニメーションから
	/// </summary>
	/// <param name="seId"></param>
	private void AnimationPlaySE(int seId)
	{
		AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
	}

	#endregion

	#endregion
}
