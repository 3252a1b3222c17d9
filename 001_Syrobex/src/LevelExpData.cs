/// <summary>
/// レベル/経験値テーブルの一行の基底。経験値ゲージ(ExpGaugeView)がレベル毎に読む。
/// </summary>
public abstract class LevelExpData
{
	// レベル
	public abstract int level { get; }
	// このレベルに到達する経験値の合計
	public abstract int needExpValue { get; }
	// 次のレベルに到達する経験値の合計
	public abstract int nextExpValue { get; }
}
