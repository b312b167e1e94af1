/*
 * Carries no data; creating one calls Publish at once.
 */
using UnityEngine;

public class MessageFlockRespawn : Message
{
    public MessageFlockRespawn()
    {
        Publish();
    }
}
