/*
 * Places a motion line beside the camera, on a chosen side, and moves it down each update. Once it
 * is below the camera by maxYOffset, it publishes DESTROY_SELF.
 */
using UnityEngine;

public class ComponentBossRushMotionLines : ComponentBase
{
    public float minXOffset;
    public float maxXOffset;
    public float maxYOffset;

    public void OnEnable()
    {
        Family = ComponentFamily.RENDERING;

        EnableUpdates();
    }
    public void OnDisable()
    {
        DisableUpdates();
    }

    public void SetSide(bool isLeft)
    {
        float xOffset = Random.Range(minXOffset,maxXOffset);
        if(isLeft) xOffset *= -1;

        Vector3 spawnCentre = CameraManager.Instance.CameraPosition;
        transform.localPosition = new Vector3(spawnCentre.x + xOffset, spawnCentre.y + maxYOffset, 0);
        
        CompMessenger.Publish(ComponentMessages.POSITION_UPDATED);
    }

    public override void DoUpdate(float deltaTime)
    {
        base.DoUpdate(deltaTime);
        // The step is 7.5 units per update and is not scaled by deltaTime; with a maxYOffset of
        // 300, the line covers 600 units in 80 updates.
        transform.localPosition += new Vector3(0,-7.5f,0);
        if (transform.localPosition.y < CameraManager.Instance.CameraPosition.y - maxYOffset)
        {
            CompMessenger.Publish(ComponentMessages.DESTROY_SELF);
        }
    }
}
