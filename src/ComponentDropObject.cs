using UnityEngine;

public class ComponentDropObject : ComponentBase
{
    /// <summary>
    /// The message to listen to, to
    /// create an instance of the object with the prefab
    /// </summary>
    public ComponentMessages MessageToDrop = ComponentMessages.NONE;

    /// <summary>
    /// What object to drop
    /// </summary>
    public GameObjectType ItemDrop = GameObjectType.NULL;
	
    public ComponentMessages messageToEnable = ComponentMessages.NONE;
    public ComponentMessages messagetoDisable = ComponentMessages.NONE;
	
    /// <summary>
    /// As named
    /// </summary>
    public Vector3 dropOffset;
	
    /// <summary>
    /// Whether to parent the dropped item into this object
    /// </summary>
    public bool parentDroppedItem = false;

    /// <summary>
    /// Whether to rotate the item parallel to this object
    /// false meaning no rotation
    /// </summary>
    public bool rotateDroppedObject = true;

    /// <summary>
    /// Gate toggled by the enable and disable messages; while false, drop messages are ignored.
    /// </summary>
    public bool drop = true;

    public override void Init()
    {
        Family = ComponentFamily.DESTRUCTION;

        CompMessenger.Listen(MessageToDrop, Drop);
        CompMessenger.Listen(messageToEnable, OnDropEnable);
        CompMessenger.Listen(messagetoDisable, OnDropDisable);
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(MessageToDrop, Drop);
        CompMessenger.Remove(messageToEnable, OnDropEnable);
        CompMessenger.Remove(messagetoDisable, OnDropDisable);
    }
    public void OnDropEnable()
    {
        drop = true;
    }
    public void OnDropDisable()
    {
        drop = false;
    }
    public void Drop()
    {
        if (drop)
        {
            // An OBJECT_DROPPED attribute, when present, overrides the inspector's ItemDrop and
            // keeps doing so afterwards.
            Attribute<GameObjectType> objectDropped = GetAttribute<GameObjectType>(AttributeKeys.OBJECT_DROPPED);
            if (objectDropped != null)
            {
                ItemDrop = objectDropped.Value;
            }

            // Spawning is deferred to a creation job instead of happening inside the message
            // callback.
            UpdateManager.Instance.AddCreationJob(this);
        }
    }

    public override void DoCreate()
    {
        // NONE means nothing to drop, so the job does nothing.
        if (ItemDrop != GameObjectType.NULL)
        {
            GameObject spawnt = GameObjectManager.Instance.CreateGameObject(ItemDrop, false);
            Transform spawnTransform = spawnt.transform;
            Transform parent = transform;
            if (parentDroppedItem)
                spawnTransform.SetParent(parent);

            spawnTransform.position = parent.position + dropOffset;
            if (rotateDroppedObject)
                spawnTransform.rotation = parent.rotation;

            // Lets the spawned object's components react to its new placement.
            GameObjectManager.Instance.Publish(spawnt, ComponentMessages.POSITION_UPDATED);
        }
    }
}
