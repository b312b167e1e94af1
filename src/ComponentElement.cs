using System;
using UnityEngine;
using System.Collections.Generic;

// Handles the physical representation of a component based on its element type. This does
// NOT handle logic on how a component behaves.
[RequireComponent(typeof(ComponentPlaneSpriteRenderer))]
public class ComponentElement : ComponentBase
{

    public ComponentSettings.EnumElements mElement;
    #region Overrides
    public ComponentSettings.EnumElementsPrefab prefabType;
    public int agentNumber;
    #endregion

    private List<BaseElement> mElementList;

    private ComponentPlaneSpriteRenderer mTargetSpriteRenderer;

    // The element that is currently being executed
    private BaseElement mCurrentElement;

    // The material that should be used by this element
    private Material mElementMaterial;

    // Post-fix color for the texture
    private string mPostfixElementName;

    // Has the element been initialized
    private bool mInitialized;

    #region Overrides
    private bool mFirstInit = true;
    #endregion

    // Each element change message and the element it switches to
    private static readonly (ComponentMessages message, ComponentSettings.EnumElements element)[] mElementChanges =
    {
        (ComponentMessages.ELEMENTCHANGE_DARK, ComponentSettings.EnumElements.Dark),
        (ComponentMessages.ELEMENTCHANGE_WIND, ComponentSettings.EnumElements.Wind),
        (ComponentMessages.ELEMENTCHANGE_FIRE, ComponentSettings.EnumElements.Fire),
        (ComponentMessages.ELEMENTCHANGE_WATER, ComponentSettings.EnumElements.Water),
        (ComponentMessages.ELEMENTCHANGE_EARTH, ComponentSettings.EnumElements.Earth),
        (ComponentMessages.ELEMENTCHANGE_ICE, ComponentSettings.EnumElements.Ice),
        (ComponentMessages.ELEMENTCHANGE_MUD, ComponentSettings.EnumElements.Mud),
        (ComponentMessages.ELEMENTCHANGE_MAGMA, ComponentSettings.EnumElements.Magma),
        (ComponentMessages.ELEMENTCHANGE_LIGHTNING, ComponentSettings.EnumElements.Lightning)
    };

    // Element change listeners registered in Init, in mElementChanges order, kept so CleanUp can
    // remove the same delegates
    private ComponentMessenger.ReceiveMessageDelegate[] mElementListeners;

    static ComponentMessenger.ReceiveMessageDelegate bind<T>(Action<T> action, T value)
    {
        return () =>
        {
            action(value);
        };
    }

    // Default Constructor on this component
    public override void Init()
    {
        // Get the sprite renderer
        mTargetSpriteRenderer = GetComponent<ComponentPlaneSpriteRenderer>();

        if (mTargetSpriteRenderer == null)
        {
            // Couldn't find the component - dead object
            mInitialized = false;
			return;
        }
        
        mInitialized = true;

        #region Overrides
        // Runs only on the first Init of the player sprite; later Init calls keep the element
        // chosen here.
        if (prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer && mFirstInit)
        {
            // Make sure we only run this once
            mFirstInit = false;
            agentNumber = FlockManager.Instance.flockCounter;
            // Setting element of this character to the highest of the team
            if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
            {
                mElement = ComponentSettings.EnumElements.Dark;
            }
            else
            {
                // Get the highest element type
                int index = 0;

                // Picks the element with the highest team hard attack; ties keep the lower index,
                // so Dark wins when all are equal.
                for (int e = 0; e < DarkletTeamManager.Instance.mElementalAttackHard.Length; e++)
                {
                    if (DarkletTeamManager.Instance.mElementalAttackHard[e] > DarkletTeamManager.Instance.mElementalAttackHard[index])
                    {
                       index = e;
                    }
                    
                }

                // Assumes the team's attack array uses the same order as EnumElements.
                mElement = (ComponentSettings.EnumElements)index;
            }
        }
        #endregion
        // Visits all the object types in ComponentSettings and instantiates them for
        // use. Custom elements should be added at the end of the list declaration and
        // ComponentSettings.EnumElements list to ensure they are not overwritten. 
        mElementList = new List<BaseElement>(10);

        // One instance per element type; SetElement indexes this list by EnumElements value, so
        // both lists must stay in the same order.
        foreach (Type type in ComponentSettings.ElementTypes)
        {
            // Instantiate and store our new element
            BaseElement temp = (BaseElement)Activator.CreateInstance(type);
            mElementList.Add(temp);
        }

        // Start at null
        mCurrentElement = null;

        // We want this component to be listening for component messages
        mElementListeners = new ComponentMessenger.ReceiveMessageDelegate[mElementChanges.Length];
        for (int i = 0; i < mElementChanges.Length; i++)
        {
            mElementListeners[i] = bind<ComponentSettings.EnumElements>(SetElement, mElementChanges[i].element);
            CompMessenger.Listen(mElementChanges[i].message, mElementListeners[i]);
        }
        CompMessenger.Listen(ComponentMessages.ENABLE_AGENT, OnEnableAgent);
        CompMessenger.Listen(ComponentMessages.LEVELLOADED, OnEnableAgent);

    }

    void OnEnable()
    {
       
        Family = ComponentFamily.RENDERING;
        EnableUpdates();
    }

    #region Overrides
    void OnEnableAgent()
    {
        SetElement(mElement);
    }
    #endregion
    public override void CleanUp()
    {
        // Remove is handed the same delegates that Init registered.
        if (mElementListeners != null)
        {
            for (int i = 0; i < mElementChanges.Length; i++)
            {
                CompMessenger.Remove(mElementChanges[i].message, mElementListeners[i]);
            }
        }
        CompMessenger.Remove(ComponentMessages.ENABLE_AGENT, OnEnableAgent);
        CompMessenger.Remove(ComponentMessages.LEVELLOADED, OnEnableAgent);
    }

    // Calls update on the current element
    public override void DoUpdate(float deltaTime)
    {
        // Check if we should execute an element
        if (mCurrentElement != null)
        {
            mCurrentElement.Update(deltaTime);
        }
    }

    public ComponentPlaneSpriteRenderer GetSpriteRenderer()
    {
        return mTargetSpriteRenderer;
    }

    // Sets the element of this sprite to the defined type
    public void SetElement(ComponentSettings.EnumElements newElement)
    {
        // Make sure the new element is within our range of the list
        if (newElement >= ComponentSettings.EnumElements.Num_Elems)
        {
            mInitialized = false;
            return;
        }

        mInitialized = true;

        // Clean up our old element otherwise we leak resources
        if (mCurrentElement != null)
        {
            mCurrentElement.CleanUp();
        }

        // All three drop components are expected to be present; any that is missing makes the
        // assignments below throw.
        mCurrentElement = mElementList[(int)newElement];
        ComponentDropObject[] drops = GetComponents<ComponentDropObject>();
        ComponentDropObject drop1 = null;
        ComponentDropObject drop2 = null;
        ComponentDropObject drop3 = null;
        foreach (ComponentDropObject drop in drops)
        {

            if (drop.MessageToDrop == ComponentMessages.CHARGER_PULSATE)
            {
                drop1 = drop;
            }
            if (drop.MessageToDrop == ComponentMessages.DARK_BURST_ON)
            {
                drop2 = drop;
            }
            if (drop.MessageToDrop == ComponentMessages.DARK_BURST_OFF)
            {
                drop3 = drop;
            }

        }

        // Magma turns off both dark-burst drops and uses the magma variant of the pulsate drop;
        // every other element restores the defaults.
        if (newElement == ComponentSettings.EnumElements.Magma)
        {
            
            drop2.drop = false;
            drop3.drop = false;
            drop1.ItemDrop = GameObjectType.AGENT_PLAYER_DARK_BURST_BACK_MAGMA;

        }
        else
        {
            drop2.drop = true;
            drop3.drop = true;
            drop1.ItemDrop = GameObjectType.AGENT_PLAYER_DARK_BURST_BACK;

        }
        // Store the new element
        mElement = newElement;

        // Call the init function
        mCurrentElement.Init(this);

        // The element is recorded as a game object attribute before ELEMENTCHANGE is published, so
        // listeners can read the new value.
        GameObjectManager.Instance.SetAttribute<ComponentSettings.EnumElements>(this.gameObject, AttributeKeys.ELEMENT, newElement);

        CompMessenger.Publish(ComponentMessages.ELEMENTCHANGE);
    }
}
