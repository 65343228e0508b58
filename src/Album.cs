/*
 * Holds one album entry's id, completion and reward flags, and makes a shallow copy of it.
 */
using UnityEngine;

public class Album
{
    public int ID;
    public bool isComplete;
    public bool isReward;

    public Album Clone()
    {
        return (Album)this.MemberwiseClone();
    }
}
