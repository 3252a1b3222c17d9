/*
 * Emits window particles at random grid cells, cycling through a small pool of copies of a base
 * particle system made in Awake. The copies are set to not loop and not play on awake, so they
 * show particles only when Emit is called. Each frame, Update looks at the pool slot at
 * nowMakeIndex. A slot that is still playing is skipped at once. Otherwise a timer accumulates,
 * and once it reaches intervalInsantiate the slot moves to a random cell and emits one particle.
 * The timer resets each time the index advances.
 */
#region Namespace

using System;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

#endregion // Namespace


/// <summary>
/// マンションのパーティクルを生成するクラス
/// </summary>
public  class BGGridParticleEffect : ContentsBehaviour
{
    #region Field
    [SerializeField] private ParticleSystem baseParticleSystem;
    [SerializeField] private Transform particleParent;
    [SerializeField] private Vector2 gridSize = new Vector2(81, 161);
    [SerializeField] private Vector3 maxSize = new Vector2(1140, 720);
    [SerializeField] private int makeInstanceCount = 2;
    [SerializeField] private float intervalInsantiate = 0.5f;
    private int maxXIndex;
    private int maxYIndex;
    private ParticleSystem[] instanceParticles;
    private float nowInterval;
    private int nowMakeIndex;
    #endregion

    #region UnityFunction
    // 初期化
    private void Awake()
    {
        // 変数初期化
        nowMakeIndex = 0;
        nowInterval = 0;
        // Integer cell counts, truncated. With the defaults, 1140 / 81 = 14.07 gives 14 columns
        // and 720 / 161 = 4.47 gives 4 rows.
        maxXIndex = (int)(maxSize.x / gridSize.x);
        maxYIndex = (int)(maxSize.y / gridSize.y);

        // パーティクルの最大生成分を生成する
        this.instanceParticles = new ParticleSystem[makeInstanceCount];
        for (int i = 0; i < makeInstanceCount; i++)
        {
            var temp = UnityEngine.Object.Instantiate(baseParticleSystem);

            temp.transform.SetParent(particleParent, false);
            temp.transform.localPosition = Vector3.zero;
            temp.Stop();
            var temp_main = temp.main;
            temp_main.loop = false;
            temp_main.playOnAwake = false;
            temp.gameObject.SetActive(true);

            var rendere = temp.GetComponent<Renderer>();
            if (rendere == null) { AppDebug.LogError("rendere is null", "Develop"); }
            else
            {
                // A sorting order of -1 draws these particles behind renderers at order 0 in the
                // same sorting layer.
                rendere.sortingOrder = -1;
            }
            instanceParticles[i] = temp;
        }
    }

    // マンションの窓のパーティクルを流す
    private void Update()
    {
        if (this.baseParticleSystem == null)
        {
            // Turns the component off when the base system is missing, so Update stops running
            // from then on.
            this.enabled = false;
            return;
        }

        UpdateParticle();
    }
    #endregion

    #region Function
    // パーティクル表示の更新
    private void UpdateParticle()
    {
        // Wraps the index back to the first slot after the last one.
        if (this.nowMakeIndex >= this.instanceParticles.Length)
        {
            this.nowMakeIndex = 0;
        }

        var particle = this.instanceParticles[this.nowMakeIndex];
        // A slot that is still playing is skipped and the timer reset, so the next free slot waits
        // a full interval before it emits.
        if (particle.isPlaying)
        {
            this.nowMakeIndex++;
            this.nowInterval = 0;
        }
        else
        {
            this.nowInterval += Time.deltaTime;

            if (this.nowInterval >= this.intervalInsantiate)
            {
                particle.transform.localPosition = this.GetRandomPosition();
                particle.Emit(1);
                this.nowMakeIndex++;
                this.nowInterval = 0;
            }
        }
    }

    // 座標をランダムで取得
    private Vector3 GetRandomPosition()
    {
        // Random.Range with int arguments excludes the maximum, so the defaults give x in 0..13
        // and y in 0..3. For example, x = 3 and y = 2 give the position (243, -322, 0); y is
        // negated so cells run downward from the parent.
        var x = UnityEngine.Random.Range(0, this.maxXIndex);
        var y = UnityEngine.Random.Range(0, this.maxYIndex);
        return new Vector3(x * this.gridSize.x, -y * this.gridSize.y);
    }
    #endregion
    
}
