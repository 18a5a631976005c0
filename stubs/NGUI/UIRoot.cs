// Stand-in for NGUI's UIRoot: the top of a UI tree, whose height the game fits to the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
}
