/*
 * Loader screen with a paged character profile area and a button that plays the title movie. The
 * pager is initialized with seven pages on the first Update rather than in Awake, and from then on
 * follows the centered child's index. The movie player prefab is loaded on the first button press
 * and kept for later presses. Each play uses the BGM volume option and hides the player when the
 * movie ends.
 */
using UnityEngine;

public class LoaderViewWithCharaProfile : LoaderView
{
	[SerializeField, DisplayName("Pager")]
	private Pager		pager;
	[SerializeField, DisplayName("CenterOnChild")]
	private CenterOnChild centerOn;
	[SerializeField]
	private Transform trnMoviePlayerRoot;
	[SerializeField]
	private ButtonComponent playMovieButton;
	
	private bool isSetting = false;
	private MoviePlayer moviePlayer;

	private readonly int PAGE_NUM = 7;

	private const string MOVIE_PLAYER_PREFAB_PATH = "Prefabs/Common/Parts/MoviePlayer";

	private void Awake()
	{
		playMovieButton.SetBtnInit(OnPushPlayMovie);
	}

	protected override void Update()
	{
		base.Update();

		if (!this.isSetting)
		{
			this.isSetting = true;
			this.pager.Init(PAGE_NUM);
			
			centerOn.centerChangedAction = CenterChangedAction;
		}
	}
	
	void CenterChangedAction (GameObject obj)
	{
		pager.index = centerOn.centerIdx;
	}
	
	private void OnPushPlayMovie()
	{
		if (null == trnMoviePlayerRoot)
		{
			trnMoviePlayerRoot = this.transform;
		}
		
		if (null == moviePlayer)
		{
			PrefabBehaviour.Load<MoviePlayer>(MOVIE_PLAYER_PREFAB_PATH,
				trnMoviePlayerRoot, (MoviePlayer _view) => {
					moviePlayer = _view;
					PlayMovie();
				}, Cache.CACHE_TYPE.PANEL);
		}
		else
		{
			PlayMovie();
		}
	}
	
	private void PlayMovie()
	{
		moviePlayer.movieVolume = Cache.kvsOption.bgmVolume;
		moviePlayer.ViewWillApper();
		// The true argument makes the player stop and later resume the system BGM, and the movie
		// is fitted to the modal canvas.
		moviePlayer.PlayMovie(DEFINE_FILE.MOVIE.TITLE_MOVIE_FILE, EndMovie, true, MoviePlayer.CanvasType.MODAL_CANVAS);
	}
	
	private void EndMovie()
	{
		if (null != moviePlayer)
		{
			moviePlayer.ViewWillDisappear();
		}
	}
}
