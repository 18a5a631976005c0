// Stand-in for NGUI's EventDelegate: a call of a named method on a target behaviour (nothing runs it here: the host's
// press calls the method itself).
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public EventDelegate(MonoBehaviour target, string methodName) { }
}
