// Stand-in for the Unbiased Time plugin, which reads a clock that the player cannot set: here it
// is the machine's clock.
using System;

public class UnbiasedTime
{
    public bool IsServerTime { get; set; }
    public bool HasTimeUpdated { get; set; }

    public DateTime UtcNow()
    {
        return DateTime.UtcNow;
    }
}
