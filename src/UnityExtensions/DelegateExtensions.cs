namespace UnityExtensions
{
    // Raise an event or call a callback that may be unset.
    public static class DelegateExtensions
    {
        public static void InvokeEvent(this MXAction action, params object[] param)
        {
            action?.Invoke(param);
        }

        public static void InvokeEvent(this MXSimpleAction action)
        {
            action?.Invoke();
        }

        public static void InvokeEvent<T>(this MXAction<T> action, T param)
        {
            action?.Invoke(param);
        }

        public static void InvokeEvent<T1, T2>(this MXAction<T1, T2> action, T1 param1, T2 param2)
        {
            action?.Invoke(param1, param2);
        }
    }
}
