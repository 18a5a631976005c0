// Stand-in for NGUI's UIEventTrigger: the calls to make when its object is pressed, and the trigger being pressed.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    /// <summary>The trigger being pressed (the host sets it).</summary>
    public static UIEventTrigger current;

    public List<EventDelegate> onPress = new List<EventDelegate>();
}
