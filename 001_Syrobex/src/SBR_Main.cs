using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif



public class SBR_Main : MonoBehaviour
{
	protected SBR_GameManager _game;
	
	//
	// グラフィックス系パラメータ
	//
	public LineRenderer TimelineRenderer;
	public LineRenderer TimelineRenderer3D;
	public GarnotiaTimelineConf TimelineConf;
	public OtoJsonContainer TimelineData;
	/** モーフ元のタイムライン箇所 */
	public OtoJsonContainer MorphingTimelineData0;
	/** モーフ先perfect */
	public OtoJsonContainer MorphingTimelineData1;
	/** モーフ先miss*/
	public OtoJsonContainer MorphingTimelineData2;
	
	public Color TimelineColorKey0;
	public Color TimelineColorKey1;
	public Color TimelineColorKey2;
	public Texture2D longMarkerLineNormal;
	public Texture2D longMarkerLineFever;
	public Texture2D longMarkerLineBoss;
	public Material normalMarkerMat;
	public Material feverMarkerMat;
	public Material bosMarkerMat;
	public Material healMarkerMat;
	public Material attackMarkerMat;
	public Material autoAttMarkerMat;
	public Material scoreMarkerMat;
	
	//
	// 効果音，ボイス
	//
	public AudioClip SeAttackHit;
	
	// SE
	public AudioClip SeAttack;
	public AudioClip SeSkillHeal;
	public AudioClip SeSkillAttack;
	public AudioClip SeSkillElse;
	public AudioClip SeAllert;
	public AudioClip SeCharaStep;
	public AudioClip SeObjStep;
	public AudioClip SeWallApear;
	public AudioClip SeInFever;
	public AudioClip SeEndFever;

	private AudioSource audioSkill;
	
	[System.NonSerialized]
	public float LastPerformanceDiff;
	
	/* SE定義 */
	public enum SE_TYPE
	{
		/** 攻撃ボタンを押した時 */
		ATTACK,
		/** 回復スキル発動 */
		SKILL_HEAL,
		/** 攻撃スキル発動 */
		SKILL_ATTACK,
		/** その他のスキル発動 */
		SKILL_ELSE,
		/** フェーバー終了アラート */
		ALLERT,
		/** キャラクタ待機音 */
		CHARA_STEP,
		/** オブジェクト待機音 */
		OBJ_STEP,
		/** シールド展開音 */
		WALL_APEAR,
		/** ボーナススゴロクジングル */
		IN_FEVER,
		/** ボーナススゴロクの終了音 */
		END_FEVER
	};
	
	/* singleton */
	private static SBR_Main _instance;
	
	public SBR_GameManager game {
		get {
			if (_game == null) {
				OtoGameRunner runner = OtoGameRunner.Instance;
				if (runner != null && runner.Game != null) {
					_game = new SBR_GameManager (runner.Game);
				}
			}
			return _game;
		}
	}

	public Texture normalMarkerTex{
		get{return normalMarkerMat.mainTexture;}
	}
	public Texture feverMarkerTex{
		get{return feverMarkerMat.mainTexture;}
	}
	public Texture bosMarkerTex{
		get{return bosMarkerMat.mainTexture;}
	}
	public Texture healMarkerTex{
		get{return healMarkerMat.mainTexture;}
	}
	public Texture attackMarkerTex{
		get{return attackMarkerMat.mainTexture;}
	}

	public Texture autoAttMarkerTex{
		get{return autoAttMarkerMat.mainTexture;}
	}
	
	public Texture scoreMarkerTex{
		get{return scoreMarkerMat.mainTexture;}
	}
	
	
	public static SBR_Main Instance
	{
		get { return _instance; }
	}

	/** Awake */
	public void Awake ()
	{
		AppDebug.Log ("Main.Awake","Develop");
		if (_instance != null) {
			// singleton conflict
			GameObject.Destroy (this);
			return;
		}
		_game = null;
		_instance = this;
		
		if (GetComponent<AudioSource>() == null) {
			gameObject.AddComponent<AudioSource> ();
		}
		if (audioSkill == null) {
			GameObject audioObj = new GameObject("skillAudio");
			audioSkill = audioObj.AddComponent<AudioSource>();
		}
	}	
	
	private void Start ()
	{
	}
	
	
	/** OnDestroy */
	private void OnDestroy ()
	{
		_game = null;
		if (_instance == this) {
			_instance = null;
		}
	}
	
	/**
	 * SEを鳴らす
	 */
	public void PlaySe(AudioClip se){
		if (GetComponent<AudioSource>()==null){
			gameObject.AddComponent<AudioSource>();
		}
		GetComponent<AudioSource>().volume = game.Stage.Conf.SeVolume;
		GetComponent<AudioSource> ().PlayOneShot (se);
	}

	public void PlaySkillSe(AudioClip se){
		if (audioSkill == null) {
			GameObject audioObj = new GameObject("skillAudio");
			audioSkill = audioObj.AddComponent<AudioSource>();
		}
		audioSkill.volume = game.Stage.Conf.SkillSeVolume;
		audioSkill.PlayOneShot (se);
	}

	public void PlaySe(SE_TYPE type)
	{
		switch(type){
			case SE_TYPE.ATTACK:
				PlaySkillSe(SeAttack);
				break;
			case SE_TYPE.SKILL_HEAL:
				PlaySkillSe(SeSkillHeal);
				break;
			case SE_TYPE.SKILL_ATTACK:
				PlaySkillSe(SeSkillAttack);
				break;
			case SE_TYPE.SKILL_ELSE:
				PlaySkillSe(SeSkillElse);
				break;
			case SE_TYPE.ALLERT:
				PlaySe(SeAllert);
				break;
			case SE_TYPE.CHARA_STEP:
				PlaySe(SeCharaStep);
				break;
			case SE_TYPE.OBJ_STEP:
				PlaySe(SeObjStep);
				break;
			case SE_TYPE.WALL_APEAR:
				PlaySe(SeWallApear);
				break;
			case SE_TYPE.IN_FEVER:
				PlaySe(SeInFever);
				break;
			case SE_TYPE.END_FEVER:
				PlaySe(SeEndFever);
				break;
		}
	}
	
	public void PlayAttackHit(){
		audioSkill.volume = game.Stage.Conf.SkillSeVolume;
		audioSkill.PlayOneShot (SeAttackHit);
	}
}
