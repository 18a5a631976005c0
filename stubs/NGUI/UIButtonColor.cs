// Stand-in for NGUI's UIButtonColor: a button's visual state (normal or disabled).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Disabled }

    [SerializeField] protected State m_state = State.Normal;

    public State state { get { return m_state; } }

    /// <summary>Shows the button in the given state (instant or not: nothing is animated here).</summary>
    public void SetState(State state, bool instant)
    {
        m_state = state;
    }
}
