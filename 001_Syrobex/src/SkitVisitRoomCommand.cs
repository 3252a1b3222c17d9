/*
 * Walks a resident out through the door of the room it is in and into another room as a visitor.
 * Each door opening, door closing and walk is a separate command, created on the spot and awaited
 * in turn. The resident's stay room is changed when the command is built, not when it runs.
 */
using System.Collections;
using UnityEngine;

// 宿舎SkitCommand-別の部屋を訪問するモーション（SkitBackRoomCommand の逆）
public class SkitVisitRoomCommand : ISkitCommand
{
	// リソース登録のActor
	private Resident actor = null;
	// 今いる部屋
	private ApartmentRoomView fromRoomView = null;
	// 訪問先の部屋
	private ApartmentRoomView roomView = null;

	public SkitVisitRoomCommand(Resident _actor, ApartmentRoomView _roomView)
	{
		SetData(_actor, _roomView);
	}

	// 住人と訪問先の部屋。いる部屋のデータは生成時に訪問先に変える（中断時は Resident.SkitClear が戻す）
	public void SetData(params object[] args)
	{
		if (args == null || 2 > args.Length)
		{
			return;
		}
		this.actor = args[0] as Resident;
		this.roomView = args[1] as ApartmentRoomView;
		if (null != this.actor && null != this.roomView)
		{
			// The old room has to be read before SetStayRoom changes stayRoomNo. In the other
			// order, fromRoomView would be the destination room.
			this.fromRoomView = ApartmentManager.GetRoom(this.actor.stayRoomNo);
			this.actor.SetStayRoom(this.roomView.RoomNumber);
		}
	}

	// 実行
	public IEnumerator Execute()
	{
		if (actor == null || null == this.roomView)
		{
			yield break;
		}
		actor.isRoomMove = true;

		// モーションをIdleにする
		actor.Idle();
		// Updates are stopped only after the switch to idle has finished, so no motion change is
		// cut off halfway.
		while (actor.isChangeMotion)
		{
			yield return null;
		}
		// 2Dオブジェクトのアップデイトを止める
		actor.isUpdate = false;
		actor.StopEmoticon();

		// 今いる部屋のドアから出る
		if (null != this.fromRoomView)
		{
			yield return new SkitDoorActionCommand(this.fromRoomView).Execute();
			// The actor is set on the door only so DoorInside can read its local position there.
			// It is then put back, so the walk starts from where it stood.
			Vector3 temp = actor.position;
			actor.SetPosition(this.fromRoomView.doorPosition);
			Vector3 door = DoorInside(this.fromRoomView);
			actor.SetPosition(temp);
			actor.Walk();
			yield return new SkitCharaMoveCommand(actor, door, 0.8f, GameTimeManager.elapsedSpeed, AppDefine.DIRECTION.MAX).Execute();
			actor.sdChara.DisplayCharactor(false);
			yield return new SkitDoorActionCommand(this.fromRoomView, false).Execute();
		}

		// 訪問者として入れて、訪問者の順番で場所を決める
		this.roomView.AddVisitor(this.actor);
		// The visitor's order number sets both its spot in the room (through InRoom) and its
		// drawing order (through DrawSetting).
		int no = this.roomView.GetVisitorNumber(this.actor.charaId);
		actor.InRoom(this.roomView.visitRoomCharaPosition, this.roomView.moveRange, this.roomView.transform, no);
		// InRoom has placed the actor at its visiting spot. That position is kept as the walk
		// target before the actor is moved to the door.
		Vector3 spot = actor.localPosition;

		// 訪問先のドアから入る
		yield return new SkitDoorActionCommand(this.roomView).Execute();
		actor.SetPosition(this.roomView.doorPosition);
		actor.SetLocalPosition(DoorInside(this.roomView));
		actor.Walk();
		actor.sdChara.DisplayCharactor(true);
		actor.sdChara.DrawSetting(no);
		yield return new SkitCharaMoveCommand(actor, spot, 1.0f, GameTimeManager.elapsedSpeed, AppDefine.DIRECTION.MAX).Execute();

		actor.isUpdate = true;
		yield return new SkitDoorActionCommand(this.roomView, false).Execute();

		actor.isRoomMove = false;
		actor.ResetState();
	}

	// ドアの奥（ドアの中心の少し上）の位置。actor をドアの位置に置いてから呼ぶ
	private Vector3 DoorInside(ApartmentRoomView room)
	{
		Vector3 target = actor.localPosition;
		Vector2 size = room.doorSize;
		// For a door of size (60, 100) with the actor at (0, 0), the result is (-30, -40).
		target.x = target.x - size.x / 2;
		target.y = target.y - size.y / 2 + 10;
		return target;
	}
}
