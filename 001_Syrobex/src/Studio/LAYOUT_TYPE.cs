namespace Studio
{
	/// <summary>
	/// The surface a studio object is laid on. NONE is the unset value of an object's inspector field.
	/// </summary>
	public enum LAYOUT_TYPE
	{
		NONE,
		FLOOR,
		WALL,
		CELLING,
	}
}
