/*
 * Game event carrying one count, totalNumberOfMacGuffinsAcquired, which is set at construction.
 */
using UnityEngine;

public class MacGuffinAcquiredEvent : GameEvent {
    public int totalNumberOfMacGuffinsAcquired;

    public MacGuffinAcquiredEvent(int totalNumberOfMacGuffinsAcquired) {
        this.totalNumberOfMacGuffinsAcquired = totalNumberOfMacGuffinsAcquired;
    }
}
