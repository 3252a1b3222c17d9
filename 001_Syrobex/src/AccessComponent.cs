/*
 * Runs one loader type's queue of network work, one keeper at a time, in a single coroutine.
 * Requests arrive through AccessKeeperSet or AccessSet and go into a linked list, and Enqueue
 * starts Run only when it is not already going. Run takes each keeper, asks for download
 * confirmation, shows the loader, steps through its accesses with RunAccess and calls Finish
 * unless the keeper was cancelled. RunAccess waits on external error handling by polling the
 * access status each frame. Cancel, CancelAll and AccessCancel set flags that these loops read
 * between frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ローダーの種類ひとつ分の通信処理
/// AccessMonoManager が LOADER_TYPE ごとに一つ持つ。渡された AccessKeeper(ResourceDownLoad)や
/// 単体のアクセスを順番に実行し、その間ローダーを表示する。
/// アクセスが失敗するとエラー処理(リトライダイアログ等)の結果を待ち、
/// Retry されれば送り直し、キャンセルされれば次へ進む。
/// </summary>
public class AccessComponent : MonoBehaviour
{
	/// <summary> 表示するローダーの種類 </summary>
	public Access.LOADER_TYPE loaderType { get; private set; }

	/// <summary> 失敗したアクセスをダイアログを出さずに自動で送り直す </summary>
	public bool isAutoRetry;

	public bool isProcess
	{
		// True while a keeper is running or any are queued; doingKeeper is cleared before Finish,
		// so this is already false while the last keeper's Finish runs.
		get { return doingKeeper != null || keepers.Count > 0; }
	}

	private Transform parentLoader;
	private readonly LinkedList<AccessKeeper> keepers = new LinkedList<AccessKeeper>();
	private AccessKeeper doingKeeper;
	private Access doingAccess;
	private bool isCanceled;
	private bool isAbortAccess;
	private bool isRunning;
	private GameObject loaderObject;

	public void Init(Access.LOADER_TYPE loaderType, Transform parent)
	{
		this.loaderType = loaderType;
		this.parentLoader = parent;
	}

	/// <summary>
	/// ダウンロード要求を順番待ちに入れる
	/// </summary>
	public void AccessKeeperSet(ResourceDownLoad dl)
	{
		Enqueue(dl);
	}

	/// <summary>
	/// 単体のアクセスを順番待ちに入れる
	/// </summary>
	public void AccessSet(Access access)
	{
		var keeper = new AccessKeeper();
		keeper.AddAccess(access);
		// 端末にあるダウンロードだけのファイルはその場で済むので、待ちに入らない
		if (keeper.IsDoing())
		{
			Enqueue(keeper);
		}
	}

	private void Enqueue(AccessKeeper keeper)
	{
		keepers.AddLast(keeper);
		// Run が一度も待たずに終わることがあるので、走っているかは Run 自身が立てる
		if (!isRunning)
		{
			StartCoroutine(Run());
		}
	}

	/// <summary>
	/// 実行中の要求をキャンセルする(実行中のアクセスは終わらせ、残りは捨てる)
	/// </summary>
	public void Cancel()
	{
		if (doingKeeper == null)
		{
			return;
		}
		isCanceled = true;
		doingKeeper.Cancel();
	}

	/// <summary>
	/// 順番待ちも含めて全部キャンセルする
	/// </summary>
	public void CancelAll()
	{
		// Clears the queue before cancelling the waiting keepers, so the loop walks a copy that
		// cannot change under it; the running keeper is then cancelled through Cancel.
		var waiting = new List<AccessKeeper>(keepers);
		keepers.Clear();
		foreach (AccessKeeper keeper in waiting)
		{
			keeper.Cancel();
		}
		Cancel();
	}

	/// <summary>
	/// アクセス一つを取り除く。実行中ならその場で打ち切る
	/// </summary>
	public void AccessCancel(Access access)
	{
		foreach (AccessKeeper keeper in keepers)
		{
			keeper.RemoveAccess(access);
		}
		if (doingKeeper != null)
		{
			doingKeeper.RemoveAccess(access);
		}
		// Only the running access is disposed here; isAbortAccess makes RunAccess stop pumping and
		// leave its wait loops on its next step.
		if (access == doingAccess)
		{
			isAbortAccess = true;
			access.Dispose();
		}
	}

	public void ShowLoader()
	{
		// Returns early if a loader is already shown or no prefab path is defined for the current
		// type, so repeated calls create at most one loader.
		if (loaderObject != null || !DEFINE_PREFAB.LOADER.ContainsKey(loaderType))
		{
			return;
		}
		var prefab = Resources.Load<GameObject>(DEFINE_PREFAB.LOADER[loaderType]);
		if (prefab == null)
		{
			return;
		}
		loaderObject = Object.Instantiate(prefab);
		if (parentLoader != null)
		{
			loaderObject.transform.SetParent(parentLoader, false);
		}
		var view = loaderObject.GetComponent<LoaderView>();
		if (view != null && doingKeeper != null)
		{
			view.Init(doingKeeper);
		}
	}

	public void HideLoader()
	{
		if (loaderObject != null)
		{
			Object.Destroy(loaderObject);
			loaderObject = null;
		}
	}

	/// <summary>
	/// 表示中のローダーを別の種類に切り替える(処理はそのまま続く)
	/// </summary>
	public void ChangeLoader(Access.LOADER_TYPE after)
	{
		// Remembers whether a loader was visible, so the new type is shown only if the old one
		// was.
		bool isShown = loaderObject != null;
		HideLoader();
		loaderType = after;
		if (doingKeeper != null)
		{
			doingKeeper.SetLoaderType(after);
		}
		if (isShown)
		{
			ShowLoader();
		}
	}

	private IEnumerator Run()
	{
		// isRunning is set here rather than in Enqueue. The loop re-checks keepers after each
		// keeper, so anything queued while it runs is picked up without a second coroutine.
		isRunning = true;
		while (keepers.Count > 0)
		{
			doingKeeper = keepers.First.Value;
			keepers.RemoveFirst();
			// isCanceled is reset for each keeper, so a Cancel affects only the keeper that was
			// running at the time.
			isCanceled = false;

			var dl = doingKeeper as ResourceDownLoad;
			if (dl != null)
			{
				dl.SetupAccess();
			}
			doingKeeper.SetLoaderType(loaderType);
			if (dl != null)
			{
				// The confirmation is awaited before OnDownloadStart; the IsKeeperCanceled checks
				// after it skip the start, the loader and the accesses when the keeper has been
				// cancelled.
				yield return ConfirmDownload(dl);
				if (!IsKeeperCanceled())
				{
					dl.OnDownloadStart();
				}
			}
			if (!IsKeeperCanceled() && doingKeeper.IsDoing())
			{
				ShowLoader();
			}

			while (!IsKeeperCanceled() && doingKeeper.IsDoing())
			{
				Access access = doingKeeper.GetNextAccess();
				if (access == null)
				{
					break;
				}
				yield return RunAccess(access);
			}

			// The loader is hidden and doingKeeper is cleared before Finish, so code run from
			// Finish sees no running keeper. A cancelled keeper is dropped without Finish.
			HideLoader();
			AccessKeeper finished = doingKeeper;
			doingKeeper = null;
			if (!IsKeeperCanceled(finished))
			{
				finished.Finish();
			}
		}
		isRunning = false;
	}

	private bool IsKeeperCanceled()
	{
		return IsKeeperCanceled(doingKeeper);
	}

	private bool IsKeeperCanceled(AccessKeeper keeper)
	{
		var dl = keeper as ResourceDownLoad;
		return isCanceled || (dl != null && dl.isCanceled);
	}

	/// <summary>
	/// 取得するサイズが大きい・初回のダウンロードなら確認ダイアログを出して答えを待つ。
	/// チュートリアル中は SetThroughTutorial(true) の時だけ確認する。
	/// </summary>
	private IEnumerator ConfirmDownload(ResourceDownLoad dl)
	{
		// Asks only when some file is not already local, the keeper wants a dialog, and either no
		// tutorial is running or the keeper allows asking during one. isFirstRequest is cleared
		// whether or not the dialog appears.
		bool isAsk = !dl.isAllLocalResource && dl.IsConfirmDialog() && (!TutorialManager.isTutorial || dl.isThroughTutorial);
		dl.isFirstRequest = false;
		if (!isAsk)
		{
			yield break;
		}
		bool isAnswered = false;
		var decide = new BtnOption("ダウンロード", 1, () => { isAnswered = true; });
		if (dl.isCantCancel)
		{
			ModalMonoManager.OpenDownloadCheckModal(dl.downloadMessage, dl.totalDownloadFileSize, BTN_TYPE.DONE, decide);
		}
		else
		{
			var cancel = new BtnOption("キャンセル", 2, () => {
				isAnswered = true;
				dl.GiveUp();
			});
			ModalMonoManager.OpenDownloadCheckModal(dl.downloadMessage, dl.totalDownloadFileSize, BTN_TYPE.BOTH, decide, cancel);
		}
		// Waits a frame at a time until either button's callback sets isAnswered; the cancel
		// button exists only when isCantCancel is false.
		while (!isAnswered)
		{
			yield return null;
		}
	}

	/// <summary>
	/// アクセス一つを実行する。失敗したらエラー処理の結果(Retry / キャンセル)を待つ
	/// </summary>
	private IEnumerator RunAccess(Access access)
	{
		doingAccess = access;
		isAbortAccess = false;
		// Sending returning false means the access was served from a local file, so the first pass
		// waits for background decoding instead of pumping a request.
		bool isSent = access.Sending();
		while (true)
		{
			if (isSent)
			{
				IEnumerator requesting = access.Requesting();
				// isAutoRetry は要求を渡した後に設定されることがあるので、失敗を処理する前に毎回写す
				while (!isAbortAccess)
				{
					access.isAutoRetry = isAutoRetry;
					if (!requesting.MoveNext())
					{
						break;
					}
					yield return requesting.Current;
				}
			}
			else
			{
				// 端末のファイルを読んだ場合は、復号が終わるのを待って完了扱いにする
				while (access.isReadFileBackgroundDoing)
				{
					yield return null;
				}
				access.AccessEnd();
			}
			if (isAbortAccess)
			{
				break;
			}
			if (access.status == Access.Status.Success)
			{
				if (access.isPostProcess)
				{
					// On success, any post-processing is awaited before the access counts as done.
					yield return access.PostProcessing();
				}
				break;
			}
			// 失敗: エラー処理が Retry するかキャンセルするまで待つ
			bool wasError = IsError(access.status);
			// Polls each frame until the error handler changes the status, the access is aborted,
			// or the keeper is cancelled.
			while (IsError(access.status) && !isAbortAccess && !IsKeeperCanceled())
			{
				yield return null;
			}
			if (isAbortAccess)
			{
				break;
			}
			// Retry で送り直した
			if (access.status == Access.Status.Doing && access.www != null)
			{
				// A Doing status with a live www means the error handler resent the request, so
				// the next pass pumps Requesting again.
				isSent = true;
				continue;
			}
			// Retry で端末のファイルを読んだ
			if (access.status == Access.Status.Success && wasError)
			{
				// Success after an error means the retry read a local file, so the next pass waits
				// for decoding and calls AccessEnd.
				isSent = false;
				continue;
			}
			// Any other outcome ends the access, for example a cancelled keeper whose status is
			// still an error.
			break;
		}
		doingAccess = null;
	}

	private static bool IsError(Access.Status status)
	{
		// ErrorSystem, ErrorTimeOut, ErrorWww and ErrorResult count as errors; every other status,
		// including Doing and Success, does not.
		switch (status)
		{
		case Access.Status.ErrorSystem:
		case Access.Status.ErrorTimeOut:
		case Access.Status.ErrorWww:
		case Access.Status.ErrorResult:
			return true;
		}
		return false;
	}
}
