/*
 * Base for objects that can hold the board piece: Awake runs Initialize to set the pool flags,
 * AttachPiece keeps the piece and parents it through Attach, and DetachPiece releases it only when
 * one is held.
 */
using UnityEngine;

public class SugorokuMassObject : PrefabBehaviour
{

	#region Variable

	protected SugorokuPieceView pieceView = null;

	// 初期
	protected virtual void Awake()
	{
		Initialize();
	}

	// 初期化
	public override void Initialize()
	{
		isDestory = false;
		isAutoInActive = true;
	}

	#endregion

	#region Update処理

	public virtual void AttachPiece( SugorokuPieceView piece )
	{
		pieceView = piece;

		pieceView.Attach( transform );
	}

	public virtual void DetachPiece()
	{
		if( null != pieceView )
		{
			pieceView.Detach();
			pieceView = null;
		}
	}

	#endregion

}
