// Stand-in for NGUI's EventDelegate: a call of a named method on a target behaviour, found by reflection.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    [SerializeField] private MonoBehaviour m_target;
    [SerializeField] private string m_methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        m_target = target;
        m_methodName = methodName;
    }

    public MonoBehaviour target { get { return m_target; } }
    public string methodName { get { return m_methodName; } }

    /// <summary>Calls the target's parameterless method of that name (public or not); false when there is none.</summary>
    public bool Execute()
    {
        if (m_target == null) return false;
        MethodInfo method = m_target.GetType().GetMethod(m_methodName,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
        if (method == null) return false;
        method.Invoke(m_target, null);
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray()) del.Execute();
    }
}
