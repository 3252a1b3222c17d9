using System.Collections;

/// <summary>
/// スキットコマンドのインターフェイス
/// </summary>
public interface ISkitCommand
{
    /// <summary>
    /// スキット中で設定された値をセットする
    /// </summary>
    void SetData(params object[] args);

    /// <summary>
    /// スキットのコマンド実行
    /// </summary>
    IEnumerator Execute();
}
