/*
 * Fetches a CRI ACB sound bank and registers it with the CRI Atom manager under the given bind
 * type, then calls AppCriAtomSourse.RePlays. Binding happens after a non-download-only success,
 * during a local read in background mode, and in ReadFileBackground.
 */
using System;

public class CriAcbAccess : ResourceAccess
{
	private AppCriAtom.BIND_TYPE bindType;

	protected CriAcbAccess()
	{
	}

	public CriAcbAccess(string fileName, Action<ResourceAccess, byte[]> accessSuccess, Action<Access> giveupCallback = null, AppCriAtom.BIND_TYPE bindType = AppCriAtom.BIND_TYPE.NONE)
	{
		SetPath(DEFINE_FILE.RESOURCE_TYPE.CRI_ACB, fileName);
		resourceAccessSuccess = accessSuccess;
		this.giveupCallback = giveupCallback;
		this.bindType = bindType;
	}

	protected override void OnSuccess()
	{
		base.OnSuccess();
		if (!base.isOnlyDownLoad)
		{
			Bind();
		}
	}

	public override bool ReadLocalFile()
	{
		if (!base.isOnlyDownLoad && isReadFileBackground)
		{
			Bind();
		}
		return base.ReadLocalFile();
	}

	public override void ReadFileBackground()
	{
		Bind();
	}

	private void Bind(Action<bool> cb = null)
	{
		// When the file was not found locally, any existing registration for it is removed first,
		// so AddAcbFile registers the newly fetched file.
		if (!isInLocal)
		{
			AppMgrs.criAtom.RemoveAcbFile(base.fileName, bindType);
		}
		AppMgrs.criAtom.AddAcbFile(base.fileName, bindType);
		AppCriAtomSourse.RePlays();
		if (cb != null)
		{
			cb(true);
		}
	}
}
