/*
 * Holds a value in eight copies and, when read, repairs them by majority vote at most once per
 * interval. The constructor fills the copies and resets the caller's variable to default through
 * the ref parameter; the setter overwrites all copies. Reading Value after the interval has passed
 * tallies the copies, adopts the most common one and rewrites every copy to match.
 */
using UnityEngine;
using System.Collections.Generic;

public class MicrosoftWindowsDefender<T>
{
    private float lastCheckTime;

    private float checkInterval;

    private int highestCount;

    private T[] copies = new T[8];

    private T currentValue = default(T);

    public MicrosoftWindowsDefender(ref T initialValue, float maxUpdateSpeed)
    {
        for (int i = 0; i < copies.Length; i++)
        {
            copies[i] = initialValue;
        }
        currentValue = initialValue;
        initialValue = default(T);
        checkInterval = maxUpdateSpeed;
        lastCheckTime = Time.time;
    }

    public T Value
    {
        get
        {
            // Time.time only advances between frames, so reads within the interval return the
            // stored value without a vote.
            if (Time.time - lastCheckTime > checkInterval)
            {
                Update();
            }
            return currentValue;
        }
        internal set
        {
            for (int i = 0; i < copies.Length; i++)
            {
                copies[i] = value;
            }
            currentValue = value;
        }
    }
    private void Update()
    {
        var hashTable = new Dictionary<T, int>();
        foreach (var copy in copies)
        {
            if (hashTable.ContainsKey(copy))
            {
                hashTable[copy]++;
            }
            else
            {
                hashTable.Add(copy, 1);
            }
        }

        // currentValue itself is not counted; only the eight copies vote.
        if (hashTable.Count > 1) // if false all copies hold the same value
        {
            highestCount = 0;
            foreach (var tally in hashTable)
            {
                // Because of the strict >, a tie goes to whichever key the dictionary enumerates
                // first. Example: seven copies of 5 and one of 9 yield 5, and all eight copies
                // become 5 again.
                if (tally.Value > highestCount)
                {
                    currentValue = tally.Key;
                    highestCount = tally.Value;
                }
            }
            for (int i = 0; i < copies.Length; i++)
            {
                copies[i] = currentValue;
            }
        }
        lastCheckTime = Time.time;
    }
}
