/*
 * Fills the rungame result screen from a RungameResultApiData: clear judgement, condition score,
 * scores, points, grade prefab and bonus score row.
 */
using UnityEngine;
using UnityEngine.UI;

public class RungameResultScoreView : PrefabBehaviour
{
	private enum CLEAR_JUDGE
	{
		CLEAR = 0,
		FAILED = 1,
	}

	private const string CONDTION_SCORE_FORMAT = "SCORE  {0}";

	[SerializeField]
	private Sprite[] resultMarkSprites;
	[SerializeField]
	private Image resultMarkImage;
	[SerializeField]
	private GameObject clearMark;
	[SerializeField]
	private Text needClearScore;
	[SerializeField]
	private Text liveScore;
	[SerializeField]
	private Text getLandPoint;
	[SerializeField]
	private Text totalParkPoint;
	[SerializeField]
	private Transform gradeObjectParent;
	[SerializeField]
	private GameObject specificRoot;
	[SerializeField]
	private Text getSpecificScoreText;
	[SerializeField]
	private GameObject clearEffect;

	/// <summary>
	/// Reflects the result only after InitializeResultScoreView has set clearMark.
	/// </summary>
	public bool IsConditionScoreOver
	{
		get { return clearMark.activeSelf; }
	}

	private void Awake()
	{
	}

	protected override void ViewActionPrep()
	{
		base.ViewActionPrep();
	}

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
	}

	public void InitializeResultScoreView( RungameResultApiData apiData )
	{
		// A total equal to the condition counts as a clear, e.g. 850000 against 850000.
		bool isClear = apiData.LiveScoreTotal >= apiData.ConditionScore;

		clearEffect.SafeActive( isClear );
		clearMark.SafeActive( isClear );

		// resultMarkSprites must hold the clear sprite at index 0 and the failed sprite at index
		// 1.
		resultMarkImage.sprite = isClear ? resultMarkSprites[ (int)CLEAR_JUDGE.CLEAR ] : resultMarkSprites[ (int)CLEAR_JUDGE.FAILED ];

		needClearScore.SetLabel( string.Format( CONDTION_SCORE_FORMAT, apiData.ConditionScore ) );
		liveScore.SetLabel( apiData.LiveScoreTotal );
		getLandPoint.SetLabel( apiData.GetMeltaniaLandPoint );
		totalParkPoint.SetLabel( apiData.TotalMeltaniaLandPoint );

		// The grade prefab is loaded under gradeObjectParent, its child objects are destroyed, and
		// then it is shown.
		PrefabBehaviour.Load<PrefabBehaviour>( apiData.GradePrefabPath, gradeObjectParent, ( rankObj ) =>
		{
			foreach( Transform value in rankObj.transform )
			{
				Component.Destroy( value.gameObject );
			}
			rankObj.ViewWillApper( null );
		} );

		// 特効分の加算がない場合 = 特効を持っていないので通常の表示を行う
		if( apiData.LiveScoreAdd <= 0 )
		{
			specificRoot.SafeActive( false );
		}
		else // 特効分の加算がある場合 = 特効を持っていることになっているので加算分を表示する
		{
			specificRoot.SafeActive( true );
			getSpecificScoreText.text = "+" + apiData.LiveScoreAdd;
		}
	}
}
