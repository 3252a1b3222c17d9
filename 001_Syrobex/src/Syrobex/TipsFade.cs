/*
 * A fade that shows a Tips view on the modal canvas. SetParamator must come first: it builds the
 * TipsView from a prefab on first use, or otherwise re-initializes and enables the existing one.
 * FadeIn and FadeOut set the bool state and the animator's FadeOut flag, then forward to the view.
 * FadeEnd clears IsFading and, only after a fade-in, disables the view and calls EndFadeIn.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrobex
{
    /// <summary>
    /// Tips専用フェードクラス
    /// </summary>
    public class TipsFade : FadeBase
    {
        /// <summary>
        /// フェードアニメーション(専用Animator必要)
        /// </summary>
        [SerializeField]
        [DisplayName("フェードアニメーション")]
        private Animator fadeAnime;

        /// <summary>
        /// TipsViewプレハブへの参照
        /// </summary>
        private TipsView tipsView;

        /// <summary>
        /// フェードのステート
        /// </summary>
        private bool state = true;

        /// <summary>
        /// フェードクラスIDの返し
        /// </summary>
        public override int fadeId
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// フェードイン実行中かどうかの判定
        /// TIPSはIN / OUT トリガーがバラバラなのでbool判定
        /// </summary>
        public override bool isIN
        {
            get
            {
                // A state of true means fading in, and isOUT is its negation, so exactly one of
                // isIN and isOUT is true at any time.
                bool INTrigger = true;
                return state == INTrigger;
            }
        }

        /// <summary>
        /// フェードアウト実行中かどうかの判定
        /// TIPSはIN / OUT トリガーがバラバラなのでbool判定
        /// </summary>
        public override bool isOUT { get { return !state; } }

        /// <summary>
        /// 引数はTipsの種類、PageController、PanelControllerの順
        /// </summary>
        /// <param name="args">可変長配列</param>
        public override void SetParamator(params object[] args)
        {
            // args[0] is unboxed to int and throws if it is absent or not an int. The other two
            // use as, so a wrong type gives null rather than an exception.
            int tipsType = (int)args[0];
            var pageCtrl = args[1] as PageController;
            var panelCtrl = args[2] as PanelController;

            if (tipsView == null)
            {
                // TipsViewプレハブの生成
                AppScene currentScene = AppSceneManager.CurrentScene<AppScene>();
                // tipsView is set only inside this load callback, so FadeIn and FadeOut, which
                // dereference it, need the callback to have run first.
                PrefabBehaviour.Load<TipsView>("Prefabs/Common/Parts/TipsView",
                                          currentScene.modalCanvas.transform,
                                          (dataView) =>
                {
                    dataView.InitView(tipsType, pageCtrl, panelCtrl);
                    dataView.ViewWillApper();
                    tipsView = dataView;
                },
                                          Cache.CACHE_TYPE.SCENE);
            }
            else
            {
                tipsView.InitView(tipsType, pageCtrl, panelCtrl);
                tipsView.Enable();
            }
        }

        /// <summary>
        /// フェードインの実行
        /// </summary>
        public override void FadeIn()
        {
            gameObject.SafeActive(true);

            // フェード中にする
            this.IsFading = true;

            state = true;

            if (null != fadeAnime)
                fadeAnime.SetBool("FadeOut", false);

            tipsView.FadeIn();
        }

        /// <summary>
        /// フェードアウトの実行
        /// </summary>
        public override void FadeOut()
        {
            gameObject.SafeActive(true);

            // フェード中にする
            this.IsFading = true;

            state = false;

            if (null != fadeAnime)
                fadeAnime.SetBool("FadeOut", true);

            tipsView.FadeOut();
        }

        /// <summary>
        /// フェードを終了させる
        /// </summary>
        public void FadeEnd()
        {
            this.IsFading = false;
            // After FadeOut, state is false, so ending that fade only clears IsFading and leaves
            // the view as it is.
            if (isIN == true)
            {
                tipsView.Disable();
                EndFadeIn();
            }
        }
    }
}
