/*
 * Walks a resident's SD view back and forth inside its room, one step per Update call.
 * ResidentMotion holds the view, which SetChara can swap; ResidentMoveMotoin takes a horizontal
 * range from the room, picks a random start facing, and each frame steps along that facing,
 * turning at the range ends.
 */
using UnityEngine;

public abstract class ResidentMotion
{
	protected SDCharaView chara = null;

	public ResidentMotion(SDCharaView view)
	{
		this.chara = view;
	}

	public void SetChara(SDCharaView view)
	{
		this.chara = view;
	}
	/**
	 * 毎フレーム処理
	 */
	public abstract void Update ();
}

public class ResidentMoveMotoin : ResidentMotion
{
	Transform targetTransform = null;
	Syrobex.Range moveRange = new Syrobex.Range (0, 0);
	float speed = 1.0f;

	public ResidentMoveMotoin (SDCharaView view, int room_no, float _speed = 1.0f): base(view)
	{
		this.targetTransform = null;
		ApartmentRoomView room = ApartmentManager.GetRoom (room_no);
		if( null != room )
		{
			this.moveRange = room.moveRange;
			float width = view.width;
			// Narrows the range by the view width at each end, e.g. 0 to 10 with width 1 leaves 1
			// to 9; without a room it stays 0 to 0.
			this.moveRange.left = this.moveRange.left + width;
			this.moveRange.right = this.moveRange.right - width;

			this.targetTransform = room.transform;
		}

		// The int form of Random.Range excludes 2, so the start facing is 50/50.
		if (0 == Random.Range (0, 2))
		{
			view.TurnLeft (true);
		}
		else
		{
			view.TurnRight (true);
		}

		this.speed = _speed;

	}
	
	public override void Update ()
	{
		Vector3 position = chara.cacheTransform.localPosition;

		if( null != this.targetTransform )
		{
			// With a room, the position is worked in the room's local space and converted back
			// below, so speed is in room units per second.
			position = this.targetTransform.InverseTransformPoint ( chara.cacheTransform.position );
		}

		if (chara.IsLeft)
		{
			position.x -= this.speed * Time.deltaTime;
			if (moveRange.IsLeft (position.x))
			{
				// Turning only flips the facing; the step past the bound is still written, and
				// later frames walk back.
				chara.TurnRight (true);
			}
		}
		else
		{
			position.x += this.speed * Time.deltaTime;
			if (moveRange.IsRight (position.x))
			{
				chara.TurnLeft (true);
			}
		}

		if( null != this.targetTransform )
		{
			chara.cacheTransform.position = this.targetTransform.TransformPoint ( position );
		}
		else
		{
			chara.cacheTransform.SetLocalPositionX (position.x);
		}
	}
}
