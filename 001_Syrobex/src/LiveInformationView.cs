/*
 * Fills a profile panel with clear and full-combo counts for each difficulty and with the
 * favourite song, and lets the user flip between the normal and carnival difficulty panels.
 * InitView writes every label, wires the two switch buttons and ends in SwitchMode(false), so the
 * normal panel shows first each time. Both button handlers go through SwitchMode, which keeps the
 * two roots and the two button states opposite each other.
 */
using UnityEngine;
using UnityEngine.UI;
using StateType = AppDefine.LIVE_DIFFICULTY;

public class LiveInformationView : PrefabBehaviour
{
    [SerializeField]
    private Text txtEasyClearCnt;

    [SerializeField]
    private Text txtNormalClearCnt;

    [SerializeField]
    private Text txtHardClearCnt;

    [SerializeField]
    private Text txtExpertClearCnt;

	/// <summary>
	/// Carnival counts exist only for the hard and expert levels, read with C_HARD and C_EXPERT.
	/// </summary>
	[SerializeField]
	private Text txtCarnivalHardClearCnt;

	[SerializeField]
	private Text txtCarnivalExpertClearCnt;

	[SerializeField]
	private Text txtEasyFullChainCnt;

	[SerializeField]
	private Text txtNormalFullChainCnt;

	[SerializeField]
	private Text txtHardFullChainCnt;

	[SerializeField]
	private Text txtExpertFullChainCnt;

	[SerializeField]
	private Text txtCarnivalHardFullChainCnt;

	[SerializeField]
	private Text txtCarnivalExpertFullChainCnt;

    [SerializeField]
    private MusicDataView musicView;

    [SerializeField]
    private Text txtTargetMusicClearCount;

    [SerializeField]
    private GameObject gmoNoramlRoot;

    [SerializeField]
    private GameObject gmoCarnivalRoot;

    [SerializeField]
    private ButtonComponent btnSwitchNormal;

    [SerializeField]
    private ButtonComponent btnSwitchCarnival;

	public void InitView(UserProfileData userProfileData)
    {
        this.txtEasyClearCnt.SetLabel(userProfileData.GetClearCount(StateType.EASY));
        this.txtNormalClearCnt.SetLabel(userProfileData.GetClearCount(StateType.NORMAL));
        this.txtHardClearCnt.SetLabel(userProfileData.GetClearCount(StateType.HARD));
        this.txtExpertClearCnt.SetLabel(userProfileData.GetClearCount(StateType.EXPERT));
		this.txtCarnivalHardClearCnt.SetLabel(userProfileData.GetClearCount(StateType.C_HARD));
		this.txtCarnivalExpertClearCnt.SetLabel(userProfileData.GetClearCount(StateType.C_EXPERT));

        // FullCombo数
        this.txtEasyFullChainCnt.SetLabel(userProfileData.GetFullComboCount(StateType.EASY));
        this.txtNormalFullChainCnt.SetLabel(userProfileData.GetFullComboCount(StateType.NORMAL));
        this.txtHardFullChainCnt.SetLabel(userProfileData.GetFullComboCount(StateType.HARD));
        this.txtExpertFullChainCnt.SetLabel(userProfileData.GetFullComboCount(StateType.EXPERT));
		this.txtCarnivalHardFullChainCnt.SetLabel(userProfileData.GetFullComboCount(StateType.C_HARD));
		this.txtCarnivalExpertFullChainCnt.SetLabel(userProfileData.GetFullComboCount(StateType.C_EXPERT));

        // お気に入り曲
        if (this.musicView != null && Cache.mst.music.ContainsKey(userProfileData.favoriteMusicId))
        {
            this.musicView.Init(Cache.mst.music[userProfileData.favoriteMusicId]);
            this.musicView.CheckClearCount(userProfileData.favoriteMusicClearCount);
        }
        // The clear count label is set even when the song is missing from the master table.
        this.txtTargetMusicClearCount.SetLabel(userProfileData.favoriteMusicClearCount);

		this.btnSwitchNormal.SetBtnInit(this.OnPushSwitchNormal);
		this.btnSwitchCarnival.SetBtnInit(this.OnPushSwitchCarnival);
		
		// Resets to the normal panel on every InitView, whichever mode was shown before.
		this.SwitchMode(false);
    }
	// ノーマル/カーニバルを切り替え
	// Init関数を呼んだ後、SwitchModeは必ず呼ぶこと
	private void OnPushSwitchNormal()
	{
		this.SwitchMode(false);
	}

	// ノーマル/カーニバルを切り替え
	// Init関数を呼んだ後、SwitchModeは必ず呼ぶこと
	private void OnPushSwitchCarnival()
	{
		this.SwitchMode(true);
	}

	// 表示を切り替え
	// Init関数を呼んだ後、SwitchModeは必ず呼ぶこと
	private void SwitchMode(bool isCarnival)
	{
		// 通常難易度のデータのルート
		this.gmoNoramlRoot.SafeActive(!isCarnival);

		// カーニバル難易度のデータのルート
		this.gmoCarnivalRoot.SafeActive(isCarnival);

		// ボタン
		if (this.btnSwitchNormal != null)
			this.btnSwitchNormal.State = !isCarnival;
		// Each button shows as selected only for the panel that is active.
		if (this.btnSwitchCarnival != null)
			this.btnSwitchCarnival.State = isCarnival;
	}
}
