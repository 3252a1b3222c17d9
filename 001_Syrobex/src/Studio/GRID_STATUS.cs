namespace Studio
{
	/// <summary>
	/// State of one floor cell (StudioManager.floorStatus). Only NONE is free for a character to walk
	/// to; OBJECT is a placed floor piece, ADDING a piece not yet confirmed, and OUT_OF_RANGE answers
	/// for a cell off the floor.
	/// </summary>
	public enum GRID_STATUS
	{
		NONE,
		OBJECT,
		CHARA,
		ADDING,
		OUT_OF_RANGE,
	}
}
