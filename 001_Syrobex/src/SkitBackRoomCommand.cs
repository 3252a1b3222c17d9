/*
 * Walks a resident out of the room they are visiting and back into their own room. Each
 * constructor, or SetData when built by the factory, picks the actor. It then removes them from
 * the visited room's visitors and starts Homecoming before Execute runs. Execute opens the visited
 * room's door, walks the actor into it, hides them and closes it. It then points roomView at the
 * actor's living room, opens that door, walks the actor in from behind it, closes it and resets
 * state. roomView therefore means the visited room before the switch and the home room after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 宿舎SkitCommand-自室に戻るモーション
public class SkitBackRoomCommand : ISkitCommand
{
	// 外部からコールする場合「name」でやるのが望ましいかな！
	public const string name = "BackRoom";
	// リソース登録のActor
	private Resident actor = null;
	// この住人の元の部屋
	private ApartmentRoomView roomView = null;

	// そのまま使う場合
	public SkitBackRoomCommand()
	{

	}

	// 訪問者以外から呼ぶ場合
	public SkitBackRoomCommand(Resident _actor)
	{
		this.actor = _actor;
		this.roomView = null;
		
		// A null actor leaves roomView null, so Execute does nothing.
		if(null != this.actor)
		{
			// 訪問先の部屋の退出処理
			this.roomView = ApartmentManager.GetRoom(this.actor.stayRoomNo);
			if (null != this.roomView)
			{
				this.roomView.RemoveVisitor(this.actor);
			}
			// 自室に戻るモーション
			this.actor.Homecoming();
		}
	}

	// 訪問者から訪問者を帰らせる場合
	public SkitBackRoomCommand(ApartmentRoomView _roomView)
	{
		this.actor = null;
		this.roomView = _roomView;
		// Only the first visitor is sent home; an empty list leaves actor null, so Execute does
		// nothing.
		if(0<this.roomView.visitorList.Count)
		{
			this.actor = roomView.visitorList[0];
			if(null != this.actor)
			{
				// 自室に戻るモーション
				this.actor.Homecoming();
			}
			// 訪問先の部屋の退出処理
			if (null != this.roomView)
			{
				this.roomView.RemoveVisitor(this.actor);
			}
		}
	}
	
	// ファクトリから生成された場合に呼ばれる
	public void SetData( params object[] args )
	{
		if(args == null)
		{
			return;
		}
		
		if(0>=args.Length)
		{
			return;
		}
		
		// SetData expects a Resident in args[0] and treats it like the single-actor constructor.
		this.actor = args[0] as Resident;
		// 訪問先の部屋の退出処理
		this.roomView = ApartmentManager.GetRoom(this.actor.stayRoomNo);
		if (null != this.roomView)
		{
			this.roomView.RemoveVisitor(this.actor);
		}
		// 自室に戻るモーション
		this.actor.Homecoming();
	}
	
	// 実行
	public IEnumerator Execute()
	{
		// Without both an actor and a room there is nothing to animate.
		if(actor == null || null == this.roomView)
		{
			yield break;
		}
		// isRoomMove stays set from here until the actor is placed at the home door.
		actor.isRoomMove = true;
		
		SkitDoorActionCommand doorCommand = null;
		SkitCharaMoveCommand charMoveCommand = null;
		
		// モーションをIdleにする
		actor.Idle();
		// Waits for the change to Idle to finish before updates are stopped.
		while(actor.isChangeMotion)
		{
			yield return null;
		}
		// 2Dオブジェクトのアップデイトを止める
		actor.isUpdate = false;
		// アイコンストップ
		actor.StopEmoticon ();
		
		// 現在の部屋のドアを開ける処理
		doorCommand = new SkitDoorActionCommand(this.roomView);
		yield return doorCommand.Execute();
		
		// フィールドx200の座標で渡しているので、position上の位置を取得したい
		Vector3 temp = actor.position;
		// 元の位置に戻っておいて
		actor.SetPosition(this.roomView.doorPosition);
		// 自然なドア奥進入モーション
		Vector3 target = actor.localPosition;
		// The door's local position is read by placing the actor there briefly and then restoring
		// them, so target is in the actor's local space.
		actor.SetPosition(temp);
		
		// 初期位置調整
		Vector2 size = this.roomView.doorSize;
		
		// Offsets by half the door size, plus 10 on y. A 100 by 60 door moves the target 50 left
		// and 20 down.
		target.x = target.x - size.x/2;
		target.y = target.y - size.y/2+10;
		actor.Walk();
		
		charMoveCommand = new SkitCharaMoveCommand(actor, target, 0.8f, GameTimeManager.elapsedSpeed, AppDefine.DIRECTION.MAX);
		yield return charMoveCommand.Execute();
		
		// 2Dオブジェクト消去
		actor.sdChara.DisplayCharactor(false);
		
		// 現在の部屋ののドアを閉める処理
		doorCommand = new SkitDoorActionCommand(this.roomView, false);
		yield return doorCommand.Execute();

		// 訪問先の部屋から退出
		this.roomView.RemoveHomecoming(this.actor);
		// 実際に帰ると自室にいるレジデントになるので、部屋情報を自室に戻す
		this.roomView = ApartmentManager.GetRoom(this.actor.livingRoomNo);
		
		// 自室の位置にActor設定
		actor.SetPosition(this.roomView.doorPosition);
		
		// Cleared before the home entry animation, once the actor stands at the home door.
		actor.isRoomMove = false;
		
		// 現在の部屋に進入モーション
		// 現在の部屋のドアを開ける処理
		doorCommand = new SkitDoorActionCommand(this.roomView);
		yield return doorCommand.Execute();
		
		// 自然なドア奥進入モーション
		target = actor.localPosition;
		target.x = target.x - size.x/2;
		target.y = target.y - size.y/2+10;
		// The actor starts at the same offset behind the home door, then walks to the room's
		// default character height at that x.
		actor.SetLocalPosition(target);
		
		// ウォークモーションする
		actor.Walk();

		Vector3 depos = new Vector3(target.x, this.roomView.defaultCharaPosition.y);

		// 2Dオブジェクト表示
		actor.sdChara.DisplayCharactor(true);
		//自室でこの部屋に入ってきた人にはsortLayerの解除
		actor.sdChara.DrawSetting(10, string.Empty, -1, true);

		charMoveCommand = new SkitCharaMoveCommand(actor, depos, 1.0f, GameTimeManager.elapsedSpeed, AppDefine.DIRECTION.MAX);
		yield return charMoveCommand.Execute();

		actor.isUpdate = true;
		
		// 現在の部屋のドアを閉める処理
		doorCommand = new SkitDoorActionCommand(this.roomView, false);
		yield return doorCommand.Execute();
		
		// Leaves the actor reset and walking in their own room.
		actor.ResetState();
		actor.Walk();
	}
}
