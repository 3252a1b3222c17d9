/*
 * Clones a Unity object with Instantiate and returns it as the same type, or null if the cast
 * fails.
 */
using UnityEngine;


namespace ZalroNix
{
	public static class GarnotiaUnityObjectExtensions
	{
		// 複製を作成して、安全なキャストを経た上で返す。
		public static T CloneAs<T>(this T self) where T : UnityEngine.Object
		{
			return GameObject.Instantiate(self) as T;
		}
	} // class
} // namespace
