using UnityEngine;

// This component is paired with killzones belonging to parent missiles, so the
// killzones' halos don't appear too high above the ground.
// On enable, this component sets the killzone's localPosition to have a z of -150,
// so that it's brighter, appears lower to the ground, and is the same as the ground anims.
public class ComponentKillZoneStayOnGround : ComponentBase
{
    public void OnEnable()
    {
        Family = ComponentFamily.COLLISION;
        Vector3 localPosition = transform.localPosition;
        // Local z is overwritten on every enable, so any offset set in the prefab is discarded.
        localPosition.z = -150;
        transform.localPosition = localPosition;
    }
}
