/*
 * A message with no data; constructing it calls Publish.
 */
using UnityEngine;

public class MessageFlockDead : Message
{
    public MessageFlockDead()
    {
        Publish();
    }
}
