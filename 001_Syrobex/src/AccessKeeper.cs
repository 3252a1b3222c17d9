/*
 * Queues Access requests and hands them out one at a time, tracking how far the batch has got.
 * AddAccess filters and orders incoming accesses. The caller pulls each one with GetNextAccess,
 * which makes it the in-progress access that the progress and status properties read. Finish ends
 * the batch with a revision save and the finish callback. Clear and Cancel drop the whole queue,
 * and RemoveAccess takes out a single access. totalCount only grows, in AddAccess, so the progress
 * figures are measured against every access queued since construction.
 */
using UnityEngine;
using System.Collections.Generic;
//------------------------------------------------------------------------------
public class AccessKeeper
{
	/// <summary>
	/// Pending accesses; the front is taken next, so remote accesses, which AddAccess puts at the
	/// front, run before local ones.
	/// </summary>
	LinkedList<Access> watingList;
	/// <summary>
	/// The access last returned by GetNextAccess, or null when none is in progress.
	/// </summary>
	Access doingAccess = null;

	/// ダウンロードエラーに関するアクセスのリスト
	public LinkedList<Access> errorList = null;

	/// <summary>
	/// AccessKeeper.cs が完了したときのコールバック
	/// </summary>
	protected System.Action<AccessKeeper> finishCallback = null;

	/// <summary>
	/// AccessKeeper配下のAccess要素が失敗したときのコールバック
	/// この処理では最悪の場合を想定して、最上級のエラー表示となる
	/// リトライさせられない　＝＞アプリ終了
	/// </summary>
	protected System.Action<Access> errorCallbackBase = null;

	/// <summary>
	/// AccessKeeper.csがキャンセルできる際のキャンセル処理
	/// </summary>
	protected System.Action cancelCallback = null;

	public AccessKeeper(System.Action<AccessKeeper> finishCallback = null, System.Action<Access> errorCallbackBase = null,System.Action cancelCallback = null)
	{
		this.totalCount = 0;
		this.watingList= new LinkedList<Access>();
		this.doingAccess = null;
		this.finishCallback = finishCallback;
		this.errorCallbackBase = errorCallbackBase;
		this.cancelCallback = cancelCallback;

		// By default, local only-download accesses are handled in AddAccess without queuing, and
		// the next request counts as the first one, which IsConfirmDialog checks.
		this.immidiateLocalFile = true;

		this.isAllLocalResource = false;
		this.isFirstRequest = true;
	}

	public bool isFirstRequest { get; set; }

	/// <summary>
	/// LocalFileになる場合は、専用Loaderを表示せず、処理をスキップする。
	/// =>すぐに終了するから、表示する間隔も短い。
	/// </summary>
	/// <value><c>true</c> if immidiate local file; otherwise, <c>false</c>.</value>
	public bool immidiateLocalFile { get; set; }

	public bool isAllLocalResource { get; protected set; }

	public Access.LOADER_TYPE loaderType { get; private set; }
	/// <summary>
	/// True when a cancel callback was supplied, so Cancel has something to call back.
	/// </summary>
	public bool isReserveCancelCallbac { get {return null != this.cancelCallback;}}

	public int totalCount { get; private set; }

	/// <summary>
	/// スキップ＆ユーザ設定作成中の合計を取得
	/// </summary>
	public float totalDownloadFileSize { get; protected set; }

	/// <summary>
	/// スキップ＆ユーザ設定作成中の合計を取得
	/// </summary>
	public int totalDownloadCount { get; protected set; }

	public int finishCount {
		get {
			// Gives the 1-based position of the access in progress: with 5 queued, 3 still waiting
			// and one in progress, 5-3-1+1 = 2.
			int result = this.totalCount - this.watingList.Count;
			if( this.doingAccess != null ) {
				result --;
			}
			return result+1;
		}
	}

	public float progressTotal {
		get {
			if (this.totalCount == 0) {
				return 1.0f;
			}
			// Counts completed accesses plus the fraction of the current one: with 4 queued and
			// the second in progress at 0.5, (2-1)/4 + 0.5/4 = 0.375. An empty batch reports 1.0,
			// so it reads as done.
			float result = (float)(this.finishCount-1)/(float)this.totalCount;
			result += this.progressCurrent / this.totalCount;
			return result;
		}
	}
	public float progressCurrent {
		get {
			if( this.doingAccess == null ) {
				return 0.0f;
			}
			return this.doingAccess.progress;
		}
	}

	public string statusCurrent {
		get {
			if( this.doingAccess == null ) {
				// With nothing in progress, a fixed text with a {0} placeholder is returned
				// instead of an access's own status.
				return "{0}データをDL中";
			}
			return this.doingAccess.strDisplayStatus;
		}
	}

	public bool isNext {
		get { return this.watingList.Count > 0; }
	}


	public void AddAccess(Access access) {
		// A local only-download access is handled here instead of queued when immidiateLocalFile
		// is on. One that reads in the background but not on a thread is read and ended at once,
		// and one that does not read in the background is dropped. Neither is counted in
		// totalCount; only the threaded background read falls through to the queue.
		if (access.IsInLocal() && access.isOnlyDownLoad && this.immidiateLocalFile) {
			//単純なOnlyDownLoad。
			if (access.isReadFileBackground && !access.isThreadReadLocalBytes) {
				access.ReadFileBackground();
				access.AccessEnd();
				return;
			} else if (!access.isReadFileBackground) {
				//ローカルディスクから切り出すだけ＜＝時間つぶしにもならないので、
				return;
			}
		}

		// AddFirst puts each new remote access ahead of all earlier ones, including earlier remote
		// ones.
		if (access.IsInLocal()) {
			//ローカルのアクセスの場合は、最後
			this.watingList.AddLast (access);
		} else {
			//ダウンロードかかかりそうその場合は、最先
			this.watingList.AddFirst (access);
		}
		totalCount ++;
	}

	public void RemoveAccess(Access access) {
		// The in-progress access is destroyed and cleared, so progressCurrent drops to 0;
		// totalCount is left unchanged.
		if(access.Equals(this.doingAccess)) {
			this.doingAccess.OnDestroy();
			this.doingAccess = null;
		}
		if( this.watingList.Contains(access) ) {
			this.watingList.Remove(access);
		}
	}

	/// 仕事中確認
	public bool IsDoing() {
		bool isDoing = false;
		isDoing |= null != this.doingAccess;
		isDoing |= 0 < this.watingList.Count;
		return isDoing;
	}

	public Access GetNextAccess() {
		if( this.watingList.Count > 0 ) {
			// Overwrites the previous in-progress access, so the caller finishes with it before
			// asking for the next.
			this.doingAccess = this.watingList.First.Value;
			this.watingList.RemoveFirst();
		} else {
			this.doingAccess = null;
		}
		return this.doingAccess;
	}

	public void SetLoaderType(Access.LOADER_TYPE loaderType) {
		this.loaderType = loaderType;
		// Only queued accesses get the new type; the in-progress one keeps its own.
		foreach( Access access in  this.watingList)
		{
			access.SetLoaderType(loaderType);
		}
	}


	public virtual void Finish() {
		// MEMO : リビジョンが更新されていることを確認し、更新されていた場合はLocalMasterRevisionKVSを上書きする。
		FileManager.SaveLocalRevision();

		// Large batches, over 100 in total size or over 100 accesses, trigger a memory reset
		// before the finish callback runs.
		if (100 < totalDownloadFileSize || 100 < totalCount) {
			AppManager.Instance.MemoryReset(true);
		}
		
		if( null != this.finishCallback ) {
			this.finishCallback(this);
		}
	}

	public void Clear(bool isCancelIndividual = true) {
		this.watingList.Clear();
		if( null != this.doingAccess ) {
			// An access that already succeeded is not cancelled. Cancel passes false, so the
			// in-progress access is released without its own cancel.
			if (this.doingAccess.status != Access.Status.Success && isCancelIndividual) {
				this.doingAccess.AccessCancel(true);
			}
			this.doingAccess= null;
		}
	}

	public void Cancel() {
		this.Clear(false);
		if( null != this.cancelCallback ) {
			this.cancelCallback();
		}
	}


	public override string ToString() {
		string strCounter = string.Format("{0}/{1}", this.finishCount, this.totalCount );
		string strCurrent = string.Format("{0:f2}%", this.progressCurrent*100.0f );
		string strTotal = string.Format("{0:f2}%", this.progressTotal*100.0f );
		string strAll = string.Format("[AccessKeeper] loaderType:{0}, counter:{1}, current:{2}, total:{3}", loaderType, strCounter ,  strCurrent , strTotal );
		return strAll;
	}

	public bool IsConfirmDialog () {
		var sizeLimit = 50f;

		var UserLimit = AppKvsManager.user.isNotCheckMiniSizeDL;

		// A confirmation is asked above 50 in total size, or, unless the user skips checks for
		// small downloads, on the first request of a Download-type loader whatever its size.
		return this.totalDownloadFileSize > sizeLimit || (!UserLimit && this.loaderType == Access.LOADER_TYPE.Download && this.isFirstRequest);
	}



}
