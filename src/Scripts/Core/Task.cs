using System.Collections;
using UnityEngine;

// A coroutine started from code that may not own one: Create runs it on a hidden object that survives scene loads.
public class Task
{
    private class Runner : MonoBehaviour
    {
    }

    private static Runner s_runner;

    public Coroutine UntilDone { get; private set; }

    public static Task Create(IEnumerator routine, MonoBehaviour owner = null)
    {
        if (owner == null)
        {
            if (s_runner == null)
            {
                GameObject go = new GameObject("Tasks");
                Object.DontDestroyOnLoad(go);
                s_runner = go.AddComponent<Runner>();
            }
            owner = s_runner;
        }
        Task task = new Task();
        task.UntilDone = owner.StartCoroutine(routine);
        return task;
    }
}
