/*
 * Marker whose head and tail distances are always zero; it is cleared once time passes the end of
 * its visible span.
 */
using UnityEngine;

/**
 * マーカの頭出しのタイミングずれを調整するためのマーカー
 * 判定反応は行いません
 */
public class OtoTimingMarker : OtoNonPerformingMarker{

	/** 縮小アニメーション名 */
	public string AnimationNameShrink;

	/** 縮小アニメ番号 */
	[System.NonSerialized]
	public int AnimShrink;

	
	public override void Initialize (int linenumber,
		OtoTimeline timeline, OtoTimeSpan visibleSpan, OtoTempo tempo)
	{
		base.Initialize (linenumber, timeline, visibleSpan, tempo);
		
		// The cached timeline vertex search starts at index 1.
		_lastTimelineVertIndex = 1;
	}

	protected override void Awake() {
		base.Awake();

		
	}

	public override float HeadDistance(int time){
		return 0;
	}
	
	public override float TailDistance(int time){
		return 0;
	}


	public override void UpdateAppearance (int time)
	{
		base.UpdateAppearance ( time );

		// ライン消し
		if (time > VisibleSpan.To) {
			DispApearMarker ();
		}
	}
}
