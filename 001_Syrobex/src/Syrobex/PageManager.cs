/*
 * Moves a Unity UI between named screens: whole pages (PageController) and the panels shown on
 * them (PanelController). Init flattens PageDisplayOptionSetting into a name-keyed option table,
 * and the static Open, NewOpen, AddOpen and Back helpers forward to the singleton instance. Each
 * call takes the process flag and runs OpenCore or BackPanelCore, which load prefabs
 * asynchronously, fade out, tear down the previous controllers, prepare and show the next ones,
 * record history and fade back in. A stack of HistoryData and the dicPrevPanel cache of live
 * panels by name let Back return to earlier panels without reloading them. Init must run before
 * any open, because an unknown name only logs a warning and ends the transition.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Syrobex
{
    /// <summary>
    /// ページ管理クラス
    /// 
    /// ・PageController はシーン単位
    /// ・PanelController はダイアログ等のモーダル画面単位
    /// </summary>
    public class PageManager : ContentsBehaviour<PageManager>
    {

        #region フェード関連
        /// <summary>
        /// Fade request passed to OpenCore and BackPanelCore. id picks the FadeBase child whose
        /// fadeId matches, and 0 means no fade (CreateFade returns null). param is forwarded to
        /// SetParamator only when id is 3.
        /// </summary>
        public struct FadeData
        {
            public int id;
            public int param;
        }

        /// <summary>
        /// CreateFade searches this object's children, inactive ones included, for FadeBase
        /// components the first time each id is asked for.
        /// </summary>
        [SerializeField, DisplayName("フェードのルートオブジェクト")] private GameObject m_FadeRoot = null;
        /// <summary>
        /// Maps a fade id to the FadeBase found under m_FadeRoot so later requests skip the
        /// hierarchy search. An entry is added only when a match is found, so an id with no
        /// matching child is searched again on every call.
        /// </summary>
        private Dictionary<int, FadeBase> m_CreatedFade = new Dictionary<int, FadeBase>();

        public TransitionComponent pageTransition;
        #endregion

        /// <summary>
        /// Navigation history. The top entry is the panel most recently pushed by a successful open
        /// or new back. Each entry keeps the option name used to open it, the main page it was
        /// added onto (if any) and its live controller.
        /// </summary>
        private Stack<HistoryData> history = new Stack<HistoryData>();
  
        Camera displayCamera = null;
        Canvas displayCanvas = null;

        /// <summary>
        /// Parent for loaded PageController prefabs. When left empty in the inspector, Init falls
        /// back to the canvas transform.
        /// </summary>
        [SerializeField]
        Transform rootTransform = null;

        /// <summary>
        /// 読み込み中の次のページコントローラー
        /// </summary>
        private PageController nextPageCtrl = null;

        /// <summary>
        /// メモリ解放済みフラグ
        /// </summary>
        private bool isMemoryReset = false;

        /// <summary>
        /// 前回のパネルキャッシュ
        /// </summary>
        private Dictionary<string, PanelController> dicPrevPanel = new Dictionary<string, PanelController>();
        
        /// <summary>
        /// 背景コントローラー
        /// </summary>
        [SerializeField, DisplayName("背景")] private BackGroundController backGround;

        #region セッター/ゲッター
        /// <summary>
        /// メイン画面を格納するルートの取得
        /// </summary>
        public Transform GetMainRootTransform()
        {
            return rootTransform;
        }
        /// <summary>
        /// 既に開いているページコントローラーの取得
        /// </summary>
        public PageController currentPageCtrl { set; get; }
        /// <summary>
        /// 既に開いているパネルコントローラーの取得
        /// </summary>
        public PanelController currentPanelCtrl { set; get; }
        /// <summary>
        /// 直前に開いていたパネルコントローラーの取得
        /// </summary>
        public PanelController GetPreBeforePanel
        {
            get
            {
                // Returns the top entry itself, which is the panel most recently pushed, not the
                // one below it. Stack.Peek throws InvalidOperationException when the history is
                // empty.
                HistoryData history = this.history.Peek();
                return history.ctrl;
            }
        }

        /// <summary>
        /// 戻るパネルコントローラーの取得
        /// </summary>
        public PanelController GetBeforePanel
        {
            get
            {
                if (0 < history.Count)
                {
                    // Pops the top only to look beneath it, then pushes it back so the stack ends
                    // unchanged. For example, with [A, B] (B on top) this returns A; with only [A]
                    // it falls back to A itself.
                    var prevHistory = history.Pop();
                    var nextHistory = 0 < history.Count ? history.Peek() : prevHistory;
                    history.Push(prevHistory);

                    return nextHistory.ctrl;
                }
                return null;
            }
        }

        /// <summary>
        /// 直前に開いていたパネルコントローラーの名前の取得
        /// </summary>
        public string GetPreBeforePanelName
        {
            get
            {
                // Name of the top entry, the same entry GetPreBeforePanel returns. It throws on an
                // empty history like Peek does.
                var history = this.history.Peek();
                return history.name;
            }
        }
        /// <summary>
        /// 戻るパネルコントローラーの名前の取得
        /// </summary>
        public string GetBeforePanelName
        {
            get
            {
                if (0 < history.Count)
                {
                    // Same pop, peek and push-back trick as GetBeforePanel, but returns the
                    // entry's option name, and string.Empty when the history is empty.
                    var prevHistory = history.Pop();
                    var nextHistory = 0 < history.Count ? history.Peek() : prevHistory;
                    history.Push(prevHistory);

                    return nextHistory.name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 読み込みエラーフラグ
        /// </summary>
        public bool isError { set; get; }
        #endregion

        /// <summary>
        /// フェードデータ生成
        /// </summary>
        public static FadeData CreateFadeData(int id = 0, int param = 0)
        {
            // Builds a FadeData by value. Both fields default to 0, which CreateFade treats as no
            // fade.
            FadeData fade;
            fade.id = id;
            fade.param = param;
            return fade;
        }

        /// <summary>
        /// Chosen whenever a caller passes isTransition = true, and notFade whenever it passes
        /// false. Both start as all-zero structs, so before InitFade runs (through Init)
        /// defaultFade also yields no fade.
        /// </summary>
        FadeData defaultFade = new FadeData();
        FadeData notFade = new FadeData();
        
        void InitFade()
        {
            // 標準フェード
            defaultFade.id = 3;

            // フェードなし
            notFade.id = 0;
        }

        /// <summary>
        /// Must run once before any page is opened, because OpenCore and BackPanelCore look every
        /// name up in m_CacheOption, which only this method fills.
        /// </summary>
        public void Init(Camera camera, Canvas canvas)
        {
            this.displayCamera = camera;
            this.displayCanvas = canvas;
            
            InitFade();
   
            if (null == rootTransform)
            {
                // Init uses the canvas passed in as the fallback parent for loaded pages.
                rootTransform = displayCanvas.transform;
            }

     
            // Flattens every group's options into m_CacheOption keyed by option name. If two
            // options share a name, the first one added wins and later ones are skipped silently.
            // Each entry keeps its group so a Sub option can find its group's Main page.
            var optSetting = SyrobexScriptableObject<PageDisplayOptionSetting>.Instance;
            foreach (var _group in optSetting.groups)
            {
                foreach (var _opt in _group.options)
                {
                    var groupData = new CacheData();
                    groupData.group = _group;
                    groupData.option = _opt;
                    if (!m_CacheOption.ContainsKey(_opt.name))
                    {
                        m_CacheOption.Add(_opt.name, groupData);
                    }
                }
            }

        }

        /// <summary>
        /// Starts a fresh navigation: history and cached panels are cleared before the open, so the
        /// opened panel becomes the only history entry. While another transition holds the process
        /// flag the call is dropped, not queued.
        /// </summary>
        public void NewOpenPage(string pageName, bool isTransition = true, bool add = false, params object[] args)
        {
            if (isProcess)
            {
                return;
            }
            // The flag is taken before the coroutine starts, so a second call in the same frame is
            // rejected. OpenCore releases it with ProcessDecrement when it completes, and also on
            // its unknown-page and load-error exits.
            ProcessIncrement();
            ResetHistory();

            StartCoroutine(OpenCore(pageName, isTransition ? defaultFade : notFade, add, args));
        }

        /// <summary>
        /// Same as the overload above, but with an explicit FadeData instead of the default or no
        /// fade.
        /// </summary>
        public void NewOpenPage(string pageName, FadeData fade, bool add = false, params object[] args)
        {
            if (isProcess)
            {
                return;
            }
            ProcessIncrement();
            ResetHistory();

            StartCoroutine(OpenCore(pageName, fade, add, args));
        }

        /// <summary>
        /// Pops every entry, drops its dicPrevPanel cache entry and destroys its panel object. The
        /// current panel is spared because it is still on screen. Instead it is marked
        /// isReserveDestory, and OpenCore then destroys it once the new panel has appeared (the
        /// check at its isDestroy step).
        /// </summary>
        void ResetHistory()
        {
            while (history.Count > 0)
            {
                var history = this.history.Pop();
                var name = history.name;
                var ctrl = history.ctrl;
                if (dicPrevPanel.ContainsKey(name))
                {
                    dicPrevPanel.Remove(name);
                }
                if (null != ctrl && ctrl != currentPanelCtrl)
                {
                    GameObject.Destroy(ctrl.gameObject);
                }
            }
            if (null != currentPanelCtrl)
            {
                currentPanelCtrl.isReserveDestory = true;
            }
            history.Clear();
        }

        /// <summary>
        /// Reopens the top history entry by its name. The entry and its cache slot are removed
        /// first, so OpenCore loads a new instance instead of reusing the cached one. It then
        /// pushes a new entry because the new panel differs from currentPanelCtrl. Stack.Pop throws
        /// when the history is empty.
        /// </summary>
        public void ReOpenPage(bool isTransition, bool add, params object[] args)
        {
            var history = this.history.Pop();
            var name = history.name;
            var ctrl = history.ctrl;
            if (dicPrevPanel.ContainsKey(name))
            {
                dicPrevPanel.Remove(name);
            }
            // Marking the current panel makes OpenCore destroy it, rather than disable it, after
            // the reloaded instance appears.
            if (null != currentPanelCtrl)
            {
                currentPanelCtrl.isReserveDestory = true;
            }

            StartCoroutine(OpenCore(history.name, isTransition ? defaultFade : notFade, add, args));

        }

        /// <summary>
        /// Abandons whatever transition is running by stopping all coroutines on this behaviour,
        /// including WaitFading waits. It destroys both the half-loaded and the current page,
        /// forgets the current controllers and history, and then opens pageName. The process flag
        /// is not checked.
        /// </summary>
        public void ForceOpenPage(string pageName, bool isTransition, bool add, params object[] args)
        {
            StopAllCoroutines();
            if (null != nextPageCtrl) GameObject.Destroy(nextPageCtrl.gameObject);
            if (null != currentPageCtrl) GameObject.Destroy(currentPageCtrl.gameObject);
            currentPageCtrl = null;
            currentPanelCtrl = null;
            history.Clear();
            StartCoroutine(OpenCore(pageName, isTransition ? defaultFade : notFade, add, args));
        }

        /// <summary>
        /// Opens on top of the existing history. Unlike NewOpenPage, earlier entries and cached
        /// panels are kept so Back can return to them.
        /// </summary>
        public void OpenPage(string pageName, bool isTransition = true, bool add = false, params object[] args)
        {
            if (isProcess)
            {
                return;
            }
            ProcessIncrement();

            StartCoroutine(OpenCore(pageName, isTransition ? defaultFade : notFade, add, args));
        }

        /// <summary>
        /// Same as OpenPage above with an explicit FadeData. add = true records the current page
        /// name in the history entry (see AddOpen).
        /// </summary>
        public void OpenPage(string pageName, FadeData fade, bool add, params object[] args)
        {
            if (isProcess)
            {
                return;
            }
            ProcessIncrement();

            StartCoroutine(OpenCore(pageName, fade, add, args));
        }


        /// <summary>
        /// ページ遷移処理本体
        /// </summary>
        /// <param name="pageName">開くページ名</param>
        /// <param name="fadeData">使用するフェード</param>
        /// <param name="add">現在のページに加算表示するか</param>
        /// <param name="args">パネルへ渡す引数</param>
        private IEnumerator OpenCore(string pageName, FadeData fadeData, bool add, params object[] args)
        {

            // Hides the tutorial navigation and cover before the screen changes.
            if(TutorialManager.isTutorial)
            {
                if(ContentsBehaviour<TutorialManager>.Instance != null)
                {
                    ContentsBehaviour<TutorialManager>.Instance.HideNavigation(true);
                    ContentsBehaviour<TutorialManager>.Instance.HideCover(true);
                }
            }

            // Cleared so the memory cleanup step further down runs exactly once for this
            // transition.
            isMemoryReset = false;
            // An unknown name aborts before anything is loaded or torn down and releases the
            // process flag.
            var nextOption = (m_CacheOption.ContainsKey(pageName)) ? m_CacheOption[pageName].option : null;
            if (null == nextOption)
            {
                AppDebug.LogWarning("指定されたページは存在しません " + pageName, "Develop");
                ProcessDecrement();
                yield break;
            }

            // Stays null unless a page has to be loaded, so a Sub open on the already shown page
            // touches only the panel.
            nextPageCtrl = null;
            PanelController nextPanelCtrl = null;

            // Snapshots of what is on screen now. They are handed to the disappear and destroy
            // steps after the new controllers replace the current ones.
            var prevPageCtrl = currentPageCtrl;
            var prevPanelCtrl = currentPanelCtrl;
            var newPage = false;

            // Tells NextAppearIE whether to destroy the previous page or panel instead of just
            // disabling the previous panel.
            var isDestroy = false;
            // Panels are parented under the current page's panelParent unless a new page is
            // loaded, in which case the load callback repoints this variable.
            Transform pageTransform = (null != currentPageCtrl) ? currentPageCtrl.panelParent : null;

            // Non-empty only for add opens, which makes the pushed HistoryData report isAdd.
            var addPageName = string.Empty;

            switch (nextOption.pageType)
            {
                case PageDisplayOption.PageType.Main:
                    // Load is asynchronous. nextPageCtrl and pageTransform are filled in by the
                    // callback, which is waited for below.
                    PrefabBehaviour.Load<PageController>(new PageDisplayOption(nextOption), rootTransform, (_view) =>
                    {
                        nextPageCtrl = _view;
                        pageTransform = nextPageCtrl.panelParent;
                    });
                    newPage = true;
                    isDestroy = true;
                    // Cached panels belong to the page being replaced, so the cache is emptied. A
                    // Main option loads only a page, and nextPanelCtrl stays null.
                    dicPrevPanel.Clear();
                    while (null == nextPageCtrl)
                    {
                        yield return null;
                    }
                    break;
                case PageDisplayOption.PageType.Sub:
                    if (add)
                    {
                        // Add mode keeps the current page and records its name. It needs a current
                        // page, because prevPageCtrl is dereferenced.
                        addPageName = prevPageCtrl.pageDispOpt.pageName;
                    }
                    else
                    {
                        // Finds the first Main option in the same group and loads that page only
                        // if it is not the one already shown. For example, with a group {M (Main),
                        // S (Sub)} and page M on screen, opening S reuses M; with another page on
                        // screen, M is loaded first and S's panel goes under it. The break stops
                        // after the first Main option either way.
                        foreach (var _opt in m_CacheOption[pageName].group.options)
                        {
                            if (PageDisplayOption.PageType.Main == _opt.pageType)
                            {
                                if (null == prevPageCtrl || prevPageCtrl.pageDispOpt.pageName != _opt.name)
                                {
                                    PrefabBehaviour.Load<PageController>(new PageDisplayOption(_opt), rootTransform, (_view) =>
                                    {
                                        nextPageCtrl = _view;
                                        pageTransform = nextPageCtrl.panelParent;
                                    });
                                    newPage = true;
                                    isDestroy = true;
                                    dicPrevPanel.Clear();
                                    while (null == nextPageCtrl)
                                    {
                                        yield return null;
                                    }
                                }
                                break;
                            }
                        }
                    }

                    // A panel still cached from an earlier open is reused as is. No load happens,
                    // and the isDestroy checks below are skipped.
                    if (dicPrevPanel.ContainsKey(nextOption.name))
                    {
                        nextPanelCtrl = dicPrevPanel[nextOption.name];
                    }
                    else
                    {
                        // Loads the panel under pageTransform, which by now points at the new
                        // page's panelParent if a page was loaded above.
                        PrefabBehaviour.Load<PanelController>(new PanelDisplayOption(nextOption), pageTransform, (_view) =>
                        {
                            nextPanelCtrl = _view;
                        });

                        while (null == nextPanelCtrl)
                        {
                            yield return null;
                        }

                        // Opening a panel with the same panelName as the current one means the old
                        // instance is destroyed after the new one appears.
                        if((null != prevPanelCtrl && prevPanelCtrl.panelDispOpt.panelName == nextPanelCtrl.panelDispOpt.panelName))
                        {
                            isDestroy = true;
                        }

                        // Honors the destroy reservation set by ResetHistory or ReOpenPage when no
                        // page swap already forces destruction.
                        if(!newPage && null != currentPanelCtrl && currentPanelCtrl.isReserveDestory)
                        {
                            isDestroy = true;
                        }
                    }
                    break;
            }

            //リソースマスタの更新・OTAチェック
            if ((TutorialManager.isTutorial == false) && (nextPanelCtrl != null) && (nextPanelCtrl.isCheckDownload == true) && (ResourceDataPack.instance.needDownloadResourceMaster == true))
            {
                bool isLooping = true;
                BtnOption decide = BtnOption.GetDone(() =>
                {
                    isLooping = false;
                });

                BtnOption cancel = BtnOption.GetCancel(() =>
                {
                    isLooping = false;
                });

                ModalMonoManager.OpenSystemMessageModal(string.Empty, "データの更新があります。\nタイトルへ戻ります。", BTN_TYPE.DONE, decide, cancel, TextAnchor.MiddleCenter, 5);
                while (isLooping)
                {
                    yield return null;
                }

                AppManager.Reboot("TITLE", null);

                GameObject.Destroy(nextPanelCtrl.gameObject);
                yield break;
            }
            // The next controllers are passed so the fader can be configured for them. A FadeData
            // id of 0 yields null, and every fade wait below is then skipped.
            var fade = this.CreateFade(
                fadeData.id,
                fadeData.param,
                nextPageCtrl,
                nextPanelCtrl
            );

            // Fades out only if the fader is not already out, and polls each frame until IsFading
            // clears.
            if (null != fade && fade.isOUT == false)
            {
                fade.FadeOut();
                while (fade.IsFading)
                {
                    yield return null;
                }
            }
            // Runs even for a panel reused from dicPrevPanel, so a reused panel is reinitialized
            // and receives the new args.
            if (nextPanelCtrl != null)
            {
                nextPanelCtrl.InitializeOnlyOpen();
                nextPanelCtrl.SetArgument(args);
            }

            // Selects the cache kind by whether a whole page is being replaced. ResetOldCache with
            // the same kind is called only after the previous objects have finished disappearing.
            Cache.SwitchCache( newPage ? Cache.CACHE_TYPE.PAGE : Cache.CACHE_TYPE.PANEL );

            // The previous page is passed only when a new page replaces it. Otherwise only the
            // previous panel disappears.
            yield return PrevDisappearIE(prevPanelCtrl, newPage ? prevPageCtrl : null);

            Cache.ResetOldCache( newPage ? Cache.CACHE_TYPE.PAGE : Cache.CACHE_TYPE.PANEL );

            // リソース読み込み前にキャッシュを消しておきます(クロスフェード中に処理したいため)
            if(!isMemoryReset)
            {
                // Guarded by isMemoryReset so cleanup happens at most once per transition, after
                // the old screen has disappeared and before the next one loads its resources.
                // Garbage collection is added only for page changes. isHoldResetMemory stays set
                // until the history push further down.
                ContentsBehaviour<AppManager>.Instance.MemoryCleanCache(false);
                ContentsBehaviour<AppManager>.Instance.MemoryUnloadUnusedAssets(false);

                // ページが変わるときは明示的にGCを実行する
                if (newPage)
                {
                    ContentsBehaviour<AppManager>.Instance.MemoryGCCollect(false);
                }
                isMemoryReset = true;
                AppManager.isHoldResetMemory = true;
            }

            // Runs the page and panel preparation, resource preload and instantiation. Any
            // controller error sets isError and ends it early.
            yield return NextPrepIE(nextPanelCtrl, nextPageCtrl, fade != null);

            // On a prepare failure the new page object is destroyed. For page changes the previous
            // page, which has already disappeared, is destroyed too, and BackPanel starts a back
            // transition, which is possible because the process flag was released just before.
            if (isError)
            {
                ProcessDecrement();
                if (null != nextPageCtrl)
                {
                    nextPageCtrl.ViewErrorApper();
                    GameObject.Destroy(nextPageCtrl.gameObject);
                }
                nextPageCtrl = null;
                isError = false;
                if (newPage)
                {
                    if (prevPageCtrl != null)
                    {
                        GameObject.Destroy(prevPageCtrl.gameObject);
                        nextPageCtrl = null;
                    }
                    BackPanel();
                }
                yield break;
            }

            // Current controllers change only after preparation succeeded. A Sub open on the same
            // page leaves currentPageCtrl as it was.
            if (null != nextPageCtrl)
            {
                currentPageCtrl = nextPageCtrl;
            }
            if (null != nextPanelCtrl)
            {
                currentPanelCtrl = nextPanelCtrl;
                if (!newPage)
                {
                    // The previous panel's name is recorded only when the page stays the same. A
                    // new page starts with an unset beforePanelName.
                    currentPanelCtrl.beforePanelName = ((null != prevPanelCtrl) ? prevPanelCtrl.panelDispOpt.panelName : string.Empty);
                }
            }

            if (newPage)
            {
                // The background follows the newly loaded page's option.
                DisplayBackground(currentPageCtrl.backGroundOption);
            }


            if (null != currentPageCtrl)
            {
                currentPageCtrl.UpdatePanel(nextPanelCtrl);
            }

            // Shows the new page and panel, then destroys or disables the previous ones according
            // to isDestroy.
            yield return NextAppearIE(nextPanelCtrl, prevPanelCtrl, nextPageCtrl, newPage ? prevPageCtrl : null, fade != null, isDestroy);


            if (isError)
            {
                ProcessDecrement();
                if (null != nextPageCtrl)
                {
                    nextPageCtrl.ViewErrorApper();
                    GameObject.Destroy(nextPageCtrl.gameObject);
                }
                nextPageCtrl = null;
                isError = false;
                if (newPage)
                {
                    if (prevPageCtrl != null)
                    {
                        GameObject.Destroy(prevPageCtrl.gameObject);
                        nextPageCtrl = null;
                    }
                    BackPanel();
                }
                yield break;
            }

            // Nothing is pushed for a Main-only open (no panel), or when the panel shown is the
            // same object as before. The cache entry is keyed by the option name so a later open
            // of that name reuses the live panel.
            if (null != nextPanelCtrl)
            {
                if (prevPanelCtrl != nextPanelCtrl)
                {
                    history.Push(new HistoryData(pageName, addPageName, nextPanelCtrl));
                }
                if (!dicPrevPanel.ContainsKey(nextOption.name))
                {
                    dicPrevPanel.Add(nextOption.name, nextPanelCtrl);
                }
            }

            // Clears the hold set by the memory cleanup step once the new panel is recorded.
            if(AppManager.isHoldResetMemory)
            {
                AppManager.isHoldResetMemory = false;
            }

            // Fades back in only if the fader is not already in, then releases the process flag as
            // the last step.
            if (null != fade && fade.isIN == false)
            {
                fade.FadeIn();
                while (fade.IsFading)
                {
                    yield return null;
                }
            }
            ProcessDecrement();
        }




        /// <summary>
        /// 1つ前に戻る
        /// </summary>
        public bool BackPanel()
        {
            // Always returns true, even when the inner call is rejected because a transition is
            // running.
            BackPanel(true);
            return true;
        }

        /// <summary>
        /// An empty name means "step back through history" in BackPanelCore. Returns false without
        /// doing anything while a transition holds the process flag.
        /// </summary>
        public bool BackPanel(bool isTransition, params object[] args)
        {
            if (isProcess)
            {
                return false;
            }
            ProcessIncrement();
            StartCoroutine(BackPanelCore(string.Empty, isTransition ? defaultFade : notFade, args));

            return true;
        }
        /// <summary>
        /// Same as above with an explicit FadeData.
        /// </summary>
        public bool BackPanel(FadeData fade, params object[] args)
        {
            if (isProcess)
            {
                return false;
            }
            ProcessIncrement();
            StartCoroutine(BackPanelCore(string.Empty, fade, args));

            return true;
        }
        /// <summary>
        /// A non-empty name jumps back to that panel: to the cached instance if one exists
        /// (trimming history above it), otherwise opening it as a new entry.
        /// </summary>
        public bool BackPanel(string name, bool isTransition, params object[] args)
        {
            if (isProcess)
            {
                return false;
            }
            ProcessIncrement();
            StartCoroutine(BackPanelCore(name, isTransition ? defaultFade : notFade, args));

            return true;
        }

        private IEnumerator BackPanelCore(string name, FadeData fadeData, params object[] args)
        {
            // The body starts on the frame after the call.
            yield return null;

            // Set to true here, so this method's memory cleanup step is skipped unless an OpenCore
            // started in the meantime has cleared the flag.
            isMemoryReset = true;

            // The current panel's entry is removed before the target is chosen. The entry now on
            // top (if any) is the candidate target.
            HistoryData prevHistoryData = (history.Count > 0) ? history.Pop() : null;
            HistoryData nextHistoryData = null;
            nextPageCtrl = null;
            var prevPageCtrl = currentPageCtrl;
            PanelController prevPanelCtrl = null;
            PanelController nextPanelCtrl = null;

            bool isNewOpen = false;
            string nextName = string.Empty;
            AppDebug.Log("BackPanel:" + name + "/" + fadeData.id, "Develop");
            // 戻り先が無かったのでHOMEに戻す
            if (1 >= history.Count && string.IsNullOrEmpty(name))
            {
                // With at most one entry left and no name, that entry is the target. Peek on an
                // empty stack throws, and the catch turns that into null, which sends the user to
                // "HOME_TOP". Example: [A, B] pops B and targets A; [B] pops B and targets
                // HOME_TOP.
                prevPanelCtrl = (null != prevHistoryData) ? prevHistoryData.ctrl : null;
                try
                {
                    nextHistoryData = history.Peek();
                }
                catch
                {
                    nextHistoryData = null;
                }

                if (null == nextHistoryData)
                {
                    AppDebug.Log("戻り先が無かったのでHOMEに戻します", "Develop");
                    nextName = "HOME_TOP";
                }
                else
                {
                    nextName = nextHistoryData.name;
                }
            }
            else
            {
                // Reached when more than one entry remains or a name was given.
                prevPanelCtrl = (null != prevHistoryData) ? prevHistoryData.ctrl : null;
                if (string.IsNullOrEmpty(name))
                {
                    if (null != prevHistoryData)
                    {
                        // When the popped entry was an add entry, top entries whose controller has
                        // been destroyed (Unity's == null) or whose name equals the popped one are
                        // discarded until a usable one is found or one entry remains. Otherwise
                        // the top entry is taken on the first pass.
                        do
                        {
                            nextHistoryData = history.Peek();
                            if (prevHistoryData.isAdd)
                            {
                                if (nextHistoryData.ctrl == null || nextHistoryData.ctrl.gameObject == null || prevHistoryData.name == nextHistoryData.name)
                                {
                                    history.Pop();
                                    nextHistoryData = null;
                                }
                            }
                        } while (nextHistoryData == null && history.Count > 1);
                    }

                    if (null == nextHistoryData)
                    {
                        AppDebug.Log("戻り先が無かったのでHOMEに戻します", "Develop");
                        nextName = "HOME_TOP";
                    }
                    else
                    {
                        nextName = nextHistoryData.name;
                    }
                }
                else
                {
                    if (dicPrevPanel.ContainsKey(name))
                    {
                        // The cached panel's panelName is what gets compared with history names
                        // below, so it is expected to equal the option name the entry was pushed
                        // under.
                        nextPanelCtrl = dicPrevPanel[name];
                        nextName = nextPanelCtrl.panelDispOpt.panelName;

                        // 指定したパネルが履歴にあれば、そこまでスタックしたパネルを削除する

                        var isDel = false;
                        foreach (var h in history)
                        {
                            if (h.name == nextName)
                            {
                                isDel = true;
                                break;
                            }
                        }
                        // Entries above the named panel are popped, uncached and destroyed. The
                        // isDel scan ensures the while loop's Peek stops at a matching entry
                        // instead of emptying the stack.
                        if (isDel)
                        {
                            while (history.Peek().name != nextName)
                            {
                                var history = this.history.Pop();
                                var name2 = history.name;
                                var ctrl = history.ctrl;
                                if (dicPrevPanel.ContainsKey(name2))
                                {
                                    dicPrevPanel.Remove(name2);
                                }

                                // ページ時にハードウェアバックするとエラー起こすので破棄
                                GameObject.Destroy(ctrl.gameObject);
                            }
                            nextHistoryData = history.Peek();
                        }
                    }
                    else
                    {
                        // Not cached: the named option is opened as a new panel and pushed at the
                        // end, unless the load callback repurposes the top entry.
                        isNewOpen = true;
                        nextName = name;
                    }
                }


            }
            AppDebug.Log("Back Panel " + nextName + "/" + history.Count, "Develop");
            // An unknown target ends the coroutine and releases the process flag. The entry popped
            // above is not pushed back.
            var nextOption = (m_CacheOption.ContainsKey(nextName)) ? m_CacheOption[nextName].option : null;
            if (null == nextOption)
            {
                ProcessDecrement();
                yield break;
            }


            // Panels load under the current page unless a page change repoints this in a load
            // callback.
            Transform pageTransform = (null != prevPageCtrl) ? prevPageCtrl.panelParent : null;
            bool newPage = false;
            switch (nextOption.pageType)
            {
                case PageDisplayOption.PageType.Main:
                    // The target is itself a Main page. The page is loaded, and a panel built from
                    // the same option is then loaded below because nextPanelCtrl stays null.
                    PrefabBehaviour.Load<PageController>(new PageDisplayOption(nextOption), rootTransform, (_view) =>
                    {
                        nextPageCtrl = _view;
                        pageTransform = nextPageCtrl.panelParent;
                    });
                    newPage = true;
                    break;
                case PageDisplayOption.PageType.Sub:
                    // ページを加算表示しているか
                    if (null != prevHistoryData && prevHistoryData.isAdd)
                    {
                        // The popped entry was added onto the current page, so going back shows
                        // the target's existing controller without loading a page.
                        if (null != nextHistoryData)
                        {
                            nextPanelCtrl = nextHistoryData.ctrl;
                        }
                    }
                    else
                    {
                        var oldPage = (null != prevPageCtrl) ? prevPageCtrl.pageDispOpt.pageName : string.Empty;
                        // ページを加算表示しているメインページに戻ろうとしている
                        if (null != nextHistoryData && nextHistoryData.isAdd)
                        {
                            nextName = nextHistoryData.page;
                        }


                        foreach (var _opt in m_CacheOption[nextName].group.options)
                        {
                            if (PageDisplayOption.PageType.Main == _opt.pageType)
                            {
                                // Same Main page as now: the target's controller is reused (null
                                // means it is loaded below) under the current page.
                                if (oldPage == _opt.name)
                                {
                                    nextPanelCtrl = (null != nextHistoryData) ? nextHistoryData.ctrl : null;
                                    pageTransform = prevPageCtrl.panelParent;
                                }
                                else
                                {
                                    // Different Main page: that page is loaded, the panel cache is
                                    // cleared, and history is unwound to the right entry first.
                                    newPage = true;
                                    PageDisplayOptionSetting.PageOption newPageOption = _opt;

                                    dicPrevPanel.Clear();
                                    // 適切なメインページまで戻る
                                    do
                                    {
                                        // While more than one entry remains, the top is popped. It
                                        // becomes the target only if the entry below it belongs to
                                        // a different Main page than _opt, and is then pushed
                                        // back; otherwise it is discarded. Example: [P1, Q1, Q2,
                                        // Q3] with Q* on page Q discards Q3 and Q2 and targets Q1.
                                        // With one entry left its option (or its backName
                                        // redirect) is used, and with none "HOME_TOP" on the
                                        // "HOME" page.
                                        HistoryData history = null;
                                        PanelController ctrl = null;
                                        // 1 のときは「戻るなら 0個の状態になる」コード
                                        if (1 >= this.history.Count)
                                        {
                                            if (null == nextOption)
                                            {
                                                if (this.history.Count == 1)
                                                {
                                                    // 戻れるならスタックから戻る
                                                    history = this.history.Peek();
                                                    ctrl = history.ctrl;
                                                    nextName = ctrl.panelDispOpt.panelName;
                                                    nextOption = m_CacheOption[nextName].option;
                                                    if (!string.IsNullOrEmpty(nextOption.backName))
                                                    {
                                                        nextOption = m_CacheOption[nextOption.backName].option;
                                                    }

                                                }
                                                else
                                                {
                                                    // 戻り先が無かったのでHOMEに戻る判定を作る
                                                    AppDebug.Log("戻り先が無かったのでHOMEに戻します", "Develop");
                                                    nextName = "HOME_TOP";
                                                    newPageOption = m_CacheOption["HOME"].option;
                                                    nextOption = m_CacheOption[nextName].option;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            nextOption = null;
                                            history = this.history.Pop();
                                            ctrl = history.ctrl;
                                            nextName = ctrl.panelDispOpt.panelName;

                                            var peekHistory = this.history.Peek();
                                            var peekOption = FindMainPageOption(peekHistory.name);
                                            if (peekOption.name != _opt.name)
                                            {

                                                nextOption = m_CacheOption[nextName].option;

                                                this.history.Push(history);
                                            }

                                        }
                                    } while (null == nextOption);

                                    PrefabBehaviour.Load<PageController>(new PageDisplayOption(newPageOption), rootTransform, (_view) =>
                                    {
                                        nextPageCtrl = _view;
                                        pageTransform = nextPageCtrl.panelParent;
                                    });
                                }
                                break;
                            }
                        }
                    }
                    break;
            }
            // ページ読み込み終わり 





            if (newPage)
            {
                // Waits for the page first so pageTransform already points at the new page's
                // panelParent before the panel load below.
                while (null == nextPageCtrl)
                {
                    yield return null;
                }
            }
            if (null == nextPanelCtrl)
            {
                // Rebuilds the target panel when no live controller was found, under
                // pageTransform.
                PrefabBehaviour.Load<PanelController>(new PanelDisplayOption(nextOption), pageTransform, (_view) =>
                {
                    nextPanelCtrl = _view;

                    // The panel was rebuilt rather than taken from the cache. The top history
                    // entry, unless it belongs to another panel than a named back's, is repointed
                    // at the new instance, and isNewOpen is cleared so no duplicate entry is
                    // pushed at the end.
                    if (history.Count > 0 && (!isNewOpen || history.Peek().name == nextName))
                    {
                        var his = history.Peek();
                        his.ctrl = nextPanelCtrl;
                        his.name = nextPanelCtrl.panelDispOpt.panelName;
                        isNewOpen = false;
                    }
                }, Cache.CACHE_TYPE.PANEL, (string)null);

                while (null == nextPanelCtrl)
                {
                    yield return null;
                }
            }


            if (nextPanelCtrl != null)
            {
                // Only named backs reinitialize the panel. A plain back hands over the args and
                // keeps the panel's existing state.
                if (!string.IsNullOrEmpty(name))
                {
                    nextPanelCtrl.InitializeOnlyOpen();
                }
                nextPanelCtrl.SetArgument(args);
            }

            // Fade setup, fade out, cache switching and disappearing mirror OpenCore, so the same
            // ordering rules apply.
            var fade = this.CreateFade(
                fadeData.id,
                fadeData.param,
                nextPageCtrl,
                nextPanelCtrl
            );

            if (null != fade && fade.isOUT == false)
            {
                fade.FadeOut();
                while (fade.IsFading)
                {
                    yield return null;
                }
            }

            Cache.SwitchCache( newPage ? Cache.CACHE_TYPE.PAGE : Cache.CACHE_TYPE.PANEL );

            yield return PrevDisappearIE(prevPanelCtrl, newPage ? prevPageCtrl : null);

            Cache.ResetOldCache( newPage ? Cache.CACHE_TYPE.PAGE : Cache.CACHE_TYPE.PANEL );

            // リソース読み込み前にキャッシュを消しておきます(クロスフェード中に処理したいため)
            if(!isMemoryReset)
            {
                // Normally skipped, because isMemoryReset was set at the start of this coroutine.
                // isHoldResetMemory is therefore usually not raised on back transitions.
                ContentsBehaviour<AppManager>.Instance.MemoryCleanCache(false);
                ContentsBehaviour<AppManager>.Instance.MemoryUnloadUnusedAssets(false);

                // ページが変わるときは明示的にGCを実行する
                if (newPage)
                {
                    ContentsBehaviour<AppManager>.Instance.MemoryGCCollect(false);
                }
                isMemoryReset = true;
                AppManager.isHoldResetMemory = true;
            }

            yield return NextPrepIE(nextPanelCtrl, nextPageCtrl, fade != null);

            // A prepare failure destroys the new page and starts another back step. The previous
            // page is left alone here.
            if (isError)
            {
                ProcessDecrement();
                isError = false;
                if (null != nextPageCtrl)
                {
                    GameObject.Destroy(nextPageCtrl.gameObject);
                }
                nextPageCtrl = null;
                BackPanel();
                yield break;
            }

            if (null != nextPageCtrl)
            {
                currentPageCtrl = nextPageCtrl;
            }
            if (null != nextPanelCtrl)
            {
                currentPanelCtrl = nextPanelCtrl;
                // Unlike OpenCore, the previous panel's name is recorded on every back, page
                // change or not.
                currentPanelCtrl.beforePanelName = ((null != prevPanelCtrl) ? prevPanelCtrl.panelDispOpt.panelName : string.Empty);
            }


            if (newPage)
            {
                DisplayBackground(currentPageCtrl.backGroundOption);
            }

            // The previous panel is dropped from the cache because NextAppearIE is called with
            // isDestroy = true below. That destroys it, or the previous page that holds it.
            if (null != prevPanelCtrl)
            {
                var pname = prevPanelCtrl.panelDispOpt.panelName;
                if (dicPrevPanel.ContainsKey(pname))
                {
                    dicPrevPanel.Remove(pname);
                }
            }


            if (null != currentPageCtrl)
            {
                currentPageCtrl.UpdatePanel(nextPanelCtrl);
            }

            yield return NextAppearIE(nextPanelCtrl, prevPanelCtrl, nextPageCtrl, newPage ? prevPageCtrl : null, fade != null, true);

            // An appear failure just starts another back step after releasing the process flag.
            if (isError)
            {
                ProcessDecrement();
                isError = false;
                BackPanel();
                yield break;
            }

            if (isNewOpen)
            {
                // The entry is added only when a named back loaded a new panel that the load
                // callback did not already attach to the top entry.
                history.Push(new HistoryData(nextName, string.Empty, nextPanelCtrl));
                if (!dicPrevPanel.ContainsKey(nextName))
                {
                    dicPrevPanel.Add(nextName, nextPanelCtrl);
                }
            }
           
            if (AppManager.isHoldResetMemory)
            {
                AppManager.isHoldResetMemory = false;
            }

            if (null != fade && fade.isIN == false)
            {
                fade.FadeIn();
                while (fade.IsFading)
                {
                    yield return null;
                }
            }
            ProcessDecrement();
        }


        #region 消滅処理
        /// <summary>
        /// Runs the previous panel's disappear, then the previous page's. The first controller
        /// reporting isError sets the manager's isError and stops, so the page step is skipped when
        /// the panel failed.
        /// </summary>
        private IEnumerator PrevDisappearIE(PanelController prevPanelCtrl, PageController prevPageCtrl)
        {

            if (null != prevPanelCtrl)
            {
                yield return prevPanelCtrl.DisappearPrefab();
                if (prevPanelCtrl.isError)
                {
                    isError = true;
                    yield break;
                }
            }
            if (null != prevPageCtrl)
            {
                yield return prevPageCtrl.DisappearPrefab();
                if (prevPageCtrl.isError)
                {
                    isError = true;
                    yield break;
                }
            }
        }
        #endregion

        #region 生成処理
        /// <summary>
        /// 次項目の生成処理
        /// </summary>
        private IEnumerator NextPrepIE(PanelController nextPanelCtrl, PageController nextPageCtrl, bool isTransition, CoroutineChecker myCoroutineChecker = null)
        {

            // Order matters: page prep, then panel AppearSetting and prep. After one frame comes
            // the optional resource preload, then page and panel instantiation. Each controller
            // error sets isError and ends the coroutine.
            if (null != nextPageCtrl)
            {
                yield return nextPageCtrl.PrepPrefab();
                if (nextPageCtrl.isError)
                {
                    isError = true;
                    yield break;
                }
            }
            if (null != nextPanelCtrl)
            {
                nextPanelCtrl.AppearSetting();
                yield return nextPanelCtrl.PrepPrefab();
                if (nextPanelCtrl.isError)
                {
                    isError = true;
                    yield break;
                }
            }

            // フェードが黒くなってから読み込む

            yield return null;



            // Preloading runs only once Cache.isDbDownloadEnd is set. TEMP-bound audio files are
            // removed first, and the page and then the panel preload.
            if(Cache.isDbDownloadEnd)
            {
                ContentsBehaviour<AppCriAtom>.Instance.RemoveAcbFile(AppCriAtom.BIND_TYPE.TEMP);
                if (null != nextPageCtrl)
                {
                    yield return nextPageCtrl.ResourcePreLoad(false);
                }
                if (null != nextPanelCtrl)
                {
                    yield return nextPanelCtrl.ResourcePreLoad(false);
                }
            }
            if (null != nextPageCtrl)
            {
                yield return nextPageCtrl.InstantiatePrefab();
                if (nextPageCtrl.isError)
                {
                    isError = true;
                    yield break;
                }
            }
            if (null != nextPanelCtrl)
            {
                yield return nextPanelCtrl.InstantiatePrefab();
                if (nextPanelCtrl.isError)
                {
                    isError = true;
                    yield break;
                }
            }
        }

        /// <summary>
        /// 次項目の表示処理
        /// </summary>
        /// <param name="isDestroy">前の項目を破棄するか</param>
        private IEnumerator NextAppearIE(PanelController nextPanelCtrl, PanelController prevPanelCtrl, PageController nextPageCtrl, PageController prevPageCtrl, bool isTransition, bool isDestroy, CoroutineChecker myCoroutineChecker = null)
        {
            // The new page appears before the new panel. A controller error sets isError and skips
            // the cleanup of the previous objects.
            if (null != nextPageCtrl)
            {
                yield return nextPageCtrl.AppearPrefab();
                if (nextPageCtrl.isError)
                {
                    isError = true;
                    yield break;
                }
            }
            if (null != nextPanelCtrl)
            {
                yield return nextPanelCtrl.AppearPrefab();
                if (nextPanelCtrl.isError)
                {
                    isError = true;
                    yield break;
                }
            }

            // Without isDestroy, a previous panel that differs from the new one, is flagged
            // isAutoInActive and is not destroyed is only disabled, so it stays cached for a later
            // back. With isDestroy, the previous page is destroyed if given (its child panels go
            // with it), otherwise the previous panel.
            if (!isDestroy)
            {
                if (prevPanelCtrl != nextPanelCtrl && prevPanelCtrl != null && prevPanelCtrl.isAutoInActive && !prevPanelCtrl.isDestory)
                {
                    prevPanelCtrl.Disable();
                }
            }
            else if (prevPageCtrl != null)
            {
                GameObject.Destroy(prevPageCtrl.gameObject);
            }
            else if (prevPanelCtrl != null)
            {
                GameObject.Destroy(prevPanelCtrl.gameObject);
            }
        }
        #endregion

        #region フェード
        /// <summary>
        /// フェードの作成
        /// </summary>
        public FadeBase CreateFade(int fade, int fadeParam = 0, PageController nextPageCtrl = null, PanelController nextPanelCtrl = null)
        {
            // Id 0 means no fade. When no controllers are passed, the fader is configured for the
            // current page and panel.
            if (fade == 0) return null;

            if (nextPageCtrl == null) nextPageCtrl = currentPageCtrl;
            if (nextPanelCtrl == null) nextPanelCtrl = currentPanelCtrl;

            // A cached fader is reactivated and reconfigured. A fader found by the search below is
            // returned in whatever active state it already has.
            if (m_CreatedFade.ContainsKey(fade))
            {
                var fader = m_CreatedFade[fade];
                fader.gameObject.SetActive(true);
                SetFadeParam(fader, fade, fadeParam, nextPageCtrl, nextPanelCtrl);

                return m_CreatedFade[fade];
            }
            // No child with this fadeId leaves ret null. SetFadeParam ignores null, so the caller
            // gets null and runs without a fade.
            var faders = m_FadeRoot.GetComponentsInChildren<FadeBase>(true);
            FadeBase ret = null;
            foreach (var f in faders)
            {
                if (fade == f.fadeId)
                {
                    ret = f;
                    m_CreatedFade.Add(fade, ret);
                    break;
                }
            }

            SetFadeParam(ret, fade, fadeParam, nextPageCtrl, nextPanelCtrl);

            return ret;
        }

        /// <summary>
        /// フェード情報の設定
        /// </summary>
        private void SetFadeParam(FadeBase fader, int fade, int fadeParam, PageController nextPageCtrl, PanelController nextPanelCtrl)
        {
            // Only ids 3 and 1 receive SetParamator calls, and only 3 passes fadeParam and
            // controllers. Other ids are used as found. The if (fader) checks use Unity's
            // conversion, which is false for a destroyed object.
            if (null != fader)
            {
                switch (fade)
                {
                    case 3:
                        if (fader) fader.SetParamator(fadeParam, nextPageCtrl, nextPanelCtrl);
                        break;
                    case 1:
                        if (fader) fader.SetParamator();
                        break;
                }
            }
        }

        /// <summary>
        /// Polls every frame until the fader stops, then passes it to end if end is set.
        /// </summary>
        IEnumerator WaitFading(FadeBase fade, System.Action<FadeBase> end)
        {
            while (fade.IsFading)
            {
                yield return null;
            }
            if (end != null) end(fade);
        }
        #endregion

        /// <summary>
        /// パネルOption情報をページ情報から取得する。
        /// 履歴が参照しているのは、ページではなくパネルOptionであるためにこの処理が必要。
        /// </summary>
        private PageDisplayOptionSetting.PageOption FindMainPageOption(string name)
        {
            // First Main option in the group that name belongs to, or null if the group has none.
            // Indexing throws KeyNotFoundException for a name not in m_CacheOption.
            foreach (var opt in m_CacheOption[name].group.options)
            {
                if (PageDisplayOption.PageType.Main == opt.pageType)
                {
                    return opt;
                }
            }
            return null;
        }




        /// <summary>
        /// ぼかしエフェクトを消す
        /// </summary>
        public static void DestroyBlurEffect()
        {
            // Does nothing when there is no manager instance or no background controller.
            if (ContentsBehaviour<PageManager>.Instance != null && ContentsBehaviour<PageManager>.Instance.backGround != null)
            {
                ContentsBehaviour<PageManager>.Instance.backGround.DestroyBlueEffect();
            }
        }

        /// <summary>
        /// ぼかしがかかっているか？
        /// </summary>
        public bool backGroundBlurEffect
        {
            get
            {
                // Reads false, and ignores writes, when no background controller is assigned.
                if (backGround != null)
                {
                    return backGround.GetBlurEffect();
                }

                return false;
            }
            set
            {
                if (backGround != null)
                {
                    backGround.SetBlurEffect(value);
                }
            }
        }

        /// <summary>
        /// 背景を表示する
        /// </summary>
        /// <param name="bgOption">背景情報</param>
        public void DisplayBackground(BackGroundOption bgOption)
        {
            // Like the other background helpers below, this does nothing when no background
            // controller is assigned.
            if (backGround != null)
            {
                backGround.UpdateBackGround(bgOption);
            }
        }

        /// <summary>
        /// デフォルト背景表示
        /// </summary>
        public void DisplayDefaultBackground()
        {
            BackGroundOption option = new BackGroundOption();
            option.bgType = AppDefine.BG_TYPE.DEFAULT;
            DisplayBackground(option);
        }

        /// <summary>
        /// 表示中のページの背景情報から背景表示を更新する
        /// </summary>
        public void ResetPageBackground()
        {
            // Needs a current page, since the result of GetCurrentPage is dereferenced without a
            // null check.
            PageController pageCtrl = GetCurrentPage<PageController>();
            DisplayBackground(pageCtrl.backGroundOption);
        }

        /// <summary>
        /// 背景Prefabの読込
        /// </summary>
        public void LoadBackGroundPrefab<T>(string prefabPath, System.Action<T> callback) where T : PrefabBehaviour
        {
            if(backGround != null)
            {
                backGround.LoadBGPrefab(prefabPath, callback);
            }
        }

        /// <summary>
        /// 背景色を変更する
        /// </summary>
        /// <param name="colorType">背景色の種類</param>
        public void SetBackgroundColor(AppDefine.BG_COLOR_TYPE colorType)
        {
            if(backGround != null)
            {
                backGround.ChangeRootBgColor(colorType);
            }
        }

        /// <summary>
        /// 背景画像の変更
        /// </summary>
        public void SetBackGroundImage(string fileName)
        {
            if(backGround != null)
            {
                backGround.SetBackGroundImage(fileName);
            }
        }

        /// <summary>
        /// 背景画像を変更
        /// </summary>
        public void ChangeBackGround(string fileName, bool isEffect = true, System.Action callback = null)
        {
            if(backGround != null)
            {
                backGround.ChangeBackGround(fileName, isEffect, callback);
            }
        }

        /// <summary>
        /// 背景画像を変更する
        /// </summary>
        public void SetBackGroundImage(Texture2D texture)
        {
            if(backGround != null)
            {
                backGround.SetBackGroundImage(texture);
            }
        }

        /// <summary>
        /// 背景エフェクトを全て削除
        /// </summary>
        public void ResetAllBackGround()
        {
            if(backGround != null)
            {
                backGround.ResetAll();
            }
        }

        #region ページ開放関連

        public static bool IsProcess()
        {
            // False when there is no manager instance. Otherwise reports whether a transition
            // holds the process flag.
            return (null != ContentsBehaviour<PageManager>.Instance) ? ContentsBehaviour<PageManager>.Instance.isProcess : false;
        }
        /// <summary>
        /// 現在のページのコントローラーの取得
        /// </summary>
        public static T GetCurrentPage<T>() where T : class
        {
            // An as-cast, so the result is null both without a manager and when the current page
            // is not a T.
            return (null != ContentsBehaviour<PageManager>.Instance) ? (ContentsBehaviour<PageManager>.Instance.currentPageCtrl as T) : (T)((object)null);
        }

        /// <summary>
        /// 現在のパネルのコントローラーの取得
        /// </summary>
        public static T GetCurrentPanel<T>() where T : class
        {
            return (null != ContentsBehaviour<PageManager>.Instance) ? (ContentsBehaviour<PageManager>.Instance.currentPanelCtrl as T) : (T)((object)null);
        }

        /// <summary>
        /// フェードを使った新規オープン
        /// </summary>
        public static void NewOpen(string name, FadeData fade, params object[] args)
        {
            // Does nothing without a manager instance. add is always false here, and like
            // NewOpenPage it clears history first.
            if (ContentsBehaviour<PageManager>.Instance)
            {
                ContentsBehaviour<PageManager>.Instance.NewOpenPage(name, fade, false, args);
            }
        }

        public static void NewOpen(string name, bool isTransition = true, params object[] args)
        {
            if (ContentsBehaviour<PageManager>.Instance)
            {
                ContentsBehaviour<PageManager>.Instance.NewOpenPage(name, isTransition, false, args);
            }
        }

        /// <summary>
        /// フェードを使った開放
        /// </summary>
        public static void Open(string name)
        {
            if (ContentsBehaviour<PageManager>.Instance)
            {
                // Passes null for the argument array, so the opened panel receives null through
                // SetArgument.
                ContentsBehaviour<PageManager>.Instance.OpenPage(name, true, false, null);
            }
        }

        /// <summary>
        /// フェードの有無を指定した開放
        /// </summary>
        public static void Open(string name, bool isTransition, params object[] args)
        {
            if (ContentsBehaviour<PageManager>.Instance)
            {
                ContentsBehaviour<PageManager>.Instance.OpenPage(name, isTransition, false, args);
            }
        }

        public static void Open(string name, FadeData fade, params object[] args)
        {
            if (ContentsBehaviour<PageManager>.Instance)
            {
                ContentsBehaviour<PageManager>.Instance.OpenPage(name, fade, false, args);
            }
        }
        /// <summary>
        /// Add mode: the history entry records the current page's name, and backing out of it
        /// returns to the panels of that page. It needs a current page when the option is a Sub.
        /// </summary>
        public static void AddOpen(string name, FadeData fade, params object[] args)
        {
            if (ContentsBehaviour<PageManager>.Instance)
            {
                ContentsBehaviour<PageManager>.Instance.OpenPage(name, fade, true, args);
            }
        }
        public static void AddOpen(string name, bool isTransition = true, params object[] args)
        {
            if (ContentsBehaviour<PageManager>.Instance)
            {
                ContentsBehaviour<PageManager>.Instance.OpenPage(name, isTransition, true, args);
            }
        }


        /// <summary>
        /// 強制オープン
        /// </summary>
        public static void ForceOpen(string name, bool isTransition, params object[] args)
        {
            // Bypasses the process flag check (see ForceOpenPage).
            if (ContentsBehaviour<PageManager>.Instance)
            {
                ContentsBehaviour<PageManager>.Instance.ForceOpenPage(name, isTransition, false, args);
            }
        }

        /// <summary>
        /// 再度オープン
        /// </summary>
        public static void ReOpen(bool isTransition, params object[] args)
        {
            // Reopens the top history entry with a fresh instance. The history must not be empty.
            if (ContentsBehaviour<PageManager>.Instance)
            {
                ContentsBehaviour<PageManager>.Instance.ReOpenPage(isTransition, false, args);
            }
        }

        #endregion

        #region 戻る処理
        /// <summary>
        /// 直前のページを開く
        /// </summary>
        public static bool Back(bool isTransition = true)
        {
            // Returns false when there is no manager or a transition is already running. This
            // overload passes no arguments to the panel.
            return (null != ContentsBehaviour<PageManager>.Instance) ? ContentsBehaviour<PageManager>.Instance.BackPanel(isTransition) : false;
        }
        public static bool Back(bool isTransition, params object[] args)
        {
            return (null != ContentsBehaviour<PageManager>.Instance) ? ContentsBehaviour<PageManager>.Instance.BackPanel(isTransition, args) : false;
        }

        public static bool Back(string name, bool isTransition = true, params object[] args)
        {
            // Named back. See BackPanel(string, bool, object[]) for cached-panel and new-panel
            // handling.
            return (null != ContentsBehaviour<PageManager>.Instance) ? ContentsBehaviour<PageManager>.Instance.BackPanel(name, isTransition, args) : false;
        }
        #endregion

        #region フェード操作

        /// <summary>
        /// フェードイン
        /// </summary>
        /// <param name="fadeId">フェードプレハブのフェードID</param>
        /// <param name="fadeParam">フェードのパラメータ</param>
        /// <param name="end">終了時のコールバック</param>
        public static void FadeIn(int fadeId, int fadeParam, Action<FadeBase> end = null)
        {
            // Standalone fade outside a transition. end is called with the fader when it finishes,
            // or right away with null when there is no manager or no fader (id 0 or not found).
            if (ContentsBehaviour<PageManager>.Instance)
            {
                var fade = ContentsBehaviour<PageManager>.Instance.CreateFade(fadeId, fadeParam);
                if (fade)
                {
                    fade.FadeIn();
                    ContentsBehaviour<PageManager>.Instance.StartCoroutine(ContentsBehaviour<PageManager>.Instance.WaitFading(fade, end));
                    return;
                }
            }
            AppDebug.Log("Not FadeIn", "Develop");
            if (end != null) end(null);
        }

        /// <summary>
        /// フェードアウト
        /// </summary>
        /// <param name="fadeId">フェードプレハブのフェードID</param>
        /// <param name="fadeParam">フェードのパラメータ</param>
        /// <param name="end">終了時のコールバック</param>
        public static void FadeOut(int fadeId, int fadeParam, Action<FadeBase> end = null)
        {
            // Mirror of FadeIn. A null passed to end means no fade ran.
            if (ContentsBehaviour<PageManager>.Instance)
            {
                var fade = ContentsBehaviour<PageManager>.Instance.CreateFade(fadeId, fadeParam);
                if (fade)
                {
                    fade.FadeOut();
                    ContentsBehaviour<PageManager>.Instance.StartCoroutine(ContentsBehaviour<PageManager>.Instance.WaitFading(fade, end));
                    return;
                }
            }
            AppDebug.Log("Not FadeOut", "Develop");
            if (end != null) end(null);
        }

        #endregion

        #region 履歴管理

        /// <summary>
        /// 履歴データ
        /// </summary>
        private class HistoryData
        {
            /// <summary>
            /// name is the option name used to open or reopen the entry. page is the main page name
            /// for add entries and empty otherwise. ctrl is the live panel, which BackPanelCore's
            /// load callback can swap for a rebuilt instance.
            /// </summary>
            public string name;
            public string page;
            public PanelController ctrl;

            public HistoryData(string _name, string _page, PanelController _ctrl)
            {
                name = _name;
                page = _page;
                ctrl = _ctrl;
            }

            /// <summary>
            /// True for entries created by add opens, the case BackPanelCore handles by staying on
            /// the current page.
            /// </summary>
            public bool isAdd
            {
                get
                {
                    return (!string.IsNullOrEmpty(page));
                }
            }
        }

        /// <summary>
        /// オプションキャッシュ用データ
        /// </summary>
        private struct CacheData
        {
            /// <summary>
            /// The group lets a Sub option find the Main page it must be shown on (OpenCore,
            /// BackPanelCore, FindMainPageOption).
            /// </summary>
            public PageDisplayOptionSetting.GroupData group;
            public PageDisplayOptionSetting.PageOption option;
        }


        /// <summary>
        /// Option table keyed by option name, filled by Init and read by every open and back.
        /// </summary>
        private Dictionary<string, CacheData> m_CacheOption = new Dictionary<string, CacheData>();

        #endregion
    }
}
