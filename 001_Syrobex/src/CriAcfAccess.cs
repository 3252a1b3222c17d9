/*
 * Loads a CRI ACF resource, either by request or from a local file, and after a successful load
 * re-initialises AppMgrs.criAtom with the temporary ACF path.
 */
using UnityEngine;
using System.Collections;

public class CriAcfAccess : ResourceAccess
{
	protected CriAcfAccess(){}

	public CriAcfAccess (string fileName , System.Action<ResourceAccess , byte[]> accessSuccess , System.Action<Access> giveupCallback) {

		SetPath(DEFINE_FILE.RESOURCE_TYPE.CRI_ACF, fileName, false);
		this.resourceAccessSuccess = accessSuccess;
		this.giveupCallback = giveupCallback;
	}


	//ネットからの読み取り時
	public override IEnumerator Requesting()
	{
		yield return base.Requesting();

		// Bind runs only on success, so a failed request leaves the ACF already bound in place.
		if(status == Status.Success)
		{
			//忘れずにCriAtomに渡す
			Bind();
		}
	}

	public override void ReadFileBackground()
	{
		//忘れずにCriAtomに渡す
		Bind();
		base.ReadFileBackground();
	}


	private void Bind(System.Action<bool> cb = null)
	{
		//criAtomに設定されてしまうと再設定できないので
		//削除してから設定する
		if(!isInLocal)
		{
			AppMgrs.criAtom.RemoveAcfFile();
		}
		AppMgrs.criAtom.Initialize(DEFINE_FILE.GetTempPathCriAcf());
		if (cb != null)
		{
			cb(true);

		}
	}
}
