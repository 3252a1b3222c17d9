/*
 * Queues notice messages and shows them one at a time through ModalMonoManager. Once the queue is
 * empty, NextModal runs the callback given at construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalHandler
{
	private Action callback;

	private Queue<string> queueMessage;

	public ModalHandler(Action callback)
	{
		this.callback = callback;
		queueMessage = new Queue<string>();
	}

	public void AddServerNotice(AppData notice, List<string> tagList, bool tagIsShowList)
	{
		if (null == notice) { return; }

		if (notice.Count.Equals(0)) { return; }

		if (notice.isArray)
		{
			foreach (AppData data in notice)
			{
				if (data.ContainsKey("type"))
				{
					string tag = (string)data["type"];
					bool check = tagList.Contains(tag);
					// With tagIsShowList true only listed types are shown, and with false listed
					// types are hidden. Entries with no type are always queued.
					if (check != tagIsShowList)
					{
						// チェックが結果とちがったらそこで終了
						continue;
					}
				}
				AddModal((string)data["message"]);
			}
		}
	}

	public void AddModal(string message)
	{
		queueMessage.Enqueue(message);
	}

	public void NextModal()
	{
        if (0 >= queueMessage.Count) {
            if (null != callback) {
                callback();
            }
            return;
		}

		string message = queueMessage.Dequeue();
		// 生成
		ModalMonoManager.OpenMessageModal(string.Empty, message, BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1), TextAnchor.MiddleCenter);
	}
}
