/*
 * Each job runs either inline or on the thread pool. Pooled jobs are queued when they finish and
 * drained by Update, so every callback runs on the main thread. Run catches exceptions, Finish
 * logs them, and the callback still receives the job.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// スレッド管理のマネージャ
/// 重い処理(復号・JSON解析・ファイル削除)をワーカースレッドで動かし、
/// 終わったジョブのコールバックはメインスレッドの Update で呼ぶ。
/// </summary>
public class ThreadMonoManager : MonoBehaviour
{
	/// <summary>
	/// 依頼された仕事一件
	/// </summary>
	public class Job
	{
		public Action work { get; private set; }
		public Action<Job> callback { get; private set; }
		/// <summary> 仕事の中で起きた例外(無ければ null) </summary>
		public Exception exception { get; internal set; }
		public bool isDone { get; internal set; }

		public Job(Action work, Action<Job> callback)
		{
			this.work = work;
			this.callback = callback;
		}

		internal void Run()
		{
			try
			{
				if (work != null)
				{
					work();
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			isDone = true;
		}
	}

	private readonly Queue<Job> doneJobs = new Queue<Job>();

	/// <summary>
	/// 仕事を依頼する。isUseThread が false ならその場で実行してコールバックまで呼ぶ。
	/// true ならワーカースレッドで実行し、コールバックは次の Update(メインスレッド)で呼ぶ。
	/// </summary>
	public Job RequestWork(Action work, Action<Job> callback, bool isUseThread)
	{
		var job = new Job(work, callback);
		if (!isUseThread)
		{
			// When run inline, both the work and its callback finish before RequestWork returns.
			job.Run();
			Finish(job);
			return job;
		}
		ThreadPool.QueueUserWorkItem(_ => {
			job.Run();
			lock (doneJobs)
			{
				doneJobs.Enqueue(job);
			}
		});
		return job;
	}

	private void Update()
	{
		while (true)
		{
			Job job;
			// The lock covers only the dequeue, so worker threads are never blocked while a
			// callback runs.
			lock (doneJobs)
			{
				if (doneJobs.Count == 0)
				{
					return;
				}
				job = doneJobs.Dequeue();
			}
			Finish(job);
		}
	}

	private static void Finish(Job job)
	{
		if (job.exception != null)
		{
			AppDebug.LogError("[ThreadMonoManager] " + job.exception, "Develop");
		}
		if (job.callback != null)
		{
			job.callback(job);
		}
	}
}
