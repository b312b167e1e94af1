/*
 * Keeps a sprite's z depth tied to its position, recomputing it on POSITION_UPDATED, on enable,
 * and every update when AutoUpdateLayer is set, then publishing LAYER_UPDATED. The sprite sorting
 * order is set once from Layer in Init.
 */
using UnityEngine;

/// <summary>
/// Component that handles depth sorting 
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class ComponentLayer : ComponentBase
{
    public bool AutoUpdateLayer;
    public GameObjectLayers Layer;
    public float basePointOffset;
    public float zOffset;
    
    public override void Init()
    {
        base.Init();

        // assign layer
         GetComponent<SpriteRenderer>().sortingOrder = (int)Layer;

        Family = ComponentFamily.RENDERING;
        CompMessenger.Listen(ComponentMessages.POSITION_UPDATED, OnPositionUpdated);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    public void OnEnable()
    {
        OnPositionUpdated();
        if (AutoUpdateLayer)
        {
            EnableUpdates();
        }
    }

    public void OnDisable()
    {
        if (AutoUpdateLayer)
        {
            DisableUpdates();
        }
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(ComponentMessages.POSITION_UPDATED, OnPositionUpdated);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    public override void DoUpdate(float deltaTime)
    {
        UpdateLayer();
        CompMessenger.Publish(ComponentMessages.LAYER_UPDATED);
    }

    public void OnPositionUpdated()
    {
        UpdateLayer();
        CompMessenger.Publish(ComponentMessages.LAYER_UPDATED);
    }

    public void UpdateLayer()
    {
        Vector3 tempPos = transform.position;
        // Simplifies to 14 + (y + basePointOffset) × 0.0005 − x × 0.000005 + zOffset; at y = 100,
        // x = 0 and no offsets, z is 14.05.
        tempPos.z = ((1.0f - ((transform.position.y + basePointOffset)*.0005f) + ((transform.position.x) * .0005f * .01f) - 15) * -1)+zOffset;

        if (LevelManager.Instance.Mode != EditMode.NONE)
        {
            // In any edit mode the layer value is also taken off z.
            tempPos.z -= (int)Layer;
        }

        transform.position = tempPos;
    }
}
