using UnityEngine;
using System;

/// <summary>
/// Base for end-of-level sequences. The default calls nothing, not even the completion handler.
/// </summary>
public class EndOfLevelSequence : MonoBehaviour
{
    /// <summary>
    /// Start the sequence. The completionHandler is called when the sequence has finished. Can be null.
    /// </summary>
    /// <param name="completionHandler"></param>
    public virtual void StartSequence(Action completionHandler)
    {
        // No-op.
    }
}
