/*
 * Throws InvalidOperationException for a call made in a wrong state.
 */
namespace ZalroNix
{
	// 例外の送出をまとめる。
	public static class GarnotiaException
	{
		// 今の状態では呼べない操作。
		public static void ThrowInvalidOperation()
		{
			throw new System.InvalidOperationException();
		}
	} // class
} // namespace
