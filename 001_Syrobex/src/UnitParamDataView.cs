/*
 * Fills a unit's name and three parameter labels from a UserUnitData, formatting each parameter
 * through the same Talent text entry the card view uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitParamDataView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("ユニット名")]
    private Text txtUnitName = null;

    [SerializeField]
    [DisplayName("Love値")]
    private Text txtUnitRedParam = null;

    [SerializeField]
    [DisplayName("Power値")]
    private Text txtUnitYellowParam = null;

    [SerializeField]
    [DisplayName("Cool値")]
    private Text txtUnitBlueParam = null;

    //========メソッド=========
    /// <summary>
    /// UnitParamの設定
    /// </summary>
    public void UnitParamSetting(UserUnitData userUnitData)
    {
        this.txtUnitName.SetLabel(userUnitData.unitName);
        // userUnitData must be non-null; the red, yellow and blue values fill the Love, Power and
        // Cool labels.
        this.txtUnitRedParam.SetLabel(AppTextData.GetText("Talent", 1903, userUnitData.redParam));
        this.txtUnitYellowParam.SetLabel(AppTextData.GetText("Talent", 1903, userUnitData.yellowParam));
        this.txtUnitBlueParam.SetLabel(AppTextData.GetText("Talent", 1903, userUnitData.blueParam));
    }

    public void ChangeEffectAction()
    {
    }
}
