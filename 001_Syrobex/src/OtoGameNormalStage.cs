/*
 * Stage for ordinary songs. Enemy comes from the base default constructor, and game state updates
 * fall through to the empty base method.
 */
using UnityEngine;
using System.Collections.Generic;

///
/// ノーマルな曲を扱うときに使用するステージ
/// ゲージなど演出に使用する
/// 
public class OtoGameNormalStage : OtoGameBaseStage {

	public OtoGameNormalStage(OtoGame game, List<OtoChar> player){
		_game = game;
		Player = player;
		State = STATE.PLAYING;
	}

	public override void UpdateGameState (int line, bool isInFever, OtoJudge.QUALITY quality, OtoMarker2 LastMarker, int time)
	{
		base.UpdateGameState (line, isInFever, quality, LastMarker, time);
	}

}
