using UnityEngine;

/// <summary>
/// Base for every managed component; derived classes override Init, CleanUp and DoUpdate rather
/// than Unity's Awake and OnDestroy.
/// </summary>
[System.Serializable]
public class ComponentBase : MonoBehaviour
{
    private ComponentFamily m_componentFamily;
    private ComponentMessenger m_messenger;
    private ComponentAttributes m_attributes;
    private int m_ID;
    private bool m_bUpdates;

    public int ID
    {
        get { return m_ID; }
        set { m_ID = value; }
    }
    protected ComponentFamily Family
    {
        get { return m_componentFamily; }
        set { m_componentFamily = value; }
    }

    protected ComponentMessenger CompMessenger
    {
        get { return m_messenger; }
    }
    protected bool AutoUpdate
    {
        get { return m_bUpdates; }
        set { m_bUpdates = value; }
    }

    /**
     * \brief Awake is called when the script is being loaded. This is useful for setting things up before the game starts.
     *        This also calls the Init of the derived script class such that initialization occurs right when the component is initialized.
     */
    private void Awake()
    {
        // Both are fetched before Init runs, so a derived Init can already use CompMessenger and
        // the attribute helpers.
        m_messenger = GetComponent<ComponentMessenger>();
        m_attributes = GetComponent<ComponentAttributes>();

        // Each component takes the next counter value from the shared manager, so IDs rise in
        // Awake order.
        ID = UpdateManager.Instance.m_nextID++;
        Init();
    }
    /**
     * \brief OnDestroy is called when the object is getting destroyed. This is useful for cleaning things up such as updating or messaging components.
     */
    private void OnDestroy()
    {
        CleanUp();
    }

    /**
     * \brief This is the part of the component that is called once on initialisation.
     *        Optional to override.
     */
    public virtual void Init() { }

    /**
     * \brief This is the part of the component that is called once on destruction.
     *        Optional to override.
     */
    public virtual void CleanUp() { }

    /**
     * \brief This is the update function for the component. This is to be automatically called by the UpdateManager if subscribed.
     *        Optional to override.
     * \param deltaTime The time between each frame.
     */
    public virtual void DoUpdate(float deltaTime) { }

    /**
     * \brief Adds an attribute to the component.
     * \param key The name of the attribute.
     * \param data The stored data in the attribute.
     * \return The attribute that was added. Null if failed.
     */
    public Attribute<T> AddAttribute<T>(AttributeKeys key, T data)
    {
        // Every attribute call forwards to the sibling ComponentAttributes, so it must sit on the
        // same GameObject.
        return m_attributes.AddAttribute<T>(key, data);
    }
    /**
     * \brief Removes an attribute from the component.
     * \param key The name of the attribute.
     */
    public void RemoveAttribute(AttributeKeys key)
    {
        m_attributes.RemoveAttribute(key);
    }
    /**
     * \brief Sets an attribute in the component.
     * \param key The name of the attribute.
     * \param data The updated data for the attribute.
     */
    public void SetAttribute<T>(AttributeKeys key, T data)
    {
        m_attributes.SetAttribute<T>(key, data);
    }
    /**
     * \brief Gets an attribute from the component.
     * \param key The name of the attribute.
     * \return The found attribute from the component. Null if not found.
     */
    public Attribute<T> GetAttribute<T>(AttributeKeys key)
    {
        return m_attributes.GetAttribute<T>(key);
    }

    /**
     * \brief Automatically subscribes this component to the update manager if it is not already subscribed.
     */
    public virtual void EnableUpdates()
    {
        // The flag stops a second registration with the update manager when this is called twice.
        if(m_bUpdates) return;
        m_bUpdates = true;
        // Registers under the current Family, so a derived class must set Family before calling
        // this.
        UpdateManager.Instance.RegisterUpdater(m_componentFamily, this);
    }
    /**
     * \brief Automatically unsubscribes this component from the update manager if it is already subscribed.
     */
    public void DisableUpdates()
    {
        // Unregisters under the current Family; changing Family while subscribed would unregister
        // from a different family.
        if(!m_bUpdates) return;
        m_bUpdates = false;
        UpdateManager.Instance.UnregisterUpdater(m_componentFamily, this);
    }
    
    public virtual void DoCreate() { }
    public virtual void DoDestroy() { }
}
