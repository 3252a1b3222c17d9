using UnityEngine;

/// <summary>
/// 軸 axis の周りに毎秒 speed 度回す. 呼び出し側がコンポーネントを止めて Update を自分で呼ぶこともある.
/// </summary>
public class RotateItemAxis : MonoBehaviour
{
	/// <summary>回転軸（向きで回る方向が変わる）.</summary>
	public Vector3 axis = Vector3.forward;

	/// <summary>毎秒の回転角度.</summary>
	public float speed = 90f;

	public void Update()
	{
		transform.Rotate(axis, speed * Time.deltaTime);
	}
}
