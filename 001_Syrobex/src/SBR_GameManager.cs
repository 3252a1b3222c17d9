/// <summary>
/// SBR_Main から見た、動いているリズムゲーム（OtoGame）の舞台と拍時計
/// </summary>
public class SBR_GameManager
{
	/// <summary>
	/// Both properties read through to this game on every access, so they follow its current stage
	/// and clock.
	/// </summary>
	private OtoGame _game;

	public SBR_GameManager(OtoGame game)
	{
		_game = game;
	}

	public OtoStage Stage
	{
		get { return _game.Stage; }
	}

	public OtoBeatClock beatClock
	{
		get { return _game.beatClock; }
	}
}
