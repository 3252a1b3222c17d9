/// <summary>
/// 切り替えアニメーターのステート名.
/// </summary>
public enum eAnimationState
{
	Idle,
}
