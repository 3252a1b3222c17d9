/*
 * Timeline model built around a morphing curve: it converts drawn distance to audio samples, maps
 * an advance value to 2D coordinates, and steps a morph phase on each update. CreateInitial must
 * run first to set the beat parameters, the colours and the child object under the anchor.
 * CreateTimeLine then attaches the curve and fixes the start and end points. Length, InvLength,
 * VertexCount and CoordAt read _curve, so they need CreateTimeLine to have run. UpdateTimeline
 * records when fever begins, then advances and clamps the phase toward the target set by
 * TriggerMorphing and resamples the curve.
 */
using UnityEngine;

public class OtoTimeline
{
	/* レンダリング用のライン */
	protected LorviRa.OtoMorphingCurve _curve;
	
	/* パラメータ系 */
	protected float _lineWidth;
	protected int _numVertex;
	protected float _onlineDurationInBeats;
	protected float _invMarkerSpeed;
	
	/* タイムライン全体の色とかその他プロパティが変わるタイミングで1度だけ更新したい */
	protected float _morphPhase;	/**< 色の遷移: 0～3 0～1: Perfect色abの間 1～2: Perfect-Miss間 2～3 MISS間 */
	protected float _morphFrom;		
	protected float _morphTo;
	protected float _morphStep;		/**< 更新フレームごとの遷移量 */
	protected Color _key0Color;		/**< Perfectの色 */
	protected Color _key1Color;		/**< Miss開始の色 */
	protected Color _key2Color;		/**< Miss終了の色 */
	protected bool _wasInFever;
	protected int _isInFeverFrom;	/**< フィーバー期間中のバーの不透明度遷移用 */

	private Vector2 coord;

	/** インスペクタ上で見られる情報を保持する．. */
	public GameObject _gameObject { get; protected set; }
	/** 座標系として利用される．速度計算では相対値として見る */
	public Transform _transform { get; protected set; }
	/** タイムラインの描画開始位置（始点） */
	public Vector2 startPos { get; protected set; }
	/** タイムラインの描画終了位置（終点） */
	public Vector2 endPos { get; protected set; }
	
	
	/** このタイムラインの作成に必要な初期化を行います．
	 *
	 * @param anchor タイムラインを乗せるフレームオブジェクト
	 * @param timelineConf タイムラインの基本パラメータ
	 * @param width タイムラインを描画する際の線の太さ
	 */
	public void CreateInitial(Transform anchor, GarnotiaTimelineConf timelineConf, float width)
	{
		var main = SBR_Main.Instance;
		

		float durationInBeats = timelineConf.BeatsPerShape;
		float speed = timelineConf.MarkerSpeed;
		// The cast truncates the ratio, so 4 beats per shape at speed 1.5 gives 2.666 and stores
		// 2.
		_onlineDurationInBeats = (int)(durationInBeats / speed);
		_invMarkerSpeed = 1.0f / speed;
		_lineWidth = width;
		
		_gameObject = new GameObject("TimeLine");
		_transform = _gameObject.transform;
		_transform.parent = anchor;
		_transform.localScale = Vector3.one;
		_transform.localPosition = Vector3.zero;
		_wasInFever = false;
		// int.MinValue marks that no fever start has been recorded yet.
		_isInFeverFrom = int.MinValue;
		_key0Color = main.TimelineColorKey0;
		_key1Color = main.TimelineColorKey1;
		_key2Color = main.TimelineColorKey2;
	}
	
	/** 破棄します．
	 */
	public void Destroy()
	{
		DestroyLine();
		
		// オブジェクト破棄
		if (_gameObject != null) {
			GameObject.Destroy(_gameObject);
			_gameObject = null;
		}
	}
	
	/**
	 * 描画上のレンダラを破棄します．
	 * タイムラインのレイアウトに問題が発生した場合に呼び出してください．
	 */
	public void DestroyLine()
	{
	}
	
	/** タイムラインの物理的な長さを返します．
	 *
	 * @return タイムラインの長さ
	 */
	public float Length
	{
		get { return _curve.Length; }
	}
	
	
	/**
	 * 物理的な時間を，2次元平面に描画させる時の長さの比率（逆数）で返します．
	 */
	public float InvLength
	{
		get	{ return _curve.Sampled.InvLength; }
	}
	
	/**
	 * オンライン区間の長さ，拍単位で返す．
	 */
	public float OnlineDurationInBeats
	{
		get	{ return _onlineDurationInBeats;	}
	}
	
	/** データを再度読み込むような処理
	 */
	public void RestartData(){
		
	}
	
	public float InvMarkerSpeed
	{
		get { return _invMarkerSpeed; }
	}
	

	/** 描画上の距離をサンプル数に変換するのに使う．
	 *
	 * タイムライン上を進んだ距離からサンプル数を求めるメソッド．
	 * 距離をビートに変えて，ビートをサンプルに変える．
	 * @param pixels px
	 */
	public int Pixels2Samples(float pixels,OtoTempo tempo)
	{
		// Beats over the whole line times the inverse length gives beats per unit of drawn
		// distance; 8 beats over length 400 is 0.02, so 100 units is 2 beats.
		float advBeat = OnlineDurationInBeats * InvLength;	// px / beat
		float beats = pixels * advBeat;						// beats
		float t = tempo.Beats2Samples(beats);				// samples
		
		return (int)t;
	}
	
	/** タイムライン上の描画した点の座標を (0,0)-(1,1) で返します．
	 *
	 * タイムライン 20%の地点はCoordinate(0.2f);
	 *
	 * ステージの左下が (0,0), 右上が (1,1) です．
	 * 拡大縮小と表示位置は考慮していません．
	 */
	public Vector2 CoordAt(float advance)
	{
		// A negative advance stands for a point on another timeline: its magnitude, clamped to
		// 0..1, is interpolated and the point is negated, so -0.3 samples 0.3 and returns the
		// negated coordinate.
		if (advance < 0)
		{
			advance = Mathf.Clamp01(-advance);
			coord = _curve.Interpolate(advance);
			return -coord;
		}
		return _curve.Interpolate(advance);
	}
	public Vector2 CoordAt(float advance, int initialVertIndex, out int lastVertIndex)
	{
		// マイナス値は別のタイムラインから持ってきた位置なのでキャッシュ関係ない
		if (advance < 0) {
			advance = Mathf.Clamp01 (-advance);
			coord = _curve.Interpolate (advance);
			// キャッシュとは別の座標になり，キャッシュで使っていない頂点に
			// 参照してしまうのであり得ない値を入れて計算しなおす
			lastVertIndex = VertexCount - 1;
			return -coord;
		}
		
		// そうでない場合はthis.itv使う
		LorviRa.SegmentedLine line = _curve.Sampled;

		// A cached line resumes the search from initialVertIndex and reports the vertex where it
		// stopped; an uncached line sets lastVertIndex to the final vertex index.
		if (line.IsCached) {
			var res = line.Interpolate (advance, initialVertIndex, out lastVertIndex);
			return res;
		}
		lastVertIndex = VertexCount - 1;
		return line.Interpolate (advance);
	}
	
	/** 線の分割数 */
	public int VertexCount
	{
		get { return _curve.Sampled.VertexCount; }
	}
	
	/** 作成したカーブを設定する
	 *
	 *
	 */
	public void CreateTimeLine(LorviRa.OtoMorphingCurve curve, int numVertex)
	{
		_numVertex = numVertex;
		// カーブを割り当てる
		_curve = curve;
		
		// タイムラインを作成する
		CreateTimeLineAppearance();
		
		// 外観を更新する
		UpdateTimelineAppearance();
		
		// Advance 1 is taken as the start point and advance 0 as the end point.
		startPos = CoordAt(1);
		endPos = CoordAt(0);
	}
	
	/** タイムラインの色など外観が変わるタイミングで1度だけ呼ぶ
	 *
	 */
	public void UpdateTimelineAppearance()
	{
	}
	
	private void CreateTimeLineAppearance()
	{
		DestroyLine();
	}

	public void UpdateTimeline(int time, bool isInFever)
	{
		// 更新する
		SBR_Main main = SBR_Main.Instance;
		
		// Only the change from false to true records the time, so the fever start stays fixed
		// while fever lasts.
		if (!_wasInFever && isInFever) {
			// フィーバー開始したその瞬間の時間を記録しておく
			// (フィーバー開始時にカンマ落ち等でマズイ時間に見えていた問題)
			_isInFeverFrom = time;
		}
		_wasInFever = isInFever;

		// The colours are read from SBR_Main again on each update, so changes there show on the
		// next call.
		_key0Color = main.TimelineColorKey0;
		_key1Color = main.TimelineColorKey1;
		_key2Color = main.TimelineColorKey2;;
		UpdateMorphingPhase(time, isInFever);
	}
	
	public void Rotate(int time, OtoTensionGauge excitement){
	}


	
	/** タイムラインを少し動かす（モーフィング）
	 *
	 *
	 */
	public void TriggerMorphing(float morphFrom = 0.0f, float morphTo = 2.0f, float durationInBeats = 1.0f)
	{
		
		OtoGameRunner runner = OtoGameRunner.Instance;
		OtoTempo tempo = runner.BeatClock.Tempo;
		
		// 500000usec/beat
		// → 60/120 sec/beat
		// それを見やすいbpmに直す
		float bpm = (float)(60 / (tempo.MicrosecPerBeat  / 1000000.0));
		
		_morphFrom = morphFrom;
		_morphTo = morphTo;
		_morphPhase = _morphFrom;
		
		float morphSpeed = _morphTo - _morphFrom;
		
		
		// bpm is 60 divided by the seconds per beat, so 500000 microseconds gives 120. The step is
		// the phase span over bpm times beats, so 0 to 2 over 1 beat at 120 bpm moves 2/120 per
		// update.
		_morphStep = morphSpeed / (bpm * durationInBeats);
	}
	
	/** モーフィング中？
	 */
	public bool IsMorphing
	{
		get { return !(_morphPhase == _morphTo); }
	}
	
	
	/** モーフィング状態を更新し，ライン形状を再設定する
	 */
	protected void UpdateMorphingPhase(int time, bool isInFever)
	{
		// The clamp range below puts the smaller end first, so morphs in either direction, such as
		// 2 down to 0, stop at _morphTo.
		var curve = _curve;
		
		// modifier range
		var range = (_morphFrom < _morphTo)
			? new ZalroNix.RangeF(_morphFrom, _morphTo)
			: new ZalroNix.RangeF(_morphTo, _morphFrom);
		
		// 実際に更新する
		_morphPhase += _morphStep;
		
		// 一定の値に戻ってしまうと問題かもしれない
		_morphPhase = range.Clamp(_morphPhase);

		float p = _morphPhase;
		curve.Sample (p);
		// ライン形状を更新
		UpdateTimelineAppearance ();
	}
	
	public void Debug ()
	{
	}
}
