namespace OtoVectorPathData
{
	/// <summary>
	/// パス上の座標
	/// </summary>
	public struct Point
	{
		public float x;
		public float y;
	}
}
