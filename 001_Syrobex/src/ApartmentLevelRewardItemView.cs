/// <summary>
/// 寮レベル報酬アイテム
/// </summary>
public class ApartmentLevelRewardItemView : ItemDataView {
    //プレハブ読み込んでからアイテムが始めて表示される時までの間に、カウンタがバグります
    //それ防止のオーバーライド
    void Awake()
    {
        // Sets the base view's flags on load, before the first ViewWillApper, so the view starts
        // undisplayed but ready.
        displayed = false;
        isReady = true;
        isAutoInActive = true;
        isDestory = false;
    }
}
