/// <summary>
/// Abstract base with no members, so a subclass has nothing to implement.
/// </summary>
public abstract class DrawableDictionary
{
	
}
