namespace Studio
{
	/// <summary>
	/// What a StudioObject is. Furniture answers OBJECT; the edit mode's removal tests the same kind
	/// under the name SIMPLE, so SIMPLE is OBJECT.
	/// </summary>
	public enum OBJECT_TYPE
	{
		OBJECT,
		SIMPLE = OBJECT,
		CHARA,
	}
}
