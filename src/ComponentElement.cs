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

    // Element change listeners registered in Init, kept so CleanUp can remove the same delegates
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

        mElementListeners = new ComponentMessenger.ReceiveMessageDelegate[]
        {
            bind<ComponentSettings.EnumElements>(SetElement, ComponentSettings.EnumElements.Dark),
            bind<ComponentSettings.EnumElements>(SetElement, ComponentSettings.EnumElements.Wind),
            bind<ComponentSettings.EnumElements>(SetElement, ComponentSettings.EnumElements.Fire),
            bind<ComponentSettings.EnumElements>(SetElement, ComponentSettings.EnumElements.Water),
            bind<ComponentSettings.EnumElements>(SetElement, ComponentSettings.EnumElements.Earth),
            bind<ComponentSettings.EnumElements>(SetElement, ComponentSettings.EnumElements.Ice),
            bind<ComponentSettings.EnumElements>(SetElement, ComponentSettings.EnumElements.Mud),
            bind<ComponentSettings.EnumElements>(SetElement, ComponentSettings.EnumElements.Magma),
            bind<ComponentSettings.EnumElements>(SetElement, ComponentSettings.EnumElements.Lightning)
        };

        // We want this component to be listening for component messages
        CompMessenger.Listen(ComponentMessages.ELEMENTCHANGE_DARK, mElementListeners[0]);
        CompMessenger.Listen(ComponentMessages.ELEMENTCHANGE_WIND, mElementListeners[1]);
        CompMessenger.Listen(ComponentMessages.ELEMENTCHANGE_FIRE, mElementListeners[2]);
        CompMessenger.Listen(ComponentMessages.ELEMENTCHANGE_WATER, mElementListeners[3]);
        CompMessenger.Listen(ComponentMessages.ELEMENTCHANGE_EARTH, mElementListeners[4]);
        CompMessenger.Listen(ComponentMessages.ELEMENTCHANGE_ICE, mElementListeners[5]);
        CompMessenger.Listen(ComponentMessages.ELEMENTCHANGE_MUD, mElementListeners[6]);
        CompMessenger.Listen(ComponentMessages.ELEMENTCHANGE_MAGMA, mElementListeners[7]);
        CompMessenger.Listen(ComponentMessages.ELEMENTCHANGE_LIGHTNING, mElementListeners[8]);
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
            CompMessenger.Remove(ComponentMessages.ELEMENTCHANGE_DARK, mElementListeners[0]);
            CompMessenger.Remove(ComponentMessages.ELEMENTCHANGE_WIND, mElementListeners[1]);
            CompMessenger.Remove(ComponentMessages.ELEMENTCHANGE_FIRE, mElementListeners[2]);
            CompMessenger.Remove(ComponentMessages.ELEMENTCHANGE_WATER, mElementListeners[3]);
            CompMessenger.Remove(ComponentMessages.ELEMENTCHANGE_EARTH, mElementListeners[4]);
            CompMessenger.Remove(ComponentMessages.ELEMENTCHANGE_ICE, mElementListeners[5]);
            CompMessenger.Remove(ComponentMessages.ELEMENTCHANGE_MUD, mElementListeners[6]);
            CompMessenger.Remove(ComponentMessages.ELEMENTCHANGE_MAGMA, mElementListeners[7]);
            CompMessenger.Remove(ComponentMessages.ELEMENTCHANGE_LIGHTNING, mElementListeners[8]);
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
