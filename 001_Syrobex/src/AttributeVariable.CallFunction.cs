/// <summary>
/// 指定した関数を呼び出すコールバック属性
/// </summary>
public class CallFunctionAttribute : UnityEngine.PropertyAttribute
{
	/// <summary>
	/// Name of the function the attribute refers to; the two-argument constructor sets arguments to
	/// an empty array, never null.
	/// </summary>
	public string functionName = string.Empty;
	public object[] arguments;
	public bool elementOnly;

	#region コンストラクタ
	public CallFunctionAttribute(string functionName, bool elementOnly = false)
		: base()
	{
		this.functionName = functionName;
		this.arguments = new object[0];
		this.elementOnly = elementOnly;
	}
	/// <summary>
	/// Calling with no extra values also gives an empty array, but passing a single null as the
	/// params argument stores null in arguments.
	/// </summary>
	public CallFunctionAttribute(string functionName, bool elementOnly, params object[] arguments) : base()
	{
		this.functionName = functionName;
		this.arguments = arguments;
		this.elementOnly = elementOnly;
	}
	#endregion
}
