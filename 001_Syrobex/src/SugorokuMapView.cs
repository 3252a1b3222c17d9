/*
 * Drives a board-game map shown in a horizontal scroll list. Board positions run from 0 (the start
 * landmark) through 1..maxMass (the list cells) to maxMass + 1 (the goal landmark), and
 * GetTargetObject maps a position to its transform. SetData builds cells and landmarks from master
 * data, and once the map, start and goal objects all exist, Update centers on the piece and runs
 * the ready callback. Move splits a move into hops in NextMove, UpdateMove interpolates the piece
 * each frame, and Stop reparents the piece to the reached object and either ends the move or lets
 * the next Update start another hop. LateUpdate turns the scroll's normalized position into
 * parallax offsets, and UpdateLap swaps the cell list when a new lap uses different data, holding
 * off all other Update work until the old cells have disappeared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲームを構成するオブジェクト
/// </summary>
public class SugorokuMapView : PrefabBehaviour
{

	#region Variable

	/// <summary>
	/// Cells are created and looked up through this list; GetTargetObject maps positions 1..maxMass
	/// to its indices 0..maxMass-1.
	/// </summary>
	[SerializeField]
	private DataViewListScrollComponent scroll = null;	// 管理しているリストスクロール
	/// <summary>
	/// Its dragging, moving and centered-object state decides when UpdateMove may end a hop and
	/// which object Stop attaches the piece to.
	/// </summary>
	[SerializeField]
	private CenterOnChild center = null;	// 中央寄せ処理

	[Space]
	[SerializeField]
	private Transform bgRoot = null;									// 背景などのギミック

	[SerializeField]
	private RawImage bgImage = null;   // 背景のRawImage
	[SerializeField]
	private RawImage frontImage = null;   // 前景のRawImage

	[SerializeField]
	private Transform sparkle = null;	// キラキラのオブジェクト

	[SerializeField]
	private Transform bgAccesory = null;	// 背景アニメーション

	/// <summary>
	/// Subtracted from the normalized scroll x in LateUpdate before the parallax multipliers, so it
	/// sets which scroll position gives zero background offset.
	/// </summary>
	[SerializeField]
	[DisplayName("背景のスクロール初期位置")]
	private float bgScrollFirstPos = 0.0f;              // 背景のスクロール初期位置

	private const string LISTVIEW_PREFAB_PATH = "Prefabs/Event/Sugoroku/SugorokuMassView";	// リストビューの生成するオブジェクト
	private const string MAP_OBJECT_PREFAB_PATH = "Event/{0}/Object/Map_1_{1}";													// 背景のオブジェクトプレハブのパス
	private const string MASS_OBJECT_PREFAB_PATH = "Event/{0}/Object/{1}_{2}";													// マスのオブジェクトプレハブのパス

	private int eventId = 0;	// イベントID

	private SugorokuPieceView pieceView = null;	// コマの表示担当

	private int maxMass = 0;	// 最大マス数
	/// <summary>
	/// Board position: 0 is the start landmark, 1..maxMass are cells and maxMass + 1 is the goal
	/// landmark; NextMove clamps to that range.
	/// </summary>
	private int pos = 0;		// 現在位置
	/// <summary>
	/// Hop origin for the walk interpolation; set by Move and Stop, and back to 0 after a reset.
	/// </summary>
	private int prePos = 0;     // 前回位置
	/// <summary>
	/// Captured by Move; the reset sweep blends the content x from here to the start's x.
	/// </summary>
	private float preContentPosX = 0.0f;	// 動く前のマスビューの位置

	/// <summary> 移動数 </summary>
	/// <value>The move.</value>
	private int move = 0;
	/// <summary> 駆け足中かどうか </summary>
	private bool isPetRunning = false;

	/// <summary> 現在の周に適用されるデータ </summary>
	private MstEventSugorokuLapData currentLapData = null;
	/// <summary> マスの再配置を行うかどうか </summary>
	private bool isUpdateMass = false;
	/// <summary> 移動終了時に最初に呼ばれる処理 </summary>
	private Func<bool> moveEndAction = null;

	/// <summary>
	/// Multiplies Time.deltaTime to advance the 0..1 hop progress, so 1.0 makes a forward hop last
	/// about one second, longer if the centering is still moving.
	/// </summary>
	[SerializeField]
	[DisplayName("歩く速度")]
	private float walkSpeed = 1.0f;
	/// <summary>
	/// Backward hop speed and also the top speed of the reset sweep; at 0.5 full speed covers the
	/// sweep in two seconds.
	/// </summary>
	[SerializeField]
	[DisplayName("走る速度")]
	private float runSpeed = 0.5f;
	[SerializeField]
	[DisplayName("走る時の加速度")]
	private float runAcceleration = 0.5f;
	/// <summary>
	/// Progress point (0..1) of the reset sweep after which speed starts dropping; UpdateMove
	/// raises values at or below 0.5 to 0.5.
	/// </summary>
	[SerializeField]
	[DisplayName("減速開始位置(0.5~1)")]
	private float runDecelaStartPos = 0.75f;
	[SerializeField]
	[DisplayName("走り終える時の減速度")]
	private float runDeceleration = 0.125f;
	/// <summary>
	/// A positive floor keeps progress advancing during the slowdown.
	/// </summary>
	[SerializeField]
	[DisplayName("走り終える時のMin速度")]
	private float runMinSpeed = 0.05f;

	/// <summary> 移動中かどうか </summary>
	private bool isMove = false;
	/// <summary> 移動デルタタイム </summary>
	private float deltaTime = 0.0f;
	/// <summary> 移動速度 </summary>
	private float moveSpeed = 1.0f;
	/// <summary> 現在の移動速度 </summary>
	private float nowSpeed = 1.0f;
	/// <summary> 更新をスキップするフレーム数 </summary>
	private int skipUpdate = 0;
	/// <summary> リセット中かどうか </summary>
	private bool isReset = false;

	[SerializeField]
	[DisplayName("キャラの足音")]
	private int footStepSeId = 2006; // 足音SE

	private SugorokuMapObject mapObject = null;	// 背景オブジェクト
	private SugorokuMassObject startObject = null;	// スタートオブジェクト
	private SugorokuMassObject goalObject = null;	// ゴールオブジェクト

	/// <summary>
	/// While set, Update runs only this delegate each frame, pausing readiness checks and movement;
	/// UpdateLap clears it when the rebuild completes.
	/// </summary>
	private System.Action waitFunction = null;	// 遅延中の処理
	private System.Action readyAcion = null;	// 準備完了時の処理

	/// <summary> 最初にマスビューが出てくるかどうか </summary>
	/// <value><c>true</c> if is mass appear; otherwise, <c>false</c>.</value>
	private bool isMassAppear;
	/// <summary> 開始時のスクロールを入れるかどうか </summary>
	/// <value><c>true</c> if is start scroll; otherwise, <c>false</c>.</value>
	[SerializeField]
	[DisplayName("開始時のスクロールを入れるかどうか")]
	private bool isStartScroll = false;

	/// <summary> ノーマライズ差分の調整用 </summary>
	private float beforeNormlizedPosX = 0.0f;
	/// <summary>
	/// Accumulated shift of the normalized scroll x caused by rebuilding cells in UpdateLap;
	/// LateUpdate subtracts it so the background keeps its place.
	/// </summary>
	private float normalizedAdjustPos = 0.0f;

	private float prePosX = 0.0f;

	#endregion

	#region プロパティ

	/// <summary> 現在のマスのビューを取得 </summary>
	/// <value>The current mass view.</value>
	public SugorokuMassView CurrentMassView
	{
		get
		{
			// The object at pos may have no SugorokuMassView, for example the start landmark, so
			// the result can be null; SetMusicJacket checks for that.
			Transform obj_ = GetTargetObject( pos );

			return obj_.GetComponentInChildren<SugorokuMassView>();
		}
	}

	/// <summary> ゴールまでの残りマス数 </summary>
	/// <value>The remnant.</value>
	public int remnant
	{
		// Example: maxMass 10 and pos 7 give 3; on the goal landmark (pos 11) the result is -1.
		get { return maxMass - pos; }
	}

	/// <summary> ゴールしたかどうか </summary>
	/// <value><c>true</c> if is goal; otherwise, <c>false</c>.</value>
	public bool isGoal
	{
		// True both on the last cell (pos == maxMass) and on the goal landmark (maxMass + 1).
		get { return pos >= maxMass; }
	}

	#endregion

	#region 操作

	// スクロール操作有効
	public void EnableScroll()
	{
		if( null != scroll )
		{
			UniScrollRect uni_ = scroll.scrollRect as UniScrollRect;
			if( null != uni_ )
			{
				uni_.SetScrollFlag( false, true );
			}
		}
	}

	// スクロール操作無効
	public void DisableScroll( bool isStop = false )
	{
		if( null != scroll )
		{
			UniScrollRect uni_ = scroll.scrollRect as UniScrollRect;
			if( null != uni_ )
			{
				uni_.SetScrollFlag( false, false );
				// With isStop, ongoing scroll inertia and the centering motion are also halted at
				// once.
				if( isStop )
				{
					uni_.StopMovement();
					center.Stop();
				}
			}
		}
	}

	#endregion

	#region Update処理

	// 更新処理
	private void Update()
	{
		if( null != waitFunction )
		{
			waitFunction();
			return;// 処理を飛ばす
		}

		if( false == isReady )
		{
			// These objects arrive through load callbacks, so readiness is polled each frame;
			// isReady then stays true until SetData clears it.
			if( null != mapObject && null != startObject && null != goalObject )
			{
				isReady = true;
				center.CenterOn( GetTargetObject( pos ), isStartScroll );//中央へ移動

				if( null != readyAcion )
				{
					readyAcion();
				}
			}
		}

		if( null != center )
		{
			if( center.isDragging )
			{
				// After the user drags, cells set up later skip the appear animation.
				if( isMassAppear )
				{
					isMassAppear = false;
				}
			}
		}

		UpdateMove();
	}

	// 更新処理
	private void LateUpdate()
	{
		if(prePosX != scroll.scrollRect.normalizedPosition.x)
		{
			AppDebug.Log("Changed:"+ prePosX + "->"+ scroll.scrollRect.normalizedPosition.x, "Develop");
			prePosX = scroll.scrollRect.normalizedPosition.x;
		}
		// Example: normalized x 0.4, adjust 0.1 and first pos 0.1 give 0.2, so with bgScrollSpeed
		// 5 the background uv x is 1.0 and with frontScrollSpeed 1 the foreground is 0.2.
		float pos_ = scroll.scrollRect.normalizedPosition.x - normalizedAdjustPos - bgScrollFirstPos;

		// 背景スクロール
		if( null != bgImage )
		{
			Rect rect_ = bgImage.uvRect;

			rect_.x = pos_ * bgScrollSpeed;

			bgImage.uvRect = rect_;
		}

		// 前景スクロール
		if (null != frontImage)
		{
			Rect rect_ = frontImage.uvRect;

			rect_.x = pos_ * frontScrollSpeed;

			frontImage.uvRect = rect_;
		}

		// キラキラオブジェクトスクロール
		if( null != sparkle )
		{
			Vector3 pos_spark_ = sparkle.localPosition;
			// Only the fraction is used, so the sparkle wraps: 1.3 gives 0.3 and x = -0.15 of the
			// screen width; C# % keeps the sign, so negative input gives a negative fraction.
			float per_ = ( pos_ * bgScrollSpeed ) % 1.0f;

			pos_spark_.x = Screen.width * 0.5f * -per_;
			sparkle.localPosition = pos_spark_;
		}

		// 背景アニメーションオブジェクトスクロール
		if( null != bgAccesory )
		{
			Vector3 pos_acc_ = bgAccesory.position;
			float per_ = ( pos_ * bgAccesoryScrollSpeed );

			pos_acc_.x = -per_;
			bgAccesory.position = pos_acc_;
		}

		// CreateLandmark sets this to 1 when a new start loads, delaying the map-object sync by
		// one frame.
		if( 0 < skipUpdate )
		{
			skipUpdate--;
		}
		else
		{
			if( null != mapObject )
			{
				if( null != startObject )
				{
					// 移動値計算
					Vector3 pos_content_ = scroll.scrollRect.content.position;
					// The map object follows the start landmark horizontally while keeping the
					// content's y and z.
					pos_content_.x = startObject.transform.position.x;

					mapObject.Move( pos_content_ );
				}
			}
		}
	}

	// 移動更新
	private void UpdateMove()
	{
		if( isMove )
		{
			// Progress waits until the piece reports its move motion.
			if( false == pieceView.isMoveMotion )
			{
				return;
			}

			Transform pre_ = null;
			Transform target_ = null;

			// A reset ignores pos and sweeps once from the goal landmark to the start, with speed
			// ramping up and then down.
			if( isReset )
			{
				pre_ = GetTargetObject( maxMass + 1 );//ゴールから
				target_ = GetTargetObject( 0 );//スタートへ

				if( runDecelaStartPos <= 0.5f ){ runDecelaStartPos = 0.5f;}	// 減速開始位置が早すぎないように

				//リセット演出中は駆け足
				if( false == isPetRunning )
				{
					pieceView.Run( true );
					isPetRunning = true;
				}

				// 前半加速
				if( deltaTime <= runDecelaStartPos )
				{
					// NextMove leaves nowSpeed at 0; with runAcceleration 0.5 and runSpeed 0.5 it
					// reaches full speed after one second.
					if( nowSpeed < moveSpeed )
					{
						nowSpeed += Time.deltaTime * runAcceleration;

						if( nowSpeed >= moveSpeed )
						{
							nowSpeed = moveSpeed;
						}
					}
				}
				// 後半減速
				else
				{
					if( nowSpeed > runMinSpeed )
					{
						nowSpeed -= Time.deltaTime * runDeceleration;

						if( nowSpeed < runMinSpeed )
						{
							nowSpeed = runMinSpeed;
						}
					}
				}
				// Progress advances by nowSpeed, so the ramp shapes how fast the sweep crosses the
				// board.
				deltaTime += Time.deltaTime * nowSpeed;

				// 移動値計算
				Vector2 pos_content_ = scroll.scrollRect.content.localPosition;
				float target_x = -target_.localPosition.x;

				// Past progress 1, or while the mouse button is held, the sweep snaps to the start
				// and finishes through Stop.
				if( deltaTime > 1.0f || Input.GetMouseButton(0) )	// ドラッグ時はすぐにスタートに置く
				{
					move = 0;
					pos_content_.x = target_x;
					scroll.scrollRect.content.localPosition = pos_content_;
					pieceView.SetPosition( Vector3.Lerp( pre_.position, target_.position, 1.0f ) );
					Stop( target_.gameObject );
				}
				else
				{
					// Linear blend of content x: preContentPosX -800, target 0 and progress 0.25
					// put the content at -600.
					pos_content_.x = preContentPosX * ( 1 - deltaTime ) + ( target_x * deltaTime );
					scroll.scrollRect.content.localPosition = pos_content_;
					pieceView.SetPosition( Vector3.Lerp( pre_.position, target_.position, deltaTime ) );
				}
			}
			else
			{
				pre_ = GetTargetObject( prePos );
				target_ = GetTargetObject( pos );
				// Progress can pass 1 here; Vector3.Lerp clamps, so the piece rests on the target
				// until the centering settles.
				deltaTime += Time.deltaTime * moveSpeed;
				pieceView.SetPosition( Vector3.Lerp( pre_.position, target_.position, deltaTime ) );

				// The hop ends only when the user is not dragging and the centering has settled,
				// and the piece goes to whatever object ended up centered.
				if( !center.isDragging )
				{
					if( !center.isMoving )
					{
						if (deltaTime >= 1.0f)
						{
							Stop(center.centeredObject);
						}
					}
				}
			}
		}
		else
		{
			// Starts the next hop after Stop leaves move non-zero; with move 0 NextMove does
			// nothing.
			NextMove( ( move > 0 ) ? 1 : 3 );
		}
	}

	// 次の移動先へ
	private void NextMove( int value )
	{
		// Forward moves go one cell per hop and backward moves three: move -7 from pos 7 gives pos
		// 4, then 1, then -2, which is clamped to 0 with move set to 0.
		if (Mathf.Abs(move) > 0)
		{
			if ( move > 0)
			{
				move -= value;
				pos += value;
				moveSpeed = walkSpeed;

				pieceView.Walk(move, true);

				// The goal landmark is the furthest position; any remaining steps are dropped.
				if (pos >= maxMass + 1)
				{
					pos = maxMass + 1;

					move = 0;
				}

				if( null != center )
				{
					center.CenterOn( pos, true );//中央へ移動
				}
			}
			else
			{
				move += value;
				pos -= value;
				moveSpeed = runSpeed;

				//リセット無しで戻ると駆け足
				pieceView.Run(false);

				if (pos < 0)
				{
					pos = 0;

					move = 0;
				}

				if( false == isReset && null != center )
				{
					center.CenterOn( pos, true );//中央へ移動
				}
			}

			// Each hop restarts progress and speed from zero; isMove then hands control to
			// UpdateMove.
			deltaTime = 0.0f;
			nowSpeed = 0.0f;
			isPetRunning = false;
			isMove = true;
		}
	}

	#endregion

	#region Data処理

	[SerializeField]
	[DisplayName("背景のスクロール速度")]
	private float bgScrollSpeed = 5.0f;
	[SerializeField]
	[DisplayName("前景のスクロール速度")]
	private float frontScrollSpeed = 1.0f;
	[SerializeField]
	[DisplayName("背景アニメーションスクロール速度")]
	private float bgAccesoryScrollSpeed = 1.0f;

    private void UpdateLapData(int lap)
    {
        // Stays false when the lap maps to the same lap data id, so an unchanged lap keeps its
        // cells.
        isUpdateMass = false;

        MstEventSugorokuLapData data = Cache.mst.GetSugorokuLapData(eventId, lap);

        if( null == currentLapData )
        {
            currentLapData = data;
            isUpdateMass = true;
        }
        else
        {
            if (currentLapData.id != data.id)
            {
                // 変更がある場合更新(前回の周と同じでないなら)
                currentLapData = data;
                isUpdateMass = true;
            }
        }
    }

    private void CreateMass()
    {
        // The flag is consumed here, so a second call without UpdateLapData rebuilds nothing.
        if (isUpdateMass)
        {
            isUpdateMass = false;

            // Cells play their appear animation only when the piece is on the start.
            isMassAppear = pos == 0 ? true : false;

            var list = Cache.mst.GetSugorokuMassList(eventId, currentLapData.massGroup);

            maxMass = list.Count;

            // マスリスト更新
            scroll.InitData<MstEventSugorokuCellData>(list, LISTVIEW_PREFAB_PATH, InitItemDataView);
        }
    }

	#endregion

	#region Object初期化

	public void SetData( int _eventId, int _lap, int _pos, SugorokuPieceView piece, Action callback )
	{
		isReady = false;

		eventId = _eventId;
		pieceView = piece;
		pieceView.SetCharaFootStepSe(footStepSeId);
		pos = _pos;
		// Clearing the lap data makes UpdateLapData always mark the cells for rebuilding.
		currentLapData = null;
		UpdateLapData( _lap );
		CreateMass();

		List<MstEventSugorokuMapObjectData> objList = null;

		// 周用ランドマーク生成
		if( null != currentLapData )
		{
			objList = Cache.mst.GetSugorokuMapObjectData ( currentLapData.groupId );

			// Every map object of the lap group goes to CreateLandmark, which acts only on names
			// containing start or goal.
			foreach( var data in objList )
			{
				CreateLandmark ( data.name );
			}
		}

		// 背景オブジェクトを生成
		if( null == mapObject )
		{
			// The map object is loaded once per view; later laps refresh it through UpdateObject
			// in UpdateLap.
			string path_ = string.Format( MAP_OBJECT_PREFAB_PATH, eventId, eventId );
			string path_Ab = string.Format(DEFINE_FILE.ASSET_BUNDLE.SUGOROKU_EVENT_MAP_OBJ_PATH, eventId, eventId );
			AppUtility.RegistAssetBunlde(path_, path_Ab, Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, false);

			Load<SugorokuMapObject>( path_, bgRoot,	( obj ) =>
			{
				mapObject = obj;
				mapObject.UpdateObject( objList );
				obj.ViewWillApper();
			}
			,Cache.CACHE_TYPE.PANEL);
		}

		// The callback is stored, not called; Update runs it once the map, start and goal objects
		// all exist.
		readyAcion = callback;
	}

	// リストビューに表示する処理
	private void InitItemDataView( PrefabBehaviour prefabComponent, System.Object data )
	{
		SugorokuMassView view = prefabComponent as SugorokuMassView;

		MstEventSugorokuCellData view_data = data as MstEventSugorokuCellData;
		view.SetData( view_data, isMassAppear );
		view.ViewWillApper();

		// 駒をセットする
		if( view_data.no == pos )
		{
			// A cell whose number equals pos takes the piece, except during a reset, when Stop
			// attaches it to the start instead.
			if( false == isReset )
			{
				view.AttachPiece( pieceView );
			}
		}
	}

	#endregion

	#region ゲーム制御

	/// <summary> 移動処理 </summary>
	/// <param name="num">移動数</param>
	public void Move( int num, Func<bool> action = null )
	{
		// Scroll input stays off until the move ends; Stop turns it back on unless the end
		// callback returns false.
		DisableScroll( false );

		prePos = pos;
		move = num;
		preContentPosX = scroll.scrollRect.content.localPosition.x;

		moveEndAction = action;

		NextMove( ( move > 0 ) ? 1 : 3 );
	}

	/// <summary> 停止処理 </summary>
	private void Stop(GameObject obj)
	{
		isMove = false;
		prePos = pos;

		pieceView.SetMusicJacket(null);	// リセット
		SugorokuMassObject objView = null;

		// 前のオブジェクトから取り外す
		if (null != pieceView.transform.parent)
		{
			// The piece's current parent object releases it before the reached object takes it.
			objView = pieceView.transform.parent.GetComponent<SugorokuMassObject>();
			objView.DetachPiece();
		}

		// 今のオブジェクトに取り付ける
		objView = obj.GetComponentInChildren<SugorokuMassObject>();
		if (null != objView)
		{
			objView.AttachPiece(pieceView);
		}
		// フレーム毎の背景のスクロール差分をリセット
		var rect = bgImage.uvRect;
		rect.x = scroll.scrollRect.normalizedPosition.x - normalizedAdjustPos;
		bgImage.uvRect = rect;

		// move 0 means the last hop; otherwise the next Update starts another hop from here.
		if ( 0 == move )
		{
			pieceView.Stop();

			// リセットだったら状態フラグと値を初期化
			if (isReset)
			{
				isReset = false;

				// After the sweep the piece is on the start, so both positions return to 0 and the
				// view snaps there without spring.
				pos = prePos = 0;

				// 中心に移動
				if (null != center)
				{
					center.CenterOn( 0, false );
				}
			}

			bool isEnableScroll = true;
			// The end callback decides whether scrolling comes back; without one it always does.
			if(null != moveEndAction)
			{
				isEnableScroll = moveEndAction();
			}
			if( isEnableScroll )
			{
				EnableScroll();
			}
		}
	}

	/// <summary> 周の更新処理 </summary>
	/// <param name="lap">周</param>
	public void UpdateLap( int lap, Action callback )
	{
		UpdateLapData( lap );

		// Rebuilds only when the new lap uses different lap data; otherwise the callback runs at
		// once.
		if( isUpdateMass )
		{
			// 他のデータは更新できないので先に更新
			List<MstEventSugorokuMapObjectData> objList = Cache.mst.GetSugorokuMapObjectData ( currentLapData.groupId );
			if( null != mapObject )
			{
				mapObject.UpdateObject( objList );
			}

			// マップの削除処理開始
			List<PrefabBehaviour> objs = scroll.GetActiveObjects();
			foreach( PrefabBehaviour one in objs )
			{
				SugorokuMassView obj = one as SugorokuMassView;
				if( null != obj )
				{
					obj.ViewWillDisappear();
				}
			}

			var list = Cache.mst.GetSugorokuMassList( eventId, currentLapData.massGroup );

			// maxMass changes before the new cells exist, so GetTargetObject already treats
			// maxMass + 1 as the goal during the wait.
			maxMass = list.Count;

			// 削除ずみかチェックして生成するように設定する
			waitFunction = () =>
			{
				bool isAllDestory = true;

				List<PrefabBehaviour> objs_ = scroll.GetActiveObjects();

				foreach( PrefabBehaviour one in objs_ )
				{
					if( PrefabBehaviour.BASE_STATUS.DID_DISAPPEARED != one.baseStatus )
					{
						isAllDestory = false;
						one.ViewWillDisappear();// 他のオブジェクトはすべて非表示してから後続の処理を行う
					}
				}

				if( isAllDestory )
				{
					// isUpdateMass is still set from UpdateLapData, so CreateMass builds the new
					// lap's cells.
					CreateMass();

					foreach( var data in objList )
					{
						// Only the goal is recreated here; the next start comes earlier through
						// UpdateStartObject.
						if( data.name.Contains( "goal" ) )
						{
							CreateLandmark ( data.name );
						}
					}

					if( null != startObject )
					{
						startObject.transform.SetAsFirstSibling();
					}

					if( null != goalObject )
					{
						goalObject.transform.SetAsLastSibling();
					}

					if( null != callback )
					{
						callback();
					}

					waitFunction = null;

					// The difference in normalized x measured one frame after the rebuild is added
					// to normalizedAdjustPos, so LateUpdate's parallax stays where it was.
					beforeNormlizedPosX = scroll.scrollRect.normalizedPosition.x;

					CallbackWaitForFrame(
						()=>
						{
							normalizedAdjustPos += scroll.scrollRect.normalizedPosition.x - beforeNormlizedPosX;
						}
						,1);//1フレーム遅らせて位置を更新
				}
			};
		}
		else
		{
			if( null != callback )
			{
				callback();
			}
		}
	}

	/// <summary> 再開始オブジェクトの生成更新処理 </summary>
	/// <param name="lap">周</param>
	public void UpdateStartObject( int lap )
	{
		// 次の周を取得
		MstEventSugorokuLapData data = Cache.mst.GetSugorokuLapData( eventId, lap );

		// Loads the next lap's start landmark ahead of time when its lap data differs;
		// CreateLandmark replaces the current start once loaded.
		if( null != data )
		{
			// 周が変更があるかチェック
			if( currentLapData.id != data.id )
			{
				// 次の周のスタート情報を取得
				List<MstEventSugorokuMapObjectData> objList = Cache.mst.GetSugorokuMapObjectData( data.groupId );

				foreach( var info in objList )
				{
					if( info.name.Contains( "start" ) )
					{
						CreateLandmark( info.name );
					}
				}
			}
		}
	}

	/// <summary> ゴールした時のリセット処理 </summary>
	/// <param name="callback">移動終了時の処理</param>
	public void Reset( Func<bool> callback = null )
	{
		isReset = true;
		// Example: pos 7 starts Move(-7); UpdateMove sweeps from goal to start in one pass and
		// Stop sets pos to 0.
		Move( -pos ,callback );
	}

	public void SetMusicJacket(Sprite sprite)
	{
		pieceView.SetMusicJacket(sprite);

		if (null != CurrentMassView)
		{
			CurrentMassView.AttachMusicJacket(sprite);
		}
	}

	/// <summary>
	/// ランドマークを作成
	/// </summary>
	/// <param name="name">マスの名称</param>
	public void CreateLandmark( string name )
	{
		string path_ = string.Format( MASS_OBJECT_PREFAB_PATH, eventId, name, eventId );
		string path_Ab = string.Format(DEFINE_FILE.ASSET_BUNDLE.SUGOROKU_EVENT_OBJ_PATH, eventId, name, eventId);
		// Names containing start are checked first; names with neither word load nothing.
		if (name.Contains("start"))
		{
			AppUtility.RegistAssetBunlde( path_, path_Ab, Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, false);
			Load<SugorokuMassObject>(path_, scroll.scrollRect.content, ( obj ) =>
			{
				// 前の情報を削除
				if( null != startObject )
				{
					startObject.ViewWillDestroy();
					startObject = null;
				}

				obj.transform.SetAsFirstSibling();
				obj.ViewWillApper();

				startObject = obj;

				// The piece rides on the new start only when it is at position 0.
				if( 0 == pos )
				{
					startObject.AttachPiece( pieceView );
				}

				skipUpdate = 1;  // 1フレームスキップしてLateUpadateで処理する

			}
			,Cache.CACHE_TYPE.PANEL);
		}
		else if (name.Contains("goal"))
		{
			AppUtility.RegistAssetBunlde( path_, path_Ab, Cache.ASSETBUNDLE_CACHE_TYPE.EVENT, false);
			Load<SugorokuMassObject>(path_, scroll.scrollRect.content, ( obj ) =>
			{
				if( null != goalObject )
				{
					goalObject.ViewWillDestroy();
					goalObject = null;
				}

				obj.transform.SetAsLastSibling();
				obj.ViewWillApper();

				goalObject = obj;
			}
			,Cache.CACHE_TYPE.PANEL);
		}
	}

	/// <summary> 特定のマスにフォーカスさせる </summary>
	public void ForcusCurrentMass(bool isSpring = true)
	{
		center.CenterOn( GetTargetObject( pos ), isSpring );
	}

	/// <summary> 対象のオブジェクトを取得 </summary>
	/// <returns>The target object.</returns>
	/// <param name="index">Index.</param>
	private Transform GetTargetObject( int index )
	{
		// Example with maxMass 10: 0 gives the start, 11 the goal and 5 the list item at index 4.
		if( 0 == index )	// 左端
		{
			return startObject.transform;
		}
		else if( maxMass + 1 == index)	// 右端
		{
			return goalObject.transform;
		}
		else
		{
			return scroll.GetTargetObject( index - 1 );	// 0始まりにして取得
		}
	}

	#endregion

}
