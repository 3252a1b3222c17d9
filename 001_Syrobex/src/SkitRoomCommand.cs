/*
 * Animates a resident entering a room through its door. It turns them left, opens the door and
 * snaps them to it. It then scales them from 0.8 to 1 while sliding 20 down, over about one second
 * at game speed 1. The actor's state is saved first and restored at the end, and updates are
 * paused in between.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 宿舎SkitCommand-相手の部屋に入るモーション
public class SkitRoomCommand : ISkitCommand
{
	// 情報を取得するための部屋
	private ApartmentRoomView roomView = null;
	// Actor
	private Resident actor = null;
	
	// コンストラクタ
	public SkitRoomCommand(ApartmentRoomView _roomView, Resident _actor)
	{
		this.roomView = _roomView;
		this.actor = _actor;
	}
	
	// SetDataは呼ばれない
	public void SetData( params object[] args )
	{

	}
	
	// 実行
	public IEnumerator Execute()
	{
		string preState = this.actor.State;

		// Actorを非アクティブに
		this.actor.isUpdate = false;
		// アイコンストップ
		this.actor.StopEmoticon ();

		// 移動先を向く
		actor.TurnLeft();
		
		// 平面でのドアを開く
		SkitDoorActionCommand doorCommand = new SkitDoorActionCommand(this.roomView);
		yield return doorCommand.Execute();
		
		// Actorの位置を扉にする
		actor.SetPosition(this.roomView.doorPosition);
		
		// 行動中にしとくか
		actor.Walk();
		// スケーリング演出
		Vector3 local = actor.localPosition;
		// The start point is 30 left and 50 below the door, in local space.
		local.x -= 30;
		local.y -= 50;
		actor.SetLocalPosition(local);
		
		// ドアにつっこめー
		Vector3 scale = Vector3.one * 0.8f;
		float t = 0;
		while(1>t)
		{
			actor.sdChara.transform.localScale = Vector3.Lerp(scale, Vector3.one * 1f, t);
			// The slide ends 20 lower, so the final point is 30 left and 70 below the door.
			actor.sdChara.transform.localPosition = Vector3.Lerp(local, new Vector3(local.x, local.y-20,local.z), t);
			t += Time.deltaTime*GameTimeManager.elapsedSpeed;
			yield return null;
		}
		
		// Actorを元に戻します
		actor.ChangeState(preState);
		// actorを元に戻す
		actor.isUpdate = true;
	}
}
