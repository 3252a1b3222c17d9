/*
 * Downloads the SQLite database file of an AppSqlite, writes it to the local path and waits for
 * the write. For a ResourceSqlite it then resets ResourceDataPack and reopens the resource DB. The
 * constructor resets the database first and, when none are supplied, adds a retry/cancel error
 * modal and a give-up that reboots the app.
 */
using System;
using System.Collections;
using UnityEngine;

public class DbAccess : ResourceAccess
{
	public AppSqlite appSqlite
	{
		get;
		private set;
	}

	private Action accessSuccess
	{
		get;
		set;
	}

	public DbAccess(AppSqlite appSqlite, Action accessSuccess, Action<Access> giveupCallback = null)
	{
		this.appSqlite = appSqlite;
		// The third argument is isFullName, so workDbName is used as given, without a resource
		// directory prefix.
		SetPath(DEFINE_FILE.RESOURCE_TYPE.DB, appSqlite.workDbName, true);
		this.accessSuccess = accessSuccess;
		this.giveupCallback = giveupCallback;
		base.isDeleteCash = true;
		this.appSqlite.ResetDB();
		if (base.errorCallback == null)
		{
			base.errorCallback = new Action<Access>(Access.ErrorModalTypeRetryCancel);
		}
		if (this.giveupCallback == null)
		{
			this.giveupCallback = delegate
			{
				AppManager.Reboot(string.Empty, null);
			};
		}
	}

	protected override void BaseSetting()
	{
		base.BaseSetting();
		base.isCash = false;
	}

	protected override bool CheckData(byte[] bytes, string text = null)
	{
		// Any payload is accepted; the database bytes get no content check here.
		return true;
	}

	protected override void OnSuccess()
	{
		if (accessSuccess != null)
		{
			accessSuccess();
		}
	}

	public override IEnumerator Requesting()
	{
		yield return BaseRequesting();
		if (status == Access.Status.Success)
		{
			bool isTreadDoing = true;
			// The write runs with a completion callback, and the loop below yields each frame
			// until it clears isTreadDoing.
			AppMgrs.file.LocalFileWrite(localPath, fileName, 0, base.result, null, false, delegate
			{
				isTreadDoing = false;
			});
			while (isTreadDoing)
			{
				yield return null;
			}
			// Waits through UtilComponent.WaitForFPS(0f, 5) after the write, before the resource
			// DB is reopened.
			yield return AppMgrs.scene.StartCoroutine(UtilComponent.WaitForFPS(0f, 5));
			if (appSqlite is ResourceSqlite)
			{
				ResourceDataPack.Reset();
				ResourceSqlite.instance.OpenDB(true);
			}
		}
	}

	public IEnumerator IEOnSuccess()
	{
		yield break;
	}

	private IEnumerator BaseRequesting()
	{
		return base.Requesting();
	}
}
