using UnityEngine;

/// <summary>
/// The number of the flock's dots to heal. Sent as soon as it is built.
/// </summary>
public class MessageHealing : Message
{
    public int mHealAmount;

    public MessageHealing(int healAmount)
    {
        mHealAmount = healAmount;
        Publish();
    }
}
