/*
 * Shows a notice that a map spot was released, with its name and the release time in whole
 * minutes. It plays a confetti effect when effectManager is assigned. SetData must be called
 * before the modal appears.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class SpotReleasedTextModalController : ModalController
{
    [SerializeField]
    private Text txtReleaed;

    [SerializeField]
    private Text txtReleasedTime;

    public MstMapSpotData spotData { get; private set; }
    public MstMapSpotReleaseKeyData releaseKeyData { get; private set; }

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="_spotData">Target spot.</param>
    /// <param name="_releaseKeyData">Release key data.</param>
    public void SetData(MstMapSpotData _spotData, MstMapSpotReleaseKeyData _releaseKeyData)
    {
        spotData = _spotData;
        releaseKeyData = _releaseKeyData;
    }

    override protected void ViewActionWillApper()
    {
        txtReleaed.SetLabel(AppTextData.GetText("Live", 1004,spotData.name));
        // releaseTimeSec is divided as integers, so 150 seconds shows 2 minutes.
        txtReleasedTime.SetLabel(AppTextData.GetText("Live", 1005,releaseKeyData.releaseTimeSec / 60 ));
        
        if (effectManager != null)
        {
            // The effect is created in the load callback, 350 units above this transform and
            // turned 90 degrees about X.
            AppUtility.Load<GameObject>("Prefabs/Common/Parts/EffectConfettiView", (GameObject _prefab) =>
            {
                effectManager.CreateEffect(_prefab, transform, new Vector3(0, 350, 0), Quaternion.Euler(90, 0, 0), 0, -1);
            }, Cache.CACHE_TYPE.PANEL);
        }

        // The labels and the effect request are set up before the base appearance runs.
        base.ViewActionWillApper ();
    }

    public Syrobex.ParticleEffectManager effectManager;
}
