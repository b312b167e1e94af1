/*
 * Freezes an agent on messageToFreeze. It marks the agent frozen in the flock engine, retags its
 * collider as an obstacle, and swaps its HP for frozenHP, redirecting the HP component's zero
 * message to messageToThaw. The agent thaws on messageToThaw, which is published when the frozen
 * HP reaches zero, when freezeDuration runs out in DoUpdate, or from elsewhere. OnThaw restores
 * the saved tag, death message and HP. The FROZEN attribute keeps freezes and thaws from
 * repeating.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ComponentCollision))]
public class ComponentFreezeAgent : ComponentBase
{
    public ComponentMessages messageToFreeze;
    public ComponentMessages messageToThaw;

    public int frozenHP = 100;

    public float freezeDuration = 1f;

    public bool agentFrozen;
    private Attribute<bool> m_frozen;

    private ComponentMessages originalDeathMessage;
    private float originalHP;
    private float originalCurrentHP;

    private CollisionTag originalCollisionTag;

    private float currentFreeze;

    public void OnEnable()
    {
        Family = ComponentFamily.ATTRIBUTES;

        CompMessenger.Listen(messageToFreeze, this.OnFreeze);
        CompMessenger.Listen(messageToThaw, this.OnThaw);

        // The FROZEN attribute starts from the inspector value of agentFrozen and is removed on
        // disable.
        this.m_frozen = AddAttribute(AttributeKeys.FROZEN, agentFrozen);
    }

    public void OnDisable()
    {
        CompMessenger.Remove(messageToFreeze, this.OnFreeze);
        CompMessenger.Remove(messageToThaw, this.OnThaw);
        RemoveAttribute(AttributeKeys.FROZEN);
    }

    public void OnFreeze()
    {
        // A second freeze while already frozen is ignored, so the saved original values are not
        // overwritten with the frozen ones.
        if (m_frozen.Value) return;

        m_frozen.Value = agentFrozen = true;
        AgentBody body = this.GetAttribute<AgentBody>(AttributeKeys.AGENT_BODY).Value;
        FlockEngine.Instance.SetAgentFreezeState(body.ID, true);

        ComponentCollision col = gameObject.GetComponent<ComponentCollision>();
        originalCollisionTag = col.collisionTag;
        col.collisionTag = CollisionTag.OBSTACLE_BUSH;
        col.OnCollisionChanged();

        // Save originals
        ComponentHP hp = gameObject.GetComponent<ComponentHP>();
        originalDeathMessage = hp.messageOnHPZero;
        hp.messageOnHPZero = this.messageToThaw;
        originalHP = hp.HP;
        originalCurrentHP = hp.currentHP;
        // HP is set before OnReset, so the reset works from the frozen pool.
        hp.HP = frozenHP;
        hp.OnReset();

        currentFreeze = this.freezeDuration;
        EnableUpdates();
    }

    public void OnThaw()
    {
        // A thaw while not frozen is ignored, so the originals are restored only once per freeze.
        if (!m_frozen.Value) return;

        m_frozen.Value = agentFrozen = false;
        AgentBody body = this.GetAttribute<AgentBody>(AttributeKeys.AGENT_BODY).Value;
        FlockEngine.Instance.SetAgentFreezeState(body.ID, false);

        // Make sure we regain our HP etc.
        ComponentHP hp = gameObject.GetComponent<ComponentHP>();
        hp.messageOnHPZero = originalDeathMessage;
        // The HP saved at freeze time is restored, so damage taken while frozen does not carry
        // over, and damage taken before the freeze still counts.
        hp.HP = originalHP;
        // OnReset runs before currentHP is written back, so the saved current value is what
        // remains, and the HP attribute is updated to match.
        hp.OnReset();
        hp.currentHP = originalCurrentHP;
        SetAttribute<float>(AttributeKeys.HP, originalCurrentHP);
        
        ComponentCollision col = gameObject.GetComponent<ComponentCollision>();
        col.collisionTag = originalCollisionTag;
        col.OnCollisionChanged();

        DisableUpdates();
    }

    public override void DoUpdate(float delta)
    {
        // Counts down while frozen. Once the timer reaches zero, the thaw message is published,
        // and OnThaw then turns updates off.
        if (m_frozen.Value && currentFreeze > 0)
        {
            currentFreeze -= delta;
        }
        else
        {
            // Recover :)
            CompMessenger.Publish(messageToThaw);
        }
    }
}
