/// <summary>
/// ボタンの遷移先などのパラメータを持つコンポーネントの印.
/// </summary>
public interface IButtonParam
{
}
