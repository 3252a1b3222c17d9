/*
 * Adds two in-place shuffles and a null-or-empty test to List<T>. ShuffleFast runs a Fisher–Yates
 * pass with a System.Random seeded from a new Guid's hash. Shuffle tags each index with a new
 * Guid, sorts the tags, and rebuilds the list in that order.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Syrobex
{
	/// <summary>
	/// 拡張メソッド
	/// </summary>
	public static class ListExtension
	{
		public static void ShuffleFast<T>(this List<T> self)
		{
			var rand = new System.Random(Guid.NewGuid().GetHashCode());

			int n = self.Count;
			while (1 < n)
			{
				n--;
				// k is drawn from 0 to n inclusive, so an element may stay where it is; a list
				// with 0 or 1 items is left unchanged.
				int k = rand.Next(n + 1);
				T value = self[k];
				self[k] = self[n];
				self[n] = value;
			}
		}

		/// <summary>
		/// nullか空か
		/// </summary>
		public static bool IsNullOrEmpty<T>(this List<T> self)
		{
			return self == null || self.Count == 0;
		}

		private struct ShuffleData
		{
			public int		index;
			public Guid		guid;
		}
		private static Comparison<ShuffleData> compareFunc = (a, b) =>
 {
	 return (a.guid.CompareTo(b.guid));
 };

		/// <summary>
		/// ギュっとシャッフル。
		/// </summary>
		public static void Shuffle<T>(this List<T> self)
		{
			int count = self.Count;
			List<ShuffleData> work = new List<ShuffleData>(count);
			for (int i = 0; i < count; ++i)
			{
				work.Add(new ShuffleData() { index = i, guid = Guid.NewGuid() });
			}
			work.Sort(compareFunc);
			List<T> clone = new List<T>(count);
			for (int i = 0; i < count; ++i)
			{
				clone.Add(self[work[i].index]);
			}
			// Rebuilding through clone leaves the caller's list object in place, so other
			// references to it see the new order.
			self.Clear();
			self.AddRange(clone);
		}
	}
}
