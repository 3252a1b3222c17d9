/*
 * Downloads a CRI CPK archive and binds it through the file manager. Requesting runs the base
 * request and then waits for the bind callback. A failed bind becomes an ErrorResult status with
 * the message "cpk bind error".
 */
using System;
using System.Collections;

public class CriCpkAccess : ResourceAccess
{
	private CriFileManager.BIND_TYPE bindType;

	protected CriCpkAccess()
	{
	}

	public CriCpkAccess(string fileName, Action<ResourceAccess, byte[]> accessSuccess, Action<Access> giveupCallback, CriFileManager.BIND_TYPE bindType = CriFileManager.BIND_TYPE.TEMP)
	{
		SetPath(DEFINE_FILE.RESOURCE_TYPE.CRI_CPK, fileName);
		resourceAccessSuccess = accessSuccess;
		this.giveupCallback = giveupCallback;
		this.bindType = bindType;
	}

	public override IEnumerator Requesting()
	{
		yield return BaseRequesting();
		if (status == Access.Status.Success)
		{
			bool isBinding = true;
			bool isError = false;
			Bind(delegate(bool isSuccess)
			{
				isError = !isSuccess;
				isBinding = false;
			});
			// Yields one frame at a time until either bind callback clears isBinding.
			while (isBinding)
			{
				yield return null;
			}
			if (isError)
			{
				SetError(Access.Status.ErrorResult, "cpk bind error");
				yield break;
			}
		}
	}

	public override void ReadFileBackground()
	{
		// The flag stays true until the bind callback clears it, so callers can tell that the bind
		// is still running.
		isReadFileBackgroundDoing = true;
		Bind(delegate
		{
			isReadFileBackgroundDoing = false;
		});
		base.ReadFileBackground();
	}

	private void Bind(Action<bool> cb = null)
	{
		// Every occurrence of the CRI_CPK resource directory text is removed from the path, so the
		// name passed to the file manager is relative to that directory.
		string fileName = base.fileName.Replace(DEFINE_FILE.RESOURCE_DIRS[DEFINE_FILE.RESOURCE_TYPE.CRI_CPK], string.Empty);
		if (!isInLocal)
		{
			// A freshly downloaded archive first unbinds any earlier binding of the same name.
			AppMgrs.fileCri.Unbind(fileName, bindType);
		}
		AppMgrs.fileCri.BindCpk(fileName, delegate
		{
			cb(true);
		}, delegate
		{
			// The bind uses the type held in bindType; cb must be non-null,
			// since both callbacks invoke it.
			cb(false);
		}, bindType);
	}

	/// <summary>
	/// Gives the iterator in Requesting a way to yield the base class's Requesting coroutine.
	/// </summary>
	private IEnumerator BaseRequesting()
	{
		return base.Requesting();
	}
}
