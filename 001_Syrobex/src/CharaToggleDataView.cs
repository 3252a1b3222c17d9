/*
 * A toggle row for one character, showing its face icon and name. It exposes the toggle, the
 * character and its main group id.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaToggleDataView : PrefabBehaviour {
	[SerializeField]
	[DisplayName("SDキャラ画像")]
	private GameImageView gimgSDChara = null;
	[SerializeField]
	[DisplayName("キャラ名")]
	private Text txtChara = null;
	[SerializeField]
	[DisplayName("トグル")]
	private Toggle _togChara = null;
	[SerializeField]
	[DisplayName("キャラ反転")]
	private bool reverceChara = true;

	public Toggle togChara{ get { return _togChara; } }
	public MstCharaData chara{ get; private set; }
	public int groupId{ get; private set; }
	
	// チャラデータでの初期化
	public void InitDataView( MstCharaData chara )
	{
		// A null character is ignored, so the row keeps its earlier character, icon, name and
		// group id.
		if( chara == null )return;
		this.chara = chara;
		// reverceChara, which defaults to true, is passed through to choose the face icon path.
		gimgSDChara.LoadImageName( chara.GetFaceIconPath(reverceChara) );
		txtChara.SetLabel( chara.charaName, false );
		this.groupId = chara.mainGroupId;
	}

	// トグルチェック
	public void ToggleCheck( bool isCheck )
	{
		this._togChara.isOn = isCheck;
	}
}
