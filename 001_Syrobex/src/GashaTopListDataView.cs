/*
 * Shows one lottery banner in a list and forwards its button press to a caller-supplied callback.
 * SetData loads the banner image, either by looking up master data for a real entry or by
 * formatting a path for a tutorial entry. Callers then toggle OnCenter/OnCenterChange to nudge the
 * banner and hide or show its cover, and use PlayEffect/StopEffect for particles. SetData must run
 * before OnCenter, since centring reads the recorded position.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class GashaTopListDataView : PrefabBehaviour {
    [SerializeField, DisplayName("ガシャバナー")]
    private GameImageView imgIcon;
    [SerializeField, DisplayName("ボタン")]
    private ButtonComponent btn;
    [SerializeField, DisplayName("パーティクル")]
    private ParticleSystem particle;
    [SerializeField, DisplayName("カバー")]
    private Image imgCover;

    private Action clicked;
    private Vector3 originPosition;

    public MstGashaData mst { get; private set; }
    public int index { get; private set; }

    /// <summary>
    /// Binds one lottery entry. Tutorial data returns early, so mst stays unset; originPosition
    /// is recorded on both paths, so centring offsets from the banner's layout position.
    /// </summary>
    public void SetData(GashaData data, Action clicked, int index) {
        // OnClick reads the clicked field when pressed, so registering it before the callback is
        // stored still works.
        btn.BtnInit(OnClick);
        this.index = index;
        this.clicked = clicked;

        if (data is TutorialGashaData) {
            var tutorialData = data as TutorialGashaData;
            SetDataFromTutorial(tutorialData);
            originPosition = imgIcon.rectTransform.localPosition;
            return;
        }
        // Master data is looked up by gashaId; the banner image name comes from that record.
        mst = Cache.mst.GetGashaData((data as GashaData).gashaId);
        imgIcon.LoadImageName(mst.gashaBannerImage);
        originPosition = imgIcon.rectTransform.localPosition;
    }

    private void SetDataFromTutorial(TutorialGashaData tutorialData) {
        // The id is zero-padded to six digits, e.g. gashaId 12 gives "banner_000012".
        string tutorialGashaBannerKey = string.Format("banner_{0:D6}", tutorialData.gashaId);
        string tutorialGashaBannerPath = string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.GASHA_BANNER], tutorialGashaBannerKey);
        imgIcon.LoadImageName(tutorialGashaBannerPath);
    }

    private void OnClick() {
        // A null callback makes the press do nothing.
        if (clicked != null) clicked();
    }

    public void OnCenter() {
        // The offset is computed from originPosition rather than the current position, so repeated
        // calls stay 5 units right instead of drifting further.
        imgIcon.rectTransform.localPosition = new Vector3(originPosition.x + 5, originPosition.y, originPosition.z);
        imgCover.enabled = false;
    }
    public void OnCenterChange() {
        imgIcon.rectTransform.localPosition = originPosition;
        imgCover.enabled = true;
    }

    public void PlayEffect() {
        particle.Play();
    }
    public void StopEffect() {
        particle.Stop();
        // Clear removes particles already emitted, so none linger after stopping.
        particle.Clear();
    }
}
