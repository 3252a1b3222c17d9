/*
 * Shows friendship between two characters as two gauges, face icons and a combined level label.
 * Every SetData overload turns points into level and progress the same way: the remainder of
 * points divided by 100 fills the gauge, and the quotient is the level. One overload takes
 * friendship records directly; the other looks them up by character id in both directions. When
 * both records exist, SetEffect compares current and previous points to show a level-up image or a
 * gain label. The effect container is switched by SetEffect only after EffectOn has been called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 親密度表示用寒物
/// </summary>
public class FriendshipView : PrefabBehaviour
{
    /// <summary>
    /// 親密度用のゲージクラス
    /// </summary>
    [Serializable]
    public struct Gauge
    {
        public Slider slider;
        public GameImageView image;
        /// <summary>
        /// Value reads and writes the slider directly, so the slider must be assigned; only Reset
        /// checks for null.
        /// </summary>
        public float Value
        {
            get { return slider.value; }
            set { slider.value = value; }
        }
        /// <summary>
        /// 初期
        /// </summary>
        public void Reset()
        {
            if(null != slider){
                slider.value = 0;
            }
        }
    }

    /// <summary> 親密度メータ_左 </summary>
    [SerializeField]
    private Gauge leftGauge;
    /// <summary> 親密度メータ_右 </summary>
    [SerializeField]
    private Gauge rightGauge;
    /// <summary> 親密度文Obj </summary>
    [SerializeField]
    private GameObject gmoText;
    /// <summary> 顔アイコングループLeft </summary>
    [SerializeField]
    private GameObject[] lFaceGroup;
    /// <summary> 顔アイコングループRight </summary>
    [SerializeField]
    private GameObject[] rFaceGroup;
    /// <summary> 親密値反映テキスト </summary>
    [SerializeField]
    private Text txtFrendshipValue;

    [Header("[エフェクト関連]")]
    [SerializeField]
    private GameObject gmoEffect;
    [SerializeField]
    private Animator effectAnimator;
    [SerializeField]
    private Text txtEffectLeftFrendshipValue;
    [SerializeField]
    private Image imageEffectLeftFrendshipLevelUp;
    [SerializeField]
    private Text txtEffectRightFrendshipValue;
    [SerializeField]
    private Image imageEffectRightFrendshipLevelUp;
    /// <summary>
    /// Set only by EffectOn; until then SetEffect prepares labels and images but leaves gmoEffect
    /// untouched.
    /// </summary>
    bool isAniamtion;

    /// <summary>
    /// Points per friendship level; points modulo this value are the progress within the current
    /// level.
    /// </summary>
    private const int separate = 100;
    /// <summary>
    /// 配置済の顔アイコンを提供する
    /// </summary>
    /// <returns></returns>
    public GameObject LeftFace()
    {
        // Both face accessors return the gauge image objects, which the SetData overloads fill
        // with face icons.
        return leftGauge.image.gameObject;
    }
    /// <summary>
    /// 配置済の顔アイコンを提供する
    /// </summary>
    /// <returns></returns>
    public GameObject RightFace()
    {
        return rightGauge.image.gameObject;
    }

    void Awake()
    {
        // Starts with empty gauges and the caption text hidden until SetData decides.
        leftGauge.Reset();
        rightGauge.Reset();
        gmoText.SafeActive(false);
    }

    public void SetData()
    {
        // Parameterless overload: both gauges half full, with faces, labels and effects left as
        // they are.
        leftGauge.Value = 0.5f;
        rightGauge.Value = 0.5f;
    }

    /// <summary>
    /// 親密度に聯ずくデータの設定を利く
    /// </summary>
    /// <param name="left"></param>
    /// <param name="right"></param>
    public void SetData(UserCharaFriendship left, UserCharaFriendship right, bool dispText = false, bool dispFace = true)
    {
        MstCharaData charaData = null;
        gmoText.SafeActive(dispText);

        // 顔アイコンの表示非表示設定
        foreach (var item in lFaceGroup)
        {
            item.SafeActive(dispFace);
        }
        foreach (var item in rFaceGroup)
        {
            item.SafeActive(dispFace);
        }

        int point;
        int leftLevel;
        int rightLevel;
        // 各パラメータを取得
        if (left != null)
        {
            // Example: 250 points gives 50 here, so the gauge shows 0.5; a max of 0 forces an
            // empty gauge instead.
            point = left.friendshipPoint % separate;
            leftGauge.Value = 0 != left.maxFriendshipPoint ? point / 100f : 0f;

            if (dispFace)
            {
                // The left record supplies both faces: its charaId for the left icon and its
                // partnerCharaId for the right one, so the right record never loads faces here.
                charaData = Cache.mst.GetCharaData(left.charaId);

                if (charaData != null)
                {
                    leftGauge.image.LoadImageName(charaData.GetFaceIconPath(true));
                }

                charaData = Cache.mst.GetCharaData(left.partnerCharaId);

                if (charaData != null)
                {
                    rightGauge.image.LoadImageName(charaData.GetFaceIconPath(false));
                }
            }

            //  Mathf.Floorからのによる丸め処置
            leftLevel = (int)Math.Floor(left.friendshipPoint / 100.0f);
        }
        else
        {
            leftGauge.Value = 0;
            
            // A missing left record clears the left face even when faces are shown.
            leftGauge.image.DestoryTexture();

            leftLevel = 0;
        }
        if (right != null)
        {
            point = right.friendshipPoint % separate;
            rightGauge.Value = 0 != right.maxFriendshipPoint ? point / 100f : 0f;
            rightLevel = (int)Math.Floor(right.friendshipPoint / 100.0f);
        }
        else
        {
            rightGauge.Value = 0;

            rightGauge.image.DestoryTexture();

            rightLevel = 0;
        }

        if (txtFrendshipValue != null)
        {

            // The label shows the sum of both levels, e.g. 2 and 3 gives 5; missing sides count as
            // 0.
            int allLavel = leftLevel + rightLevel;
            txtFrendshipValue.SetLabel(allLavel.ToString());
        }

        if (left != null && right != null)
        {
            // Effects need both records because each side compares its own current and previous
            // points.
            SetEffect(left, right);
        }
    }

	/// <summary>
	/// 親密度に聯ずくデータの設定を利く
	/// </summary>
	/// <param name="leftId"></param>
	/// <param name="rightId"></param>
	public void SetData(int leftId, int rightId
        , bool dispText = false, bool dispFace = true)
    {
        MstCharaData charaData = null;

        // キャラクターIDをもとに表示する顔 を提供するマスタにアクセス
        charaData = Cache.mst.GetCharaData(leftId);

        gmoText.SafeActive(dispText);

        foreach (var item in lFaceGroup)
        {
            item.SafeActive(dispFace);
        }
        foreach (var item in rFaceGroup)
        {
            item.SafeActive(dispFace);
        }

        if (dispFace)
        {
            if (charaData == null)
            {
                leftGauge.image.DestoryTexture();
            }
            else
            {
                leftGauge.image.LoadImageName(charaData.GetFaceIconPath(true));
            }
        }

        charaData = Cache.mst.GetCharaData(rightId);

        if (dispFace)
        {
            if (charaData == null)
            {
                rightGauge.image.DestoryTexture();
            }
            else
            {
                rightGauge.image.LoadImageName(charaData.GetFaceIconPath(false));
            }
        }

        // ユーザーのキャラクター親密度データを取得
        UserCharaFriendship leftData = Cache.user.GetUserCharaFriendshipData(leftId, rightId);
        UserCharaFriendship rightData = Cache.user.GetUserCharaFriendshipData(rightId, leftId);

        int point;
        int leftLevel;
        int rightLevel;
        // 各パラメータを取得
        if(leftData != null)
        {
            point = leftData.friendshipPoint % separate;
            leftGauge.Value = 0 != leftData.maxFriendshipPoint ? point / 100f : 0f;
            //  Mathf.Floorからのによる丸め処置
            leftLevel = (int)Math.Floor(leftData.friendshipPoint / 100.0f);
        }
        else
        {
            // Unlike the record overload, missing data here resets the gauge and level but keeps
            // the face image.
            leftGauge.Value = 0;
            leftLevel = 0;
        }
        if(rightData != null)
        {
            point = rightData.friendshipPoint % separate;
            rightGauge.Value = 0 != rightData.maxFriendshipPoint ? point / 100f : 0f;
            rightLevel = (int)Math.Floor(rightData.friendshipPoint / 100.0f);
        }
        else
        {
            rightGauge.Value = 0;
            rightLevel = 0;
        }

        if(txtFrendshipValue != null)
        {
            int allLavel = leftLevel + rightLevel;
            txtFrendshipValue.SetLabel(allLavel.ToString());
        }

        if (leftData != null && rightData != null)
        {
            SetEffect(leftData, rightData);
        }
    }

    /// <summary>
    /// 親密度に変更があった場合のエフェクト表示
    /// </summary>
    void SetEffect( UserCharaFriendship left, UserCharaFriendship right)
    {
        // Each side shows at most one effect: the level-up image takes priority over the gain
        // label.
        bool efLeftFlag = false;
        bool efRightFlag = false;
        int point;
        int addPoint;
        bool up = false;

        // 出力する親密度左
        point = left.friendshipPoint % separate;
        // 親密度の変化値を計算
        addPoint = left.friendshipPoint - left.preFriendshipPoint;
        
        // レベルアップしたか？
        up = (point < addPoint) ? true : false;

        // レベルアップ
        if (up)
        {
            imageEffectLeftFrendshipLevelUp.SafeActive(true);
            efLeftFlag = true;
        }
        else if (0 < addPoint)
        {
            // Only a positive gain within the same level shows a label, e.g. 40 to 55 shows
            // "15up!".
            txtEffectLeftFrendshipValue.SetLabel(addPoint + "up!");
            txtEffectLeftFrendshipValue.SafeActive(true);
            efLeftFlag = true;
        }

        // 出力する親密度右
        point = right.friendshipPoint % separate;
        // 親密度の変化値を計算
        addPoint = right.friendshipPoint - right.preFriendshipPoint;

        // レベルアップしたか？
        up = (point <  addPoint) ? true : false;

        // レベルアップ
        if (up)
        {
            imageEffectRightFrendshipLevelUp.SafeActive(true);
            efRightFlag = true;
        }
        else if (0 < addPoint)
        {
            txtEffectRightFrendshipValue.SetLabel(addPoint + "up!");
            txtEffectRightFrendshipValue.SafeActive(true);
            efRightFlag = true;
        }

        // IF テンポラリー
        if (isAniamtion)
        {
            // The effect container is shown only when at least one side has something to show.
            AppDebug.LogError("isAniamtion : " + (efLeftFlag || efRightFlag), "Develop");
            gmoEffect.SafeActive(efLeftFlag || efRightFlag);
        }
    }

    public void EffectOn()
    {
        // Turns the effect container on immediately and lets later SetEffect calls hide it when
        // nothing changed.
        isAniamtion = true;
        gmoEffect.SafeActive(true);
    }

}
