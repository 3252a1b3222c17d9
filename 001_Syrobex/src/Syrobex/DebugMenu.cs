/*
 * Runs a singleton on-screen debug menu. Start creates one instance of each type that
 * SystemUtility.GetAssemblyTypes returns for DebugMenuContents, initializes them, and sorts them
 * by Priority. Each Update measures the frame rate over windows of at least one second, toggles
 * the menu on a three-finger tap, and starts a coroutine for the next queued toast. Most static
 * members go through ContentsBehaviour<DebugMenu>.Instance and return early when it is null.
 * Showing the menu can disable the scene's EventSystem so that game UI stops taking input.
 * DrawContents lays out a tab column beside the selected content, and DrawToast draws the current
 * toast with the alpha that the coroutine animates.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Syrobex
{
	/// <summary>
	/// デバッグメニューコンポーネント
	/// </summary>
	public class DebugMenu : ContentsBehaviour<DebugMenu>
	{
		/// <summary>
		/// メニュー表示フラグ
		/// </summary>
		private bool Visible
		{
			get { return m_Visible; }
			set { m_Visible = value; }
		}

		/// <summary>
		/// コンテンツ表示フラグ
		/// </summary>
		private bool VisibleContents
		{
			get { return m_VisibleContents; }
			set { m_VisibleContents = value; }
		}

		/// <summary>
		/// 表示状態かどうか
		/// </summary>
		public static new bool IsVisible
		{
			// The new modifier hides the base class member of the same name; when no instance
			// exists this reports false.
			get { return (null != ContentsBehaviour<DebugMenu>.Instance) ? ContentsBehaviour<DebugMenu>.Instance.Visible : false; }
		}

		/// <summary>
		/// コンテンツ表示中かどうか
		/// </summary>
		public static new bool IsContentsVisible
		{
			get { return (null != ContentsBehaviour<DebugMenu>.Instance) ? ContentsBehaviour<DebugMenu>.Instance.VisibleContents : false; }
		}

		/// <summary>
		/// メニュー画面の表示
		/// </summary>
		/// <param name="menu">メニュー見出しの表示状態</param>
		/// <param name="contents">コンテンツの表示状態</param>
		public static new void ChangeVisible(bool menu, bool contents = true)
		{
			if (null == ContentsBehaviour<DebugMenu>.Instance)
			{
				return;
			}

			ContentsBehaviour<DebugMenu>.Instance.Visible = menu;
			ContentsBehaviour<DebugMenu>.Instance.VisibleContents = contents;


			// Toast calls this with (true, false), which gives !(true && false) = true, so the
			// EventSystem stays on while only the header shows; only the full menu with contents
			// disables it.
			EventSystem eventSystem = UnityEngine.Object.FindObjectOfType<EventSystem>();
			if (eventSystem != null)
			{
				//インゲームでコンテンツメニューが表示されている間はイベントシステムを無効にする
				eventSystem.enabled = !(menu && contents);
			}
		}

		/// <summary>
		/// メニュー画面の表示
		/// </summary>
		public static new void ChangeVisible(Type type)
		{
			if (null == ContentsBehaviour<DebugMenu>.Instance)
			{
				return;
			}

			if (null == type)
			{
				return;
			}

			// Type.Equals needs an exact match, so a subclass of the requested type is not
			// selected. When nothing matches, index stays -1 and the call changes nothing. This
			// overload never touches the EventSystem.
			int index = -1;
			for (int i = 0, count = ContentsBehaviour<DebugMenu>.Instance.m_ContentsList.Count; i < count; i++)
			{
				if (type.Equals(ContentsBehaviour<DebugMenu>.Instance.m_ContentsList[i].GetType()))
				{
					index = i;
					break;
				}
			}

			if (-1 < index)
			{
				ContentsBehaviour<DebugMenu>.Instance.m_SelectContentsIndex = index;
				ContentsBehaviour<DebugMenu>.Instance.Visible = true;
				ContentsBehaviour<DebugMenu>.Instance.VisibleContents = true;
			}
		}

		/// <summary>
		/// トーストメッセージリクエスト
		/// </summary>
		/// <param name="message">メッセージ</param>
		/// <param name="duration">表示時間</param>
		public static new void Toast(string message, float duration = 2.0f)
		{
			if (null == ContentsBehaviour<DebugMenu>.Instance)
			{
				return;
			}

			// Both fields are assigned one by one, which makes the local struct definitely
			// assigned before it is queued.
			ToastData data;
			data.message = message;
			data.duration = duration;
			ContentsBehaviour<DebugMenu>.Instance.m_RequestToastList.Add(data);

			// A hidden menu is opened in header-only mode, so the toast can appear without the
			// contents panel blocking input.
			if (!IsVisible)
			{
				ChangeVisible(true, false);
			}
		}

		public static new void Refresh()
		{
			// The selected entry's type is saved before sorting because the sort moves entries.
			// ChangeVisible(type) then finds its new index. For example, if A (priority 5) is at 0
			// and B (priority 1) is at 1, A ends up at 1 and the selection follows it.
			int index = ContentsBehaviour<DebugMenu>.Instance.m_SelectContentsIndex;
			int count = ContentsBehaviour<DebugMenu>.Instance.m_ContentsList.Count;
			Type type = null;
			if (0 <= index && index < count)
			{
				type = ContentsBehaviour<DebugMenu>.Instance.m_ContentsList[index].GetType();
			}

			ContentsBehaviour<DebugMenu>.Instance.m_ContentsList.Sort(delegate(DebugMenuContents a, DebugMenuContents b)
			{
				// Sorts by ascending Priority; List.Sort is not stable, so entries with equal
				// priority may change order.
				return a.Priority - b.Priority;
			}
			);

			if (IsVisible && (type != null))
			{
				ChangeVisible(type);
			}
		}

		/// <summary>
		/// 開始
		/// </summary>
		private void Start()
		{
			// Starts the first frame-rate window from unscaled real time, so timeScale does not
			// affect the measurement.
			m_LastCheckTime = Time.realtimeSinceStartup;

			IEnumerable<Type> enumrable = SystemUtility.GetAssemblyTypes(typeof(DebugMenuContents));
			foreach (Type t in enumrable)
			{
				// The try sits inside the loop, so a type that cannot be constructed (for example,
				// one without a parameterless constructor) is logged and skipped while the
				// remaining types still load.
				try
				{
					DebugMenuContents o = (DebugMenuContents)Activator.CreateInstance(t);
					if (null != o)
					{
						m_ContentsList.Add(o);
					}
				}
				catch(Exception e)
				{
					AppDebug.LogError(e.Message, "Develop");
				}
			}

			// Initialize runs in discovery order, before the list is sorted by priority.
			foreach(DebugMenuContents c in m_ContentsList)
			{
				c.Initialize();
			}

			m_ContentsList.Sort(delegate(DebugMenuContents a, DebugMenuContents b)
			{
				return a.Priority - b.Priority;
			}
			);

			m_SelectContentsIndex = 0;
		}

		/// <summary>
		/// コンテンツ一覧
		/// </summary>
		private List<DebugMenuContents> m_ContentsList = new List<DebugMenuContents>();

		/// <summary>
		/// コンテンツ表示状態
		/// </summary>
		private bool m_VisibleContents = true;

		/// <summary>
		/// 更新
		/// </summary>
		private void Update()
		{
			// FPSデータ更新
			m_FrameCount++;
			// Frames are counted until at least one second has passed. For example, 62 frames over
			// 1.03 s gives a rate of about 60.2, and then the window restarts.
			float now = UnityEngine.Time.realtimeSinceStartup;
			float deltaTime = now - m_LastCheckTime;
			if (1.0f <= deltaTime)
			{
				m_FrameRate = (float)m_FrameCount / deltaTime;
				m_FrameCount = 0;
				m_LastCheckTime = now;
			}

			// 入力チェック
			bool onInput = false;

			// 3本指のタップ
			if (UnityEngine.Input.touchCount == 3)
			{
				// Needs exactly three touches, and any one of them starting this frame counts as
				// the gesture.
				if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began || Input.GetTouch(2).phase == TouchPhase.Began)
				{
					onInput = true;
				}
			}

			if (onInput)
			{
				// A tap while only the header shows, as in toast mode, expands the contents
				// instead of hiding the menu. Hiding leaves VisibleContents unchanged.
				if (Visible && !VisibleContents)
				{
					VisibleContents = true;
				}
				else
				{
					Visible = !Visible;
				}


				// This follows Visible alone, so the EventSystem is off whenever the menu is open,
				// even without contents.
				EventSystem eventSystem = UnityEngine.Object.FindObjectOfType<EventSystem>();
				if (eventSystem != null)
				{
					//デバッグメニュー表示中はイベントシステムを無効にする
					eventSystem.enabled = !Visible;
				}
			}		

			// Only one toast plays at a time. Requests leave the queue in first-in, first-out
			// order, and the next one starts only after the coroutine resets m_ToastRoutine to
			// null.
			if ((null == m_ToastRoutine) && (0 < m_RequestToastList.Count))
			{
				m_CurrentToastData = m_RequestToastList[0];
				m_RequestToastList.RemoveAt(0);
				m_ToastRoutine = ToastAlphaChangeProc();
				StartCoroutine(m_ToastRoutine);
			}
		}

		/// <summary>
		/// コンテンツ描画
		/// </summary>
		private void DrawContents(float screen_w, float screen_h)
		{
			int num = m_ContentsList.Count;

			// The panel starts 2 pixels below the last header rectangle, with 4-pixel margins on
			// the left and right and a 2-pixel margin at the bottom.
			Rect headerRect = m_LastHeaderRect;
			float top_w = headerRect.height + 2.0f;

			Rect rect = new Rect(4.0f, top_w, screen_w - 8, screen_h - (top_w + 2));
			GUILayout.BeginArea(rect);

			// The tab column is 80 pixels wide; the content area takes the rest of the width after
			// a 2-pixel gap.
			Rect area1 = new Rect(0, 0, 80.0f, rect.height);
			GUILayout.BeginArea(area1, new GUIStyle(GUI.skin.box));
			if (0 < num)
			{
				m_ScrollTab = GUILayout.BeginScrollView(m_ScrollTab);

				for (int i = 0; i < num; i++)
				{
					if (m_ContentsList[i].Visible)
					{
						GUI.contentColor = (i == m_SelectContentsIndex) ? Color.yellow : Color.white;
						if (GUILayout.Button(m_ContentsList[i].Name, GUILayout.Height(35.0f)))
						{
							m_SelectContentsIndex = i;
							m_ContentsList[m_SelectContentsIndex].Select();
						}
					}
					else if (i == m_SelectContentsIndex)
					{
						m_SelectContentsIndex = 0;
					}
				}
				
				GUILayout.EndScrollView();
			}
			GUILayout.EndArea();

			GUI.contentColor = Color.white;
			Rect area2 = new Rect(area1.width + 2.0f, 0, rect.width - area1.width - 2.0f, rect.height);
			GUILayout.BeginArea(area2, new GUIStyle(GUI.skin.box));
			// The bounds check covers an empty list, where index 0 is out of range.
			if ((0 <= m_SelectContentsIndex) && (m_SelectContentsIndex < num))
			{
				m_ContentsList[m_SelectContentsIndex].DrawContents(area2);
			}
			GUILayout.EndArea();

			GUILayout.EndArea();
		}

		/// <summary>
		/// トースト表示
		/// </summary>
		private void DrawToast(float screen_w, float screen_h)
		{
			if(null != m_ToastRoutine)
			{
				GUIContent content = new GUIContent(m_CurrentToastData.message);

				GUIStyle badge = new GUIStyle(GUI.skin.box);
				float minWidth = 0.0f;
				float maxWidth = 0.0f;
				// Using maxWidth sizes the box to the unwrapped text, and the height is calculated
				// at that same width.
				badge.CalcMinMaxWidth(content, out minWidth, out maxWidth);
				float height = badge.CalcHeight(content, maxWidth);

				Color pre = GUI.color;
				GUI.color = m_ToastColor;
				badge.stretchWidth = false;
				badge.fixedWidth = maxWidth;
				// The toast is centred at 85% of the screen height. If its bottom would go past
				// the screen, it is pinned 4 pixels above the bottom edge. For example, with a
				// screen height of 600 and a toast height of 200, the centre is 510, the bottom
				// would be 610, so p = 396.
				float y = screen_h * 0.85f;
				float x = screen_w / 2 - maxWidth / 2;
				float p = y - height / 2;
				if(screen_h < (y + height / 2))
				{
					p = screen_h - (height + 4);
				}

				Rect rect = new Rect(x, p , maxWidth, height );
				// The empty box is drawn twice and then once more with the text, which stacks the
				// translucent tint so the background is more opaque than a single draw.
				for(int i = 0 ; i < 2 ; ++i )
				{
					GUI.Label( rect, GUIContent.none, badge);
				}
				GUI.Label( rect, content, badge );

				GUI.color = pre;
			}
		}

		/// <summary>
		/// アルファ値変更コルーチン
		/// </summary>
		private IEnumerator ToastAlphaChangeProc()
		{
			// The coroutine fades in over 0.2 s, holds for the requested duration, then fades out
			// over 0.2 s. During a fade the alpha equals elapsed/duration, clamped by Mathf.Lerp,
			// so 0.1 s into the fade-in gives alpha 0.5.
			float duration = TOAST_FADE_TIME;
			float elapsed = 0.0f;
			while(elapsed < duration)
			{
				elapsed += Time.deltaTime;
				m_ToastColor.a = Mathf.Lerp(0, 1, 1.0f - (duration - elapsed) / duration);
				yield return null;
			}

			// A duration of zero or less skips the hold phase.
			duration = m_CurrentToastData.duration;
			elapsed = 0.0f;
			while(elapsed < duration)
			{
				elapsed += Time.deltaTime;
				yield return null;
			}

			duration = TOAST_FADE_TIME;
			elapsed = 0.0f;
			while(elapsed < duration)
			{
				elapsed += Time.deltaTime;
				m_ToastColor.a = Mathf.Lerp(1, 0, 1.0f - (duration - elapsed) / duration);
				yield return null;
			}

			// Clearing the routine stops DrawToast from drawing and lets Update start the next
			// queued toast.
			m_ToastRoutine = null;
		}

		/// <summary>
		/// 表示状態
		/// </summary>
		private bool m_Visible = false;

		/// <summary>
		/// コンテンツ選択インデックス
		/// </summary>
		private int m_SelectContentsIndex = 0;

		/// <summary>
		/// スクロールビュー
		/// </summary>
		private Vector2 m_ScrollTab = new Vector2();

		/// <summary>
		/// フレームレート
		/// </summary>
		private float m_FrameRate = 0;
		/// <summary>
		/// Number of frames counted since m_LastCheckTime; it resets to 0 each time the rate is
		/// recalculated.
		/// </summary>
		private int m_FrameCount = 0;

		/// <summary>
		/// フレームレート計測開始時刻
		/// </summary>
		private float m_LastCheckTime = 0;

		/// <summary>
		/// 最後さ作成したヘッダーレクト
		/// </summary>
		private Rect m_LastHeaderRect = new Rect();

		/// <summary>
		/// 表示要求中トースト情報リスト
		/// </summary>
		private List<ToastData> m_RequestToastList = new List<ToastData>();

		/// <summary>
		/// トースト表示用コルーチン
		/// </summary>
		private const float TOAST_FADE_TIME = 0.2f;
		/// <summary>
		/// Stays non-null for the whole fade-in, hold and fade-out, and DrawToast draws only while
		/// it is set.
		/// </summary>
		private IEnumerator m_ToastRoutine = null;
		private Color m_ToastColor = Color.white;

		/// <summary>
		/// 現在表示中のトースト情報
		/// </summary>
		private ToastData m_CurrentToastData;

		/// <summary>
		/// トースト情報
		/// </summary>
		private struct ToastData
		{
			public string message;
			public float duration;
		}
	}
}
