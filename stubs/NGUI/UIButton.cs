// Stand-in for NGUI's UIButton: a button that can be switched off; off, its collider takes no taps and it shows Disabled.
using UnityEngine;

public class UIButton : UIButtonColor
{
    public bool isEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && (c == null || c.enabled);
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }
}
