/*
 * Shows a randomly chosen loading image during a screen transition and offers a button that plays
 * the title movie. FadeOut picks a new image and opens the transition, while FadeIn closes it and
 * then calls EndFadeIn. Both set IsFading while the transition runs and clear it in the completion
 * callback. The movie player prefab is loaded on the first button press and reused after that.
 */
using UnityEngine;
using System;

namespace Syrobex
{
    public class ChatFade : FadeBase
    {
        [SerializeField]
        private GameImageView imageView;

        [SerializeField]
        private ButtonComponent btnPlayMove;

        [SerializeField]
        private Transform trnMoviePlayer;

        private MoviePlayer moviePlayer;

        public TransitionComponent transition;

        // 読み込む最大のチャット背景数
        private int maxImageCount = 5;

        public override int fadeId
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// True once the transition has finished closing, and false when no transition is assigned.
        /// </summary>
        public override bool isIN
        {
            get
            {
                return null != this.transition ? this.transition.status == TransitionComponent.Status.CLOSED : false;
            }
        }

        public override bool isOUT
        {
            get
            {
                return null != this.transition ? this.transition.status == TransitionComponent.Status.OPENED : false;
            }
        }

        void Awake()
        {
            this.btnPlayMove.SetBtnInit(OnPushPlayMovie, true);
        }

        /// <summary>
        /// フェードインしてから実行
        /// </summary>
        public override void FadeIn()
        {
            this.gameObject.SafeActive(true);
            if (null != this.transition)
            {
                this.IsFading = true;
                // IsFading is cleared before EndFadeIn, so any code reached from EndFadeIn already
                // sees the fade as finished.
                this.transition.Close(
                    () =>
                    {
                        this.EndTransition();
                        this.EndFadeIn();
                    }
                );
            }
        }

        /// <summary>
        /// フェードアウトしてから実行
        /// </summary>
        public override void FadeOut()
        {
            // The new image is requested before the transition opens, so it is in place before the
            // transition reveals it.
            ChangeImage();
            this.gameObject.SafeActive(true);
            if (null != this.transition)
            {
                this.IsFading = true;
                this.transition.Open(
                    () =>
                    {
                        this.EndTransition();
                    }
                );
            }
        }

        private void EndTransition()
        {
            this.IsFading = false;
        }

        private void ChangeImage()
        {
            // The pool size is the larger of the local count and the master value. Random.Range
            // with int bounds excludes its upper bound, so the ids run from 1 to range. For
            // example, 5 and 8 give a range of 8 and ids 1 through 8.
            int range = Mathf.Max(maxImageCount, Cache.mst.maxChatImage);
            int imgId = 1 + UnityEngine.Random.Range(0, range);
            
            if (null != this.imageView)
            {
                this.imageView.LoadImage(DEFINE_FILE.IMAGE_TYPE.LOADING, imgId);
            }
        }

        /// <summary>
        /// ChangeImage takes the maximum with the master value, so a count below that value has no
        /// effect.
        /// </summary>
        public void SetMaxImageCount(int count)
        {
            maxImageCount = count;
        }

        /// <summary>
        /// ムービー再生する
        /// </summary>
        private void OnPushPlayMovie()
        {
            // With no parent assigned, the player is created under this object's own transform.
            if (this.trnMoviePlayer == null)
            {
                this.trnMoviePlayer = transform;
            }
            if (this.moviePlayer == null)
            {
                // Playback starts from the load callback, so nothing plays until the prefab is
                // ready.
                PrefabBehaviour.Load<MoviePlayer>(
                    "Prefabs/Common/Parts/MoviePlayer",
                    this.trnMoviePlayer,
                    (MoviePlayer _view) =>
                    {
                        moviePlayer = _view;
                        this.PlayMovie();
                    },
                    Cache.CACHE_TYPE.PANEL,
                    null
                );
            }
            else
            {
                PlayMovie();
            }
        }

        private void PlayMovie()
        {
            // Movie volume is set from the BGM volume option each time playback starts.
            moviePlayer.movieVolume = Cache.kvsOption.bgmVolume;
            moviePlayer.ViewWillApper(null);
            moviePlayer.PlayMovie(DEFINE_FILE.MOVIE.TITLE_MOVIE_FILE, EndMovie, true, MoviePlayer.CanvasType.FRONT_CANVAS);
        }
      
        private void EndMovie()
        {
            if (this.moviePlayer != null)
            {
                this.moviePlayer.ViewWillDisappear(null);
            }
        }
    }
}
