// Stand-in for NGUI's UIEventTrigger: runs its onPress calls when its object is pressed, with itself as current.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    /// <summary>The trigger whose calls are running (null outside them).</summary>
    public static UIEventTrigger current;

    public List<EventDelegate> onPress = new List<EventDelegate>();

    /// <summary>The press message (NGUI's UICamera sends it; here the host does).</summary>
    public void OnPress(bool pressed)
    {
        if (current != null || !pressed) return;
        current = this;
        try { EventDelegate.Execute(onPress); }
        finally { current = null; }
    }
}
