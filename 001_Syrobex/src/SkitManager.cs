using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スキット（ISkitCommand の並び）を順に実行する
/// </summary>
public class SkitManager
{
	Queue<ISkitCommand> commands = new Queue<ISkitCommand>();

	/// <summary>
	/// 実行中か（Run の前に呼び出し側が立てることもある）
	/// </summary>
	public bool isRun { get; set; }

	/// <summary>
	/// コマンドを後ろに積む（null は積まない）
	/// </summary>
	public void AddCommand(ISkitCommand command)
	{
		if (null != command)
		{
			commands.Enqueue(command);
		}
	}

	/// <summary>
	/// 積んだコマンドを1つずつ終わるまで実行し、空になったら callback を呼ぶ。
	/// 実行中に積まれたコマンドも続けて実行する。
	/// 終わるのは早くても次のフレーム（呼び出し側は isRun を立てて開始し、次のフレームから isRun を見て待つ）
	/// </summary>
	public IEnumerator Run(System.Action callback = null)
	{
		isRun = true;
		while (0 < commands.Count)
		{
			ISkitCommand command = commands.Dequeue();
			AppDebug.Log("Skit:" + command.GetType().Name, "Develop");
			yield return command.Execute();
		}
		yield return null;
		isRun = false;
		if (null != callback)
		{
			callback();
		}
	}

	/// <summary>
	/// 積んだコマンドを捨てる（実行中のコルーチンは呼び出し側が止める）
	/// </summary>
	public void Clear()
	{
		commands.Clear();
		isRun = false;
	}
}
