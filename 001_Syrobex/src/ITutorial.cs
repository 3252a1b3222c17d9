/// <summary>
/// チュートリアルインターフェイス
/// </summary>
public interface ITutorial
{
    /// <summary>
    /// チュートリアル情報の生成
    /// </summary>
    void TutorialViewActionPrep();

    /// <summary>
    /// インスタンス化
    /// </summary>
    void TutorialViewActionInstantiate();

    /// <summary>
    /// 表示前呼び出し
    /// </summary>
    void TutorialViewActionWillApper();

    /// <summary>
    /// 表示後呼び出し
    /// </summary>
    void TutorialViewActionDidApper();

    /// <summary>
    /// 非表示前呼び出し
    /// </summary>
    void TutorialViewActionWillDisappear();
}
