using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityExtensions;


/// <summary>
/// Cretits coin drop controller
/// </summary>
public class CoinDropController : MonoBehaviour
{
    #region Editor Variables

    /// <summary>
    /// Hatch coin prefab
    /// </summary>
    [SerializeField]
    private GameObject m_coinTemplate;

    #endregion

    /// <summary>
    /// How many coins player got in single time
    /// </summary>
    private int m_coinCount;

    /// <summary>
    /// Coin pool
    /// </summary>
    private BetterList<GameObject> m_coins;

    /// <summary>
    /// Store collected coins which are disabeled but not removed to pool
    /// </summary>
    private BetterList<GameObject> m_collectedCoins;

    /// <summary>
    /// Store coins that generated per wave
    /// </summary>
    private Dictionary<int, int> m_coinDropPerWave;

    /// <summary>
    /// Coins dropped in the current wave
    /// </summary>
    private int m_coinCountThisWave;

    /// <summary>
    /// coins player got
    /// </summary>
    private int m_coinCollectedThisWave;


    /// <summary>
    /// Coin counts per wave are defined for waves 1 to 16 only. GenerateCoins clamps other waves
    /// into that range.
    /// </summary>
    public CoinDropController()
    {
        m_coins = new BetterList<GameObject>();
        m_collectedCoins = new BetterList<GameObject>();

        Dictionary<int, int> coinDropPerWave = new Dictionary<int, int>();
        coinDropPerWave.Add(1, 6);
        coinDropPerWave.Add(2, 6);
        coinDropPerWave.Add(3, 7);
        coinDropPerWave.Add(4, 8);
        coinDropPerWave.Add(5, 8);
        coinDropPerWave.Add(6, 9);
        coinDropPerWave.Add(7, 10);
        coinDropPerWave.Add(8, 11);
        coinDropPerWave.Add(9, 11);
        coinDropPerWave.Add(10, 12);
        coinDropPerWave.Add(11, 13);
        coinDropPerWave.Add(12, 13);
        coinDropPerWave.Add(13, 14);
        coinDropPerWave.Add(14, 21);
        coinDropPerWave.Add(15, 30);
        coinDropPerWave.Add(16, 40);

        m_coinDropPerWave = coinDropPerWave;
    }

    #region Mono

    /// <summary>
    /// Disable template
    /// </summary>
    private void Awake()
    {
        // Clones copy the template's inactive state, so GenerateCoins activates each coin itself.
        m_coinTemplate.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Generate coins
    /// </summary>
    /// <param name="wave">The current wave</param>
    public void GenerateCoins(int wave)
    {
        m_coinCountThisWave = 0;
        // Wave 0 always drops 5. Other waves are clamped to 1–16, so a negative wave gives 6 and
        // wave 20 gives 40.
        if (wave == 0)
        {
            // For tutorial of wave 0, always generate 5
            m_coinCountThisWave = 5;
        }
        else
        {
            // Clamp to the last wave that has a defined coin count
            m_coinCountThisWave = m_coinDropPerWave[Mathf.Clamp(wave, 1, 16)];
        }

        if (m_coinCountThisWave > 0)
        {
            for (int i = 0; i < m_coinCountThisWave; i++)
            {
                GameObject goCoin = null;

                // Find if there are coins in the pool, if not then instantiate a new one
                if (i < m_coins.size)
                {
                    // Only the first m_coins.size coins are reused. Collected coins are out of
                    // m_coins until RemoveCoins returns them.
                    goCoin = m_coins[i];
                }
                else
                {
                    // Clones share the template's parent, so their local positions and the hit
                    // test are in one space.
                    goCoin = (GameObject)GameObject.Instantiate(m_coinTemplate);

                    // Parenting and properties
                    goCoin.transform.parent = m_coinTemplate.transform.parent;
                    goCoin.transform.localScale = Vector3.one;

                    // Add to the pool
                    m_coins.Add(goCoin);
                }

                // Coin properties
                goCoin.name = "coin";
                goCoin.SetActive(true);

                // Initial position of the coin
                goCoin.transform.localPosition = Vector3.zero;

                // Random position of the coin
                float minX, maxX, minY, maxY = 0;

                minX = -800f;
                maxX = 800f;
                minY = 150f;
                maxY = 320f;
                // The target lies in local x -800..800 and y 150..320.
                Vector3 targetPosition = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), 0f);

                Vector3[] path = new Vector3[3];
                path[0] = goCoin.transform.localPosition;
                path[2] = targetPosition;
                // The path starts at the origin, so the middle point is (target.x / 2, 0). A
                // target of (400, 200) passes through (200, 0).
                path[1] = new Vector3((path[0].x + path[2].x) / 2, 0, targetPosition.z);

                // Add some duration per coin
                iTween.MoveTo(goCoin, iTween.Hash("path", path, "islocal", true, "time", 0.3f + 0.03f * i));
            }
        }
    }

    /// <summary>
    /// Reset coin count
    /// </summary>
    public void Reset()
    {
        m_coinCount = 0;
        m_coinCountThisWave = 0;
    }

    /// <summary>
    /// Gets total coins player got from this time
    /// </summary>
    /// <returns>Total coin</returns>
    public int GetCoinGained()
    {
        return m_coinCount;
    }

    /// <summary>
    /// Returns spinning coins which were hit by a user
    /// </summary>
    /// <returns>Spinning coins which were hit</returns>
    public BetterList<GameObject> GetHitCoins(Vector3 touchPosition)
    {
        BetterList<GameObject> hitCoins = new BetterList<GameObject>();

        foreach (GameObject goCoin in m_coins)
        {
            // Only active coins can be hit. The test compares x and y within radius 130 and
            // ignores z, and touchPosition must be in the coins' local space.
            if (goCoin.activeSelf)
            {
                if ((goCoin.transform.localPosition - new Vector3(touchPosition.x, touchPosition.y, 0f)).magnitude < 130f)
                {
                    hitCoins.Add(goCoin);
                }
            }
        }

        return hitCoins;
    }

    /// <summary>
    /// Remove coins on baord
    /// </summary>
    public void RemoveCoins()
    {
        // Remove coins that were not collected yet
        foreach (GameObject goCoin in m_coins)
        {
            goCoin.SetActive(false);
        }

        // Store them to pool again
        foreach (GameObject goCoin in m_collectedCoins)
        {
            // Collected coins return to the pool only here, after every pooled coin has been
            // hidden.
            m_coins.Add(goCoin);
        }
        m_collectedCoins.Clear();

        // Reset coin collected count
        m_coinCollectedThisWave = 0;
    }

    /// <summary>
    /// Returns if all coins are collected
    /// Need to check if player collected all coins between waves
    /// </summary>
    /// <returns>True if all coins are collected</returns>
    public bool IsAllCoinsCollected()
    {
        // The collected count rises only when a disappear coroutine ends, so this stays false
        // until every coin of the wave has finished its 0.3 s tween.
        return (m_coinCollectedThisWave == m_coinCountThisWave);
    }

    /// <summary>
    /// Disappear the given coin
    /// </summary>
    /// <param name="goCoin">Disappear target</param>
    public void CollectCoin(GameObject goCoin)
    {
        // Remove it from the pool (coins) and add to the pool (collectedCoins) later after it disappears
        m_coins.Remove(goCoin);
        // The caller passes a coin from m_coins. Removing it at once keeps GetHitCoins from
        // hitting it again. The delay -0.5 cancels the coroutine's +0.5, so it starts at once.
        m_collectedCoins.Add(goCoin);

        this.StartTask(DisappearCoinCoroutine(goCoin, -0.5f));
   }

    /// <summary>
    /// Disappear all coins on board
    /// Usually called at the end of the wave to avoid any issues
    /// </summary>
    public void AutoCollectCoins()
    {
        // Empties m_coins. Inactive leftovers from a larger earlier wave move to the collected
        // list without animation and without adding to any count.
        while (m_coins.size > 0)
        {
            GameObject goCoin = m_coins[0];

            // Remove it from the pool (coins) and add to the pool (collectedCoins) later after it disappears
            m_coins.Remove(goCoin);
            m_collectedCoins.Add(goCoin);

            if (goCoin.activeSelf)
            {
                this.StartTask(DisappearCoinCoroutine(goCoin, 0f));
            }
        }
    }

    private IEnumerator DisappearCoinCoroutine(GameObject goCoin, float time)
    {
        // The wait is time + 0.5: 0 s from CollectCoin and 0.5 s from AutoCollectCoins.
        yield return new WaitForSeconds(time + 0.5f);

        Service.Get<SoundService>().Play("Coin", 0.5f, SoundOpt.None);

        // Disappearing animation
        Vector3[] paths = new Vector3[2];
        paths[0] = goCoin.transform.localPosition;
        D.Log("Start Position:" + paths[0]);

        // Move above to the money icon
        paths[1] = new Vector3(((AspectRatio.ScreenWidth / 2.0f) - 20.0f), (AspectRatio.ScreenHeight / 2.0f) - 100.0f, 0.0f);
        // The tween target is 20 units in from the right edge and 100 units down from the top, in
        // screen-half units.
        TweenPosition.Begin(goCoin, 0.3f, paths[1]);

        yield return new WaitForSeconds(0.3f);

        // Set false
        goCoin.SetActive(false);

        // Increase count
        m_coinCount++;
        // Totals grow by one per coin only after its tween, and the top bar is refreshed after
        // each coin.
        m_coinCollectedThisWave++;

        // Add to the total
        Service.Get<ProfileService>().Self.coins++;
        Service.Get<PopupService>().Topbar.SetValue();
    }
}
