/*
 * Aligns the object's plane sprite animation with its parent's, once. The first update that finds
 * a parent with a ComponentPlaneSpriteAnimator copies the parent's elapsed time and current frame,
 * plus FrameOffset, then turns its own updates off. Updates run between SYS_ENABLE and
 * SYS_DISABLE. m_isInit is cleared only in Init, so a later enable does not sync again.
 */
using GAMBIT;
using UnityEngine;

[RequireComponent(typeof(ComponentPlaneSpriteAnimator))]
public class ComponentSyncAnimationToParent : ComponentBase
{
    public int FrameOffset = 0;
    private bool m_isInit;

    public override void Init()
    {
        Family = ComponentFamily.ATTRIBUTES;

        m_isInit = false;

        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    public override void CleanUp()
    {
        base.CleanUp();

        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    public void OnEnable()
    {
        EnableUpdates();
    }

    public void OnDisable()
    {
        DisableUpdates();
    }

    public override void DoUpdate(float deltaTime)
    {
        base.DoUpdate(deltaTime);

        // Without a parent, or after syncing, each update returns early and, in debug builds, logs
        // the parent.
        if (transform.parent == null || m_isInit )
        {
            if (Debug.isDebugBuild )
            {
                Debug.Log(transform.parent);
            }

            return;
        }

        ComponentPlaneSpriteAnimator animator = GetComponent<ComponentPlaneSpriteAnimator>();
        ComponentPlaneSpriteAnimator animatorParent = transform.parent.gameObject.GetComponent<ComponentPlaneSpriteAnimator>();
        
        if (animatorParent == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Parent does not have ComponentPlaneSpriteAnimator");
            }

            // Updates stay on, so the lookup is retried on the next frame.
            return;
        }

        int currentFrame = animatorParent.CurrentFrame;
        float currentTime = animatorParent.ElapsedTime;
        
        // The offset frame must be a valid index: with totalFrames 8, parent frame 6 and offset 2,
        // 8 exceeds 7, so the sync is skipped and retried next frame.
        if (currentFrame + FrameOffset > animator.totalFrames - 1)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Set frame is out of index");
            }

            return;
        }

        animator.SetTimeFrame(currentTime, currentFrame + FrameOffset);
        m_isInit = true;
        DisableUpdates();
    }

	
}
