namespace Syrobex
{
	/// <summary>
	/// 範囲（left 以上 right 未満）. 部屋の中の歩ける横幅や、眠る時間帯に使う.
	/// 値の型なので、受け取った側が left/right を詰めても元の範囲は変わらない.
	/// left が right より大きいときは一周して戻る範囲（23 時から 6 時は 23 と 2 を含み 6 は含まない）.
	/// </summary>
	[System.Serializable]
	public struct Range
	{
		public float left;
		public float right;

		public Range(float _left, float _right)
		{
			left = _left;
			right = _right;
		}

		public bool InRange(float value)
		{
			if (left <= right)
			{
				return left <= value && value < right;
			}
			return left <= value || value < right;
		}

		/// <summary>左端に着いた（越えた）か.</summary>
		public bool IsLeft(float value)
		{
			return value <= left;
		}

		/// <summary>右端に着いた（越えた）か.</summary>
		public bool IsRight(float value)
		{
			return right <= value;
		}
	}
}
