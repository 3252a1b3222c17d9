using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ライブに反映するスキルのデータボタン
/// </summary>
public class SkillDataView : PrefabBehaviour
{
	/// <summary> スキル名テキスト </summary>
	public Text lblSkillName;

	/// <summary> スキルのコメントテキスト </summary>
	public Text lblSkillComment;

	/// <summary> スキルのライブコメントテキスト </summary>
	public Text lblSkillDescription;

	/// <summary> アクティブ時オブジェクト </summary>
	public GameObject objSkillActive;

	/// <summary>非アクティブ時オブジェクト </summary>
	public GameObject objSkillUnActive;

	/// <summary>
	///  スキルデータを設定する
	/// </summary>
	/// <param name="skill">スキル情報</param>
	public void InitSkillDataView(MstSkillData skill)
	{
		if (skill == null)
		{
			// A null skill shows the placeholder texts and switches the view to its inactive
			// state.
			InitDefaultText();
			return;
		}
		
		lblSkillName.SetLabel(skill.name);

		lblSkillDescription.SetLabel(skill.liveComment);

		lblSkillComment.SetLabel(skill.comment);

		// The active and inactive objects are always set opposite to each other, so exactly one of
		// them shows.
		UtilComponent.SetActive(objSkillActive, true);

		UtilComponent.SetActive(objSkillUnActive, false);
	}


	/// <summary>
	///  デフォルトテキストを設定する
	/// </summary>
	public void InitDefaultText()
	{
		lblSkillName.SetLabel(AppTextData.GetText("Common",1102));

		lblSkillDescription.SetLabel(AppTextData.GetText("Common",1103));
		
		lblSkillComment.SetLabel(AppTextData.GetText("Common",1104));

		UtilComponent.SetActive(objSkillActive, false);

		UtilComponent.SetActive(objSkillUnActive, true);
	}

	/// <summary>
	///  スクロールの少しずれを戻す
	/// </summary>
	public void ResetMarquee()
	{

	}
}
