/*
 * Manages a pool of fury orb sprites in a popup. GenerateFuries scatters 25 of them from a fixed
 * start point along curved paths, and GetHitFuries finds active ones near a touch. CollectObrs
 * flies one orb toward a bottom corner and hides it after half a second. Collected orbs move from
 * m_furies to m_collectedFuries, so they no longer count as hits; RemoveFuries hides the pool and
 * returns the collected orbs to it for reuse.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityExtensions;

public class FuryOrbs : MonoBehaviour
{
    [SerializeField] private GameObject m_furyTemplate;

    int m_activeFuryCount;
    BetterList<GameObject> m_furies = new BetterList<GameObject>();
    BetterList<GameObject> m_collectedFuries = new BetterList<GameObject>();

    #region Unity Callback

    private void Awake()
    {
        // The template serves only as the clone source and parent reference, so it is hidden.
        m_furyTemplate.SetActive(false);
    }

    #endregion

    #region Public Method

    public void GenerateFuries()
    {
        for (int i = 0; i < 25; ++i)
        {
            GameObject furyObj = null;
            // Reuses pooled orbs by index; only the shortfall below 25 is instantiated, under the
            // template's parent.
            if (i < m_furies.size)
            {
                furyObj = m_furies[i];
            }
            else
            {
                furyObj = GameObject.Instantiate(m_furyTemplate);
                furyObj.transform.parent = m_furyTemplate.transform.parent;
                furyObj.transform.localScale = Vector3.one;
                m_furies.Add(furyObj);
            }

            furyObj.name = "fury";
            furyObj.SetActive(true);
            furyObj.GetComponent<UISprite>().SetSprite(string.Format("fury_orb{0:00}",
                Service.Get<ProfileService>().Self.furyLevel));
            furyObj.transform.localPosition = new Vector3(-601.95f, -183, 0);
            // Random.Range with ints excludes the upper bound, so x lies in -800..800 and y in
            // 40..299.
            Vector3 targetPosition = new Vector3(UnityEngine.Random.Range(0, 1601) - 800, UnityEngine.Random.Range(40, 300), 0);
            Vector3[] path = new Vector3[3];
            path[0] =  furyObj.transform.localPosition;
            path[2] = targetPosition;
            // The middle control point sits halfway across at y 0, so the orb arcs through the
            // baseline.
            path[1] = new Vector3((path[0].x + path[2].x) / 2, 0, targetPosition.z);

            // Later orbs travel longer: 0.3 s for the first, 1.02 s for the 25th.
            iTween.MoveTo(furyObj, iTween.Hash(
                "path", path,
                "islocal", true,
                "time", 0.3f + 0.03f * i));
        }
    }

    public BetterList<GameObject> GetHitFuries(Vector3 touchPosition)
    {
        BetterList<GameObject> hitFuries = new BetterList<GameObject>();

        foreach (var fury in m_furies)
        {
            if (fury.activeSelf)
            {
                // Compares in local space and ignores the touch's z; the hit radius is 130 units.
                if ((fury.transform.localPosition - new Vector3(touchPosition.x, touchPosition.y, 0)).magnitude < 130)
                {
                    hitFuries.Add(fury);
                }
            }
        }

        return hitFuries;
    }

    public void RemoveFuries()
    {
        foreach (var fury in m_furies)
        {
            fury.SetActive(false);
        }

        foreach (var fury in m_collectedFuries)
        {
            // Collected orbs rejoin the pool, so the next GenerateFuries reuses them instead of
            // creating new ones.
            m_furies.Add(fury);
        }

        m_collectedFuries.Clear();
    }

    public void CollectObrs(GameObject fury)
    {
        Vector3[] path = new Vector3[2];
       path[0] = fury.transform.localPosition;
        D.Log("Start Position:" + path[0]);

        // Right and Left control types send the orb toward opposite bottom corners; any other type
        // uses a fixed x of 520.
        if (PlayerStatus.ControlType == ButtonControl.Right)
        {
            path[1] = new Vector3(-AspectRatio.ScreenWidth / 2 + 270, -AspectRatio.ScreenHeight / 2 + 260, 0);
        }
        else if (PlayerStatus.ControlType == ButtonControl.Left)
        {
            path[1] = new Vector3(AspectRatio.ScreenWidth / 2 - 270, -AspectRatio.ScreenHeight / 2 + 206, 0);
        }
        else
        {
            path[1] = new Vector3(520, -AspectRatio.ScreenHeight / 2 + 206, 0);
        }

        // path[0] only feeds the log line; the tween runs from the orb's current position.
        TweenPosition.Begin(fury, 0.3f, path[1]);

        m_furies.Remove(fury);
        m_collectedFuries.Add(fury);
        this.StartTask(FuryDisappearCoroutine(fury));
    }
    #endregion

    #region private Method

    private IEnumerator FuryDisappearCoroutine(GameObject fury)
    {
        float time = 0.5f;
        // Waits up to 0.5 s, longer than the 0.3 s move, and stops early if something else has
        // already hidden the orb.
        while (time > 0 && fury.activeSelf)
        {
            time -= Time.deltaTime;
            yield return null;
        }

        if (fury.activeSelf)
        {
            fury.SetActive(false);
        }
    }

    #endregion
}
