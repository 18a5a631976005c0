/*
 * Each overload calls its delegate only when one is set, so raising an event nobody subscribed to,
 * or a callback left null, does nothing instead of throwing; the params overload passes its
 * arguments on as one object array.
 */
namespace UnityExtensions
{
    // Raise an event or call a callback that may be unset.
    public static class DelegateExtensions
    {
        public static void InvokeEvent(this MXAction action, params object[] param)
        {
            if (action != null)
            {
                // The null test and the call read the same parameter, so nothing can unset it
                // between them.
                action(param);
            }
        }

        public static void InvokeEvent(this MXSimpleAction action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void InvokeEvent<T>(this MXAction<T> action, T param)
        {
            if (action != null)
            {
                action(param);
            }
        }

        public static void InvokeEvent<T1, T2>(this MXAction<T1, T2> action, T1 param1, T2 param2)
        {
            if (action != null)
            {
                action(param1, param2);
            }
        }
    }
}
