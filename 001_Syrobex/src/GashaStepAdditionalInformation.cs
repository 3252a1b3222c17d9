using UnityEngine;

/// <summary>
/// ステップガシャで使用する追加情報の背景を管理するクラス
/// </summary>
abstract public class GashaStepAdditionalInformation : PrefabBehaviour
{
	abstract public void InitializeAddInfo(int stepIndex, GashaData data, MstGashaStepUpStepAppeal appeal);

	/// <summary>
	/// append可能な Initialize.引数の使用は各継承クラスに任せる
	/// </summary>
	/// <param name="stepIndex"></param>
	/// <param name="data"></param>
	/// <param name="appeal"></param>
	/// <param name="args"></param>
	virtual public void InitializeAddInfo(int stepIndex, GashaData data, MstGashaStepUpStepAppeal appeal, params object[] args)
	{
		if(args.Length <= 0) this.InitializeAddInfo(stepIndex, data, appeal);
	}
}
