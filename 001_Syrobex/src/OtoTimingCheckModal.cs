/// <summary>
/// タイミング調整（チューニング）へ進むかを聞くダイアログ。開始ボタンで調整のゲームを始め、
/// 終わったら nextSceneName の backPanelName に戻る。
/// </summary>
public class OtoTimingCheckModal : ModalController
{
	public PlayCalibration playCalibration;

	private string _nextSceneName;
	private string _startPanelName;
	private string _backPanelName;

	/// <summary>
	/// calibration が null ならこのダイアログの playCalibration を使う
	/// </summary>
	public void InitModal(PlayCalibration calibration, string nextSceneName, string startPanelName, string backPanelName)
	{
		if (calibration != null)
		{
			playCalibration = calibration;
		}
		_nextSceneName = nextSceneName;
		_startPanelName = startPanelName;
		_backPanelName = backPanelName;
	}

	/// <summary>
	/// 開始ボタン
	/// </summary>
	public void OnPushStart()
	{
		playCalibration.ExecCalibration(_nextSceneName, _startPanelName, _backPanelName, OtoStageConf.STAGE_TYPE.NONE);
	}
}
