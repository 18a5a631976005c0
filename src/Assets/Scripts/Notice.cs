/*
 * Shows queued text alerts one at a time in a banner that slides down from off-screen to near the
 * top, stays, and slides back.
 */
using System.Collections;
using UnityEngine;
using UnityExtensions;

public class Notice : MonoBehaviour
{
    [SerializeField] private GameObject m_position;

    [SerializeField] private UILabel m_alert;
    [SerializeField] private UISprite m_bg;

    private BetterList<string> m_notications = new BetterList<string>();

    private void Awake()
    {
        m_position.SetPositionY(1300f);
        m_bg.width = (int)AspectRatio.ScreenWidth;
    }

    public void Open(string alert)
    {
        m_notications.Add(alert);

        if (m_notications.size > 0)
        {
            CoroutineExtensions.StartTask(this, DisplayAndHideCoroutine());
        }
    }

    private IEnumerator DisplayAndHideCoroutine()
    {
        while (m_notications.size > 0)
        {
            m_alert.text = m_notications[0];
            m_notications.RemoveAt(0);

            // Each alert slides in over 0.4 s, stays about 1.5 s, and takes 0.5 s to leave before
            // the next one.
            TweenPosition.Begin(m_position, 0.4f, new Vector3(0f, AspectRatio.ScreenHeight / 2f - 81f, 0f));
            yield return new WaitForSeconds(1.9f);

            TweenPosition.Begin(m_position, 0.4f, new Vector3(0f, 1300f, 0f));
            yield return new WaitForSeconds(0.5f);
        }
    }
}
