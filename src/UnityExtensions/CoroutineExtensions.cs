using System.Collections;
using UnityEngine;

namespace UnityExtensions
{
    /// <summary>
    /// The two methods differ only in the owner handed to Task.Create, and that owner decides when
    /// the coroutine is cut short.
    /// </summary>
    public static class CoroutineExtensions
    {
        // Runs the coroutine on this behaviour: it stops when the behaviour's object goes inactive or is destroyed.
        public static Task StartTask(this MonoBehaviour owner, IEnumerator routine)
        {
            return Task.Create(routine, owner);
        }

        // Runs the coroutine on the hidden task object, which outlives this behaviour and scene loads.
        public static Task StartGlobalTask(this MonoBehaviour caller, IEnumerator routine)
        {
            return Task.Create(routine);
        }
    }
}
