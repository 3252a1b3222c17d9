/*
 * Only holds references: the lane parent, the per-lane roots and the background.
 */
using UnityEngine;

/// <summary>
/// ステージの置き場所：タイムライン（レーン）の親と各レーンの根元、背景。
/// </summary>
public class OtoStageSet : OtoBehavior
{
	public Transform TimelineRoot;
	/// <summary>レーンごとの根元（判定位置）。レーン番号の順</summary>
	public Transform[] TimelineSub = new Transform[0];
	public OtoStageBackGround BackGround;
}
