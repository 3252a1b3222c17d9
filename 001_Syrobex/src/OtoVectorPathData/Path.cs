namespace OtoVectorPathData
{
	/// <summary>
	/// タイムラインの形（SVG のパスを曲線の並びにしたもの）。JSON で保存される。
	/// </summary>
	public struct Path
	{
		public Curve[] curves;
	}
}
