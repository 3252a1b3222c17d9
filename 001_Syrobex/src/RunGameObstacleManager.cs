/*
 * Turns note events into run-game obstacles. GetObjectType picks a kind for each note and drops
 * notes that start before or at the end of the last long note, as well as repeat double notes at
 * one start time. CreateObject clones the matching prefab under the pool root and leaves it
 * inactive. InitObject parents the clone to its lane, or to the shared double-tap root, gives it
 * an on-screen duration and tints it per lane. The two filter fields keep their values between
 * calls, so notes are expected in start-time order; an earlier note that arrives after a later
 * long note is dropped.
 */
using UnityEngine;

/// <summary>
/// 走るゲーム障害物管理クラス
/// </summary>
public class RunGameObstacleManager : ObstacleManagerBase {
	/// <summary>
	/// Passed around as int objType; NONE means the note gets no obstacle.
	/// </summary>
	private enum OBJ_TYPE {
		NONE,
		LOW_LINE_TAP_NOTE,
		HIGH_LINE_TAP_NOTE,
		LOW_LINE_LONG_NOTE,
		HIGH_LINE_LONG_NOTE,
		DOUBLE_TAP_NOTE,
	}

	[Header("ノーツ関連の設定項目")]
	[SerializeField]
	Transform[]	trnLineRoot;
	[SerializeField]
	Transform	doubleTapLineRoot;
	[SerializeField]
	RunGameNormalObstacle lowLineNormalNote;
	[SerializeField]
	RunGameNormalObstacle highLineNormalNote;
	[SerializeField]
	RunGameLongObstacle lowLineLongNote;
	[SerializeField]
	RunGameLongObstacle highLineLonglNote;
	[SerializeField]
	RunGameNormalObstacle doubleTapNote;

	[Header("ラインごとに色を変更する場合は設定")]
	[SerializeField]
	Color[] colLowLineNotes;
	[SerializeField]
	Color[] colHighLineNotes;
	[SerializeField]
	float lineTimeRate = 1f;
	[Header("ラインごとの流れる時間")]
	[SerializeField]
	float[] lineDispNoteTimes = { 4f, 4f, 4f, 4f, 4f, 4f };
	float	doubleTapTime = 3f;

	[SerializeField]
	Vector3 noteStartPos = new Vector3(-800f,  0f,0f);
	[SerializeField]
	Vector3 noteEndPos 	 = new Vector3( 800f,  0f,0f);

	int lastCheckedDoubleNoteTime = -1;
	int lastLongNoteEndTime = -1;

	protected override int GetObjectType(OtoNoteEvent note)
	{
		//ロングノートの始点＋終点から一定時間が経っていない場合は無視する
		if (lastLongNoteEndTime >= note.Spans.From) {
			// Example: a long note spanning 1000–2000 sets the field to 2000, so notes starting at
			// 1500 or 2000 return NONE and one at 2001 goes on.
			return (int)OBJ_TYPE.NONE;
		}

		if (note.isSustained) {
			if (lastLongNoteEndTime < note.Spans.To) {
				lastLongNoteEndTime = note.Spans.To;
			}

			// lineNumber 2 or less is treated as the high line and anything larger as the low
			// line; taps below use the same split.
			if (note.lineNumber <= 2) {
				return (int)OBJ_TYPE.HIGH_LINE_LONG_NOTE;
			} else {
				return (int)OBJ_TYPE.LOW_LINE_LONG_NOTE;
			}
		}
		// Only the first double note at a given time creates a double-tap obstacle.
		if (note.isDouble) {
			// Example: two double notes at 5000. The first raises the field to 5000 and returns
			// DOUBLE_TAP_NOTE; the second fails 5000 < 5000 and returns NONE.
			if (lastCheckedDoubleNoteTime < note.Spans.From) {
				lastCheckedDoubleNoteTime = note.Spans.From;
				return (int)OBJ_TYPE.DOUBLE_TAP_NOTE;
			}
			return (int)OBJ_TYPE.NONE;
		}
		if (note.lineNumber <= 2) {
			return (int)OBJ_TYPE.HIGH_LINE_TAP_NOTE;
		} else {
			return (int)OBJ_TYPE.LOW_LINE_TAP_NOTE;
		}
	}

	protected override ObstacleObjectBase CreateObject(int objectType)
	{
		OBJ_TYPE type = (OBJ_TYPE)objectType;
		ObstacleObjectBase origin = null;
		switch (type) {
		case OBJ_TYPE.HIGH_LINE_TAP_NOTE:
			origin = highLineNormalNote;	
			break;
		case OBJ_TYPE.LOW_LINE_TAP_NOTE:
			origin = lowLineNormalNote;	
			break;
		case OBJ_TYPE.HIGH_LINE_LONG_NOTE:
			origin = highLineLonglNote;
			break;
		case OBJ_TYPE.LOW_LINE_LONG_NOTE:
			origin = lowLineLongNote;
			break;
		case OBJ_TYPE.DOUBLE_TAP_NOTE:
			origin = doubleTapNote;
			break;
		}
		if (origin != null) {
			// The clone is placed under the pool root with its world position kept, then
			// deactivated so it stays hidden until InitObject uses it.
			var obj = Object.Instantiate<ObstacleObjectBase>(origin, trnPoolRoot, true);
			obj.gameObject.SetActive(false);
			return obj;
		}
		// NONE and any unmatched type give no object.
		return null;
	}

	protected override void InitObject(ObstacleObjectBase obj, int linenum, OtoNoteEvent note, int objType) {
		if ((OBJ_TYPE)objType == OBJ_TYPE.DOUBLE_TAP_NOTE) {
			obj.transform.SetParent(doubleTapLineRoot, true);
			//ダブルタップ表示時間はどのレーンも同じ
			int onlineDuration = GetOnlineDuration (doubleTapTime * lineTimeRate);
			
			obj.InitObject (noteStartPos, noteEndPos, onlineDuration, note, objType);
		} else {
			//ダブルタップ以外の処理
			obj.transform.SetParent (trnLineRoot[linenum], true);
			//レーンごとの表示時間を取得する
			int onlineDuration = GetOnlineDuration (lineDispNoteTimes [linenum] * lineTimeRate);
			
			obj.InitObject (noteStartPos, noteEndPos, onlineDuration, note, objType);
			
			//レーンごとに色を変更する場合は設定ここから
			Color[] colLineNotes = ((OBJ_TYPE)objType == OBJ_TYPE.HIGH_LINE_TAP_NOTE || (OBJ_TYPE)objType == OBJ_TYPE.HIGH_LINE_LONG_NOTE) ? colHighLineNotes : colLowLineNotes;
			// The colour is set only when the array has an entry for this lane; otherwise the
			// prefab's colour stays.
			if (linenum < colLineNotes.Length) {
				obj.SetColor (colLineNotes [linenum]);
			}
		}
	}
}
