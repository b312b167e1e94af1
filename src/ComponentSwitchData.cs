/*
 * Tracks whether something is touching a switch and drives a group hint on the switch's child
 * objects. Collision start and stop publish SWITCH_ON or SWITCH_OFF on the switch's own messenger,
 * while group messages are forwarded to each direct child. The hint, GROUP_ACTIVE sent to the
 * children, is shown while the group is active and the switch is not pressed; GROUP_INACTIVE hides
 * it. m_isHintShowing makes each show or hide go out only once per change. Handlers are registered
 * in OnEnable and removed in OnDisable, rather than in Init and CleanUp.
 */
using UnityEngine;

public class ComponentSwitchData : ComponentBase
{
    /// <summary>
    /// True while a collision is in progress; repeated start or stop messages are ignored through
    /// it.
    /// </summary>
    private bool m_activated = false;

    /// <summary>
    /// The last group state received, kept so that a released switch can show the hint again.
    /// </summary>
    private bool m_groupActivated = false;
    private bool m_isHintShowing = false;

    public void OnEnable()
    {
        Family = ComponentFamily.ATTRIBUTES;

        CompMessenger.Listen(ComponentMessages.COLLISION_DETECTED, OnCollisionStart);
        CompMessenger.Listen(ComponentMessages.COLLISION_STOPPED, OnCollisionStop);

        CompMessenger.Listen(ComponentMessages.GROUP_ALL_SWITCH_ON, OnAllChargersActivated);
        CompMessenger.Listen(ComponentMessages.GROUP_ALL_SWITCH_OFF, OnAllChargersDeactivated);

        CompMessenger.Listen(ComponentMessages.GROUP_ACTIVE, OnGroupActivated);
        CompMessenger.Listen(ComponentMessages.GROUP_INACTIVE, OnGroupDeactivated);

        EnableUpdates();
    }

    public void OnDisable()
    {
        RemoveAttribute(AttributeKeys.SWITCH_GROUP_ID);
        RemoveAttribute(AttributeKeys.SWITCH_ID);

        CompMessenger.Remove(ComponentMessages.COLLISION_DETECTED, OnCollisionStart);
        CompMessenger.Remove(ComponentMessages.COLLISION_STOPPED, OnCollisionStop);

        CompMessenger.Remove(ComponentMessages.GROUP_ALL_SWITCH_ON, OnAllChargersActivated);
        CompMessenger.Remove(ComponentMessages.GROUP_ALL_SWITCH_OFF, OnAllChargersDeactivated);

        CompMessenger.Remove(ComponentMessages.GROUP_ACTIVE, OnGroupActivated);
        CompMessenger.Remove(ComponentMessages.GROUP_INACTIVE, OnGroupDeactivated);

        DisableUpdates();
    }

    public void OnCollisionStart()
    {
        if (!m_activated)
        {
            m_activated = true;

            // Pressing hides a showing hint before announcing SWITCH_ON.
            if (m_isHintShowing)
            {
                foreach (Transform switchTransform in gameObject.transform)
                {
                    GameObjectManager.Instance.Publish(switchTransform.gameObject, ComponentMessages.GROUP_INACTIVE);
                }
                m_isHintShowing = false;
            }

            CompMessenger.Publish(ComponentMessages.SWITCH_ON);
        }

    }

    public void OnCollisionStop()
    {
        if (m_activated)
        {
            m_activated = false;
            CompMessenger.Publish(ComponentMessages.SWITCH_OFF);

            // Releasing shows the hint again only if the group is still active.
            if (!m_isHintShowing && m_groupActivated)
            {
                foreach (Transform switchTransform in gameObject.transform)
                {
                    GameObjectManager.Instance.Publish(switchTransform.gameObject, ComponentMessages.GROUP_ACTIVE);
                }
                m_isHintShowing = true;
            }
        }
    }

    private void OnAllChargersActivated()
    {
        foreach (Transform switchTransform in gameObject.transform)
        {
            GameObjectManager.Instance.Publish(switchTransform.gameObject, ComponentMessages.GROUP_ALL_SWITCH_ON);
        }
    }

    private void OnAllChargersDeactivated()
    {
        foreach (Transform switchTransform in gameObject.transform)
        {
            GameObjectManager.Instance.Publish(switchTransform.gameObject, ComponentMessages.GROUP_ALL_SWITCH_OFF);
            // Children of a switch that is still pressed get SWITCH_ON right after the group-off
            // message.
            if (m_activated)
            {
                GameObjectManager.Instance.Publish(switchTransform.gameObject, ComponentMessages.SWITCH_ON);
            }
        }
    }

    private void OnGroupActivated()
    {
        // A pressed switch records the group as active but does not show the hint; the hint
        // appears when the switch is released.
        if (!m_isHintShowing && !m_activated)
        {
            foreach (Transform switchTransform in gameObject.transform)
            {
                GameObjectManager.Instance.Publish(switchTransform.gameObject, ComponentMessages.GROUP_ACTIVE);
            }
            m_isHintShowing = true;
        }

        m_groupActivated = true;  
    }

    private void OnGroupDeactivated()
    {
        // The hint is hidden only if it is showing, so children never get a GROUP_INACTIVE from
        // here without a matching GROUP_ACTIVE.
        if (m_isHintShowing)
        {
            foreach (Transform switchTransform in gameObject.transform)
            {
                GameObjectManager.Instance.Publish(switchTransform.gameObject, ComponentMessages.GROUP_INACTIVE);
            }

            m_isHintShowing = false;
        }

        m_groupActivated = false;
    }

}
