/*
 * Opens or closes a room's door image by turning it about Y between 0 and 90 degrees while fading
 * it, over about one second at game speed 1. The constructor binds doorAction to Open or Close,
 * and Execute yields that coroutine so callers can wait for it to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 宿舎SkitCommand-部屋のドアの開け閉め。
public class SkitDoorActionCommand : ISkitCommand
{
	// 外部からコールする場合「name」でやるのが望ましいかな！
	public const string name = "OpenDoor";
	
	// 部屋の情報
	private ApartmentRoomView roomView = null;
	// 開くか閉じるかを判定
	private DoorAction doorAction = null;

	// コンストラクタ
	public SkitDoorActionCommand( ApartmentRoomView view, bool open = true)
	{
		this.roomView = view;
		if(open)
		{
			// The choice is fixed here and SetData cannot change it.
			this.doorAction = Open;
		}
		else
		{
			this.doorAction = Close;
		}
	}
	
	// 通常皆無を想定。クラス名でコールはしない！
	public void SetData( params object[] args )
	{
		if (args == null)
		{
			return;
		}
		if (0 >= args.Length)
		{
			return;
		}
		// Only the room is replaced; a non-room argument leaves roomView null.
		this.roomView = args[0] as ApartmentRoomView;
	}
	
	// 実行
	public IEnumerator Execute()
	{
		yield return this.doorAction();
		yield break;
	}
	
	// 開く
	private IEnumerator Open()
	{
		float t = 0;
		
		Image door = this.roomView.doorImage;
		if (null != door)
		{
			Transform target = door.rectTransform;
			Vector3 angle = new Vector3(0,90,0);
			Color col = new Color(1, 1, 1, 0);
			t = 0;
			// t grows by frame time times game speed, so at speed 2 the swing takes about half a
			// second. The final values are set after the loop because t can end between steps.
			while (1 > t)
			{
				Vector3 euler = Vector3.Lerp(Vector3.zero, angle, t);
				target.SetEulerAnglesX(euler.x);
				target.SetEulerAnglesY(euler.y);
				target.SetEulerAnglesZ(euler.z);
				// Open fades white to transparent white while turning; Close runs the same in
				// reverse.
				door.SetColor(Color.Lerp(Color.white, col, t));
				t += (float)(Time.deltaTime*GameTimeManager.elapsedSpeed);
				yield return null;
			}
			door.SetColor(col);
			target.eulerAngles = angle;
		}
	}
	
	// 閉じる
	private IEnumerator Close()
	{
		float t = 0;
		
		Image door = this.roomView.doorImage;
		if (null != door)
		{
			Transform target = door.transform;
			Vector3 angle = new Vector3(0,90,0);
			Color col = new Color(1, 1, 1, 0);
			t = 0;
			// Close also stops if the transform is gone.
			while (1 > t && null != target)
			{
				Vector3 euler = Vector3.Lerp(angle, Vector3.zero, t);
				target.SetEulerAnglesX(euler.x);
				target.SetEulerAnglesY(euler.y);
				target.SetEulerAnglesZ(euler.z);
				door.SetColor(Color.Lerp(col, Color.white, t));
				t += (float)(Time.deltaTime*GameTimeManager.elapsedSpeed);
				yield return null;
			}
			door.SetColor(Color.white);
			target.eulerAngles = Vector3.zero;
		}		
	}
	
	// 開閉デリゲートを作る
	private delegate IEnumerator DoorAction();
}
