public enum WorldElements
{
	// Misc hax , start from negative first
	Main_Menu = -4, Lobby, Challenges, World_Map, 

	// Element Worlds
	Dark, 
	Wind, Lightning, Fire, Magma, 
	Earth, Mud, Water, Ice,

	Tutorial,
	/// <summary>
	/// Num_Elems is 10: Dark at 0 through Ice at 8, plus Tutorial at 9.
	/// </summary>
	Num_Elems,

}
