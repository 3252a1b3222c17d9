/*
 * Extension methods that add up a float or int value picked from each item of a sequence, in one
 * pass and in the sequence's order.
 */
using System;
using System.Collections.Generic;


namespace ZalroNix
{
	public static class GarnotiaEnumerableExtensions
	{
		// float の合計。要素が無ければ 0。
		public static float SumF<T>(this IEnumerable<T> self, Func<T, float> selector)
		{
			float sum = 0f;
			foreach( T item in self ) {
				sum += selector( item );
			}
			return sum;
		}

		// int の合計。要素が無ければ 0。
		public static int SumI<T>(this IEnumerable<T> self, Func<T, int> selector)
		{
			int sum = 0;
			foreach( T item in self ) {
				sum += selector( item );
			}
			return sum;
		}
	} // class
} // namespace
