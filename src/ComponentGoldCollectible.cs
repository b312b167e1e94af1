/*
 * Publishes a gold message carrying value whenever the GoldTrigger message arrives on this
 * object's messenger. Init registers the listeners and CleanUp removes the same pair, so the two
 * must stay matched.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Listens to the gold trigger message
/// - publish gold message with its value
/// </summary>
public class ComponentGoldCollectible : ComponentBase 
{
    public ComponentMessages GoldTrigger;
    /// <summary>
    /// Amount handed to MessageGameGold on every trigger.
    /// </summary>
    public int value;

    public override void Init()
    {
        Family = ComponentFamily.MESSAGING;
        CompMessenger.Listen(GoldTrigger, OnGoldTrigger);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
    }

    public void OnEnable()
    {
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(GoldTrigger, OnGoldTrigger);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
    }

    void OnGoldTrigger()
    {
        new MessageGameGold(value);
    }
}
