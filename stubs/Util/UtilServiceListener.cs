// Stand-in for the native phone plug-in's UtilServiceListener: the object that receives the plug-in's messages;
// none come here, so it only has to exist, kept across scenes.
using UnityEngine;

public class UtilServiceListener : MonoBehaviour
{
    private static UtilServiceListener s_instance;

    public static void MakeAlive()
    {
        if (s_instance != null) return;
        s_instance = new GameObject("UtilServiceListener").AddComponent<UtilServiceListener>();
        DontDestroyOnLoad(s_instance.gameObject);
    }
}
