using UnityEngine;

// Base class for all element behaviours of a component
/// <summary>
/// Base strategy for one element on a ComponentElement; Init applies the element's weapon settings
/// and CleanUp undoes them, so each Init must be paired with a CleanUp before another element's
/// Init.
/// </summary>
public abstract class BaseElement
{
    /// <summary>
    /// Owning component, handed in through Init.
    /// </summary>
    protected ComponentElement mParent;

    // Can't instantiate anything in this class
    protected BaseElement()
    {
    }

    // Initializes this base element
    public abstract void Init(ComponentElement parentComponent);

    // Destroys this base element
    public abstract void CleanUp();

    // Updates this base element
    public virtual void Update(float deltaTime)
    {
    }
}
