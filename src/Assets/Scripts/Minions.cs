/*
 * Drives the running lane. The player's costume minion stays in place while pooled enemies slide
 * left each frame in Update, until one comes within range of the player and OnEnemyEncounter
 * fires. GenerateEnemies builds each wave. Enemies live in m_enemies under the current enemy id.
 * Element 0 is always the next one to meet, because KillEnemey and RemoveEnemy take the handled
 * enemy out and append it at the back for reuse. Reset runs before GenerateEnemies.
 * LoadEnemyTemplate, called by Awake and ChangeMinion, must have run before either, since both
 * index the pool by m_currentEnemyId.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UnityExtensions;

using La = Localization;


public class Minions : MonoBehaviour
{
    /// <summary>
    /// Enemies and special costumes are parented under m_enemyParent, while the player's costumes
    /// and the player death effect go under m_minionParent.
    /// </summary>
    [SerializeField] private Transform m_enemyParent;
    [SerializeField] private Transform m_minionParent;
    [SerializeField] private GameObject m_furyFX;
    [SerializeField] private GameObject m_1upIdle;
    [SerializeField] private GameObject m_1upUse;

    /// <summary>
    /// Single effect instances that are moved and replayed for each death instead of being created
    /// per death.
    /// </summary>
    private GameObject m_playerDeadFX;
    private GameObject m_enemyDeadFX;
    private Minion m_minion;

    /// <summary>
    /// Counts enemies generated since Reset across all waves, starting at 1 for the first one; it
    /// is matched against friends' scores and m_specialCostumePosition.
    /// </summary>
    private int m_enemyCounter = 0;
    /// <summary>
    /// Set to the wave size by GenerateEnemies and lowered by one in KillEnemey and RemoveEnemy.
    /// </summary>
    private int m_enemyLeftInWave = 0;
    /// <summary>
    /// Fury kills still owed to later waves; GenerateEnemies spends it against each wave's size.
    /// </summary>
    private int m_enemyToBeKilledByFuryNextWave = 0;
    /// <summary>
    /// Leftward speed in local units per second, applied to every pooled enemy in Update.
    /// </summary>
    private float m_speed;
    /// <summary>
    /// Key into m_enemyTemplates and m_enemies, set by LoadEnemyTemplate from the worn costume.
    /// </summary>
    private int m_currentEnemyId;

    // each for a costume
    private Dictionary<int, GameObject> m_allMinions = new Dictionary<int, GameObject>();

    // each for a skinned enemy
    private Dictionary<int, GameObject> m_enemyTemplates = new Dictionary<int, GameObject>();

    // significantly reduce the shadow number
    private Dictionary<int, BetterList<GameObject>> m_enemies = new Dictionary<int, BetterList<GameObject>>();

    // significantly reduce the shadow number
    private Dictionary<int, GameObject> m_specialCostumes = new Dictionary<int, GameObject>();

    /// <summary>
    /// m_sequenceIndex selects a row of Data.Minions; m_generateIndex walks along that row across
    /// waves and is reset only by SetSequence.
    /// </summary>
    private int m_sequenceIndex = 0;
    private int m_generateIndex = 0;
    /// <summary>
    /// Zero means no special costume this run; m_specialCostumePosition is the value of
    /// m_enemyCounter at which it replaces a regular enemy.
    /// </summary>
    private int m_specialCostumeId = 0;
    private int m_specialCostumePosition = 0;


    // for maintaining the player in a safer distance from the next enemy. the missing items would be set by default interval
    private BetterList<Tuple<int, int>> m_itermediateIntervals = new BetterList<Tuple<int, int>>();

    // for generating the random intervals
    private BetterList<Tuple<int, int>> m_randomIntervals = new BetterList<Tuple<int, int>>();

    // in order to add to the current running man facebook profile
    private BetterList<UserProfile> m_friendProfiles = new BetterList<UserProfile>();
    /// <summary>
    /// Kept parallel to m_friendProfiles: the score at an index belongs to the profile at the same
    /// index.
    /// </summary>
    private BetterList<int> m_scores = new BetterList<int>();

    /// <summary>
    /// Set once the special costume leaves the pool by being killed or removed; cleared by Reset.
    /// </summary>
    private bool m_killedSpecialCostume = false;

    /// <summary>
    /// Enemy type by slot index for tutorial waves, used in place of the Data.Minions sequence.
    /// </summary>
    private int[] m_enemyTypeForTutorial = new int[] { 2, 0, 1, 2, 0 };

    /// <summary>
    /// OnEnemyEncounter and OnEnemyAppear are raised from Update, OnFuryReleased from
    /// OnReleaseFury; being static, they are shared by all instances.
    /// </summary>
    public static event MXAction<GameObject> OnEnemyEncounter;
    public static event MXAction<GameObject> OnEnemyAppear;
    public static event MXAction OnFuryReleased;

    private void Awake()
    {
        // Runs first so the enemy id and its pool exist before anything reads m_currentEnemyId.
        LoadEnemyTemplate();

        // Every costume gets its own preloaded, hidden minion, so ChangeMinion only has to toggle
        // objects.
        foreach(int id in GameStatus.CostumeMap.Keys)
        {
            GameObject minion = Service.Get<AssetService>().LoadPrefab("Popups", string.Format("Minion{0:000}", id));
            minion.transform.parent = m_minionParent;
            minion.transform.localPosition = Vector3.zero;
            minion.transform.localScale = Vector3.one;
            minion.GetComponent<Minion>().Init(false);
            minion.SetActive(false);

            m_allMinions.Add(id, minion);
        }

        // The worn costume id must be a key of GameStatus.CostumeMap, or this dictionary lookup
        // throws.
        m_minion = m_allMinions[Service.Get<ProfileService>().Self.GetCostumeId()].GetComponent<Minion>();
        m_minion.gameObject.SetActive(true);

        // One enemy death effect is shared by all kills; EnemyKilledCoroutine moves it to the dead
        // enemy and replays it.
        m_enemyDeadFX = GameObject.Instantiate(Service.Get<AssetService>().LoadFromResource(string.Empty, "FX_EnemyDie")) as GameObject;
        m_enemyDeadFX.transform.parent = m_enemyParent;
        m_enemyDeadFX.transform.localScale = Vector3.one;
        m_enemyDeadFX.transform.localPosition = Vector3.zero;
        GeneralExtensions.SetParticleEnable(m_enemyDeadFX, false, true);

        // Placed under the player's parent so SetDead can position it relative to the minion.
        m_playerDeadFX = GameObject.Instantiate(Service.Get<AssetService>().LoadFromResource(string.Empty, "FX_PlayerDie")) as GameObject;
        m_playerDeadFX.transform.parent = m_minionParent;
        m_playerDeadFX.transform.localScale = Vector3.one;
        m_playerDeadFX.transform.localPosition = Vector3.zero;
        GeneralExtensions.SetParticleEnable(m_playerDeadFX, false, true);

        // Candidate spawn gaps for wave 22 onwards, picked by a weighted roll in GenerateEnemies;
        // each pair is (lower, upper).
        m_randomIntervals.Add(Tuple<int, int>.Of(750, 2000));
        m_randomIntervals.Add(Tuple<int, int>.Of(700, 1800));
        m_randomIntervals.Add(Tuple<int, int>.Of(650, 1600));
        m_randomIntervals.Add(Tuple<int, int>.Of(650, 1400));
        m_randomIntervals.Add(Tuple<int, int>.Of(650, 1200));

        // One gap range per wave from 15 to 21, indexed by wave minus 15, so its seven entries
        // cover exactly those waves.
        m_itermediateIntervals.Add(Tuple<int, int>.Of(750, 2000));
        m_itermediateIntervals.Add(Tuple<int, int>.Of(700, 1800));
        m_itermediateIntervals.Add(Tuple<int, int>.Of(650, 1600));
        m_itermediateIntervals.Add(Tuple<int, int>.Of(750, 2000));
        m_itermediateIntervals.Add(Tuple<int, int>.Of(700, 1800));
        m_itermediateIntervals.Add(Tuple<int, int>.Of(650, 1600));
        m_itermediateIntervals.Add(Tuple<int, int>.Of(700, 1800));

        m_furyFX.SetParticleEnable(false, true);

        m_1upIdle.SetParticleEnable(false, true);
        m_1upUse.SetParticleEnable(false, true);
    }

    private void Update()
    {
        // Needs at least one enemy in the current pool, as element 0 is read on every running
        // frame.
        if (GameStatus.State == GameState.Running)
        {
            // to detecte wether enemy appear for tutorial
            bool isGoAway = m_enemies[m_currentEnemyId][0].transform.localPosition.x > 560f;

            // to increase the detection range
            float detectRange = GameStatus.FuryMode ? 500 : 350;

            // detect the encountering period, to show the js/rps buttons
            if (!GameStatus.Processing)
            {
                // The player stands at x = -555; an enemy counts as met when within 350 units of
                // it, or 500 in fury mode. Example: an enemy at x = -200 is 355 away, so it
                // triggers only in fury mode.
                if (Mathf.Abs(-555f - m_enemies[m_currentEnemyId][0].transform.localPosition.x) < detectRange)
                {
                    // While Processing stays true, neither this check nor the tutorial check fires
                    // again, so each event is raised once per enemy.
                    GameStatus.Processing = true;
                    OnEnemyEncounter.Invoke(m_enemies[m_currentEnemyId][0]);
                }
            }

            // advance the enemy 
            foreach (var enemy in m_enemies[m_currentEnemyId])
            {
                // All pool entries move together, inactive ones included, so the spacing set by
                // GenerateEnemies is kept.
                enemy.transform.localPosition -= new Vector3(Time.deltaTime * m_speed, 0f, 0f);
            }

            // to reset the sequence
            if (GameStatus.TutorialMode && !GameStatus.Processing)
            {
                // isGoAway was taken before this frame's move, so this fires only on the frame the
                // front enemy crosses x = 560 from the right.
                if (m_enemies[m_currentEnemyId][0].transform.localPosition.x < 560f && isGoAway)
                {
                    GameStatus.Processing = true;
                    OnEnemyAppear.Invoke(m_enemies[m_currentEnemyId][0]);
                }
            }
        }
    }

    public void ToggleMinion(bool show)
    {
        m_minion.gameObject.SetActive(show);
    }

    public void ChangeMinion()
    {
        // Costume changes are ignored unless the game is in the Ready state.
        if (GameStatus.State != GameState.Ready)
        {
            return;
        }

        // Shows the worn costume and hides all others, making it the active minion in its idle
        // pose.
        foreach (int id in GameStatus.CostumeMap.Keys)
        {
            if (id == Service.Get<ProfileService>().Self.GetCostumeId())
            {
                m_allMinions[id].SetActive(true);
                m_minion = m_allMinions[id].GetComponent<Minion>();
                m_minion.gameObject.SetActive(true);
                m_minion.Idle(RPS.Paper);
            }
            else
            {
                m_allMinions[id].SetActive(false);
            }
        }

        // reload the enemy template for the current costume id
        LoadEnemyTemplate();
    }

    /// <summary>
    /// The front of the current pool is the enemy the player meets next.
    /// </summary>
    public GameObject GetNextEnemy()
    {
        return m_enemies[m_currentEnemyId][0];
    }

    /// <summary>
    /// Attacks, starts the death effect, and rotates the enemy to the pool's back so the next one
    /// becomes element 0.
    /// </summary>
    public void KillEnemey(GameObject enemy)
    {
        m_minion.Attack();
        m_enemyLeftInWave -= 1;

        CoroutineExtensions.StartTask(this, EnemyKilledCoroutine(enemy));

        // The list is updated at once; the coroutine still holds the object and finishes its
        // effect on it.
        m_enemies[m_currentEnemyId].Remove(enemy);

        // do not append the special costume to the queue if got killed
        if (m_specialCostumeId != 0 && !m_killedSpecialCostume && m_specialCostumes[m_specialCostumeId] == enemy)
        {
            // The special costume is dropped from the pool for the rest of the run, so later waves
            // do not reuse it, and GetKilledSpecialCostumeId then reports it.
            m_killedSpecialCostume = true;
        }
        else
        {
            m_enemies[m_currentEnemyId].Add(enemy);
        }
    }

    /// <summary>
    /// In fury mode the enemy is first thrown up and to the right, spinning and shrinking, for 0.55
    /// s, just longer than the 0.5 s tweens; otherwise it vanishes at once.
    /// </summary>
    IEnumerator EnemyKilledCoroutine(GameObject enemy)
    {
        if (GameStatus.FuryMode)
        {
            var tPosition = TweenPosition.Begin(enemy, 0.5f, enemy.transform.localPosition + new Vector3(1200f, 650f, 0f));
            var tRotation = TweenRotation.Begin(enemy, 0.2f, Quaternion.Euler(0f, 0f, 0f));
            // Keeps the mirrored x scale that enemies have (-1) while halving the size.
            var tScale = TweenScale.Begin(enemy, 0.5f, new Vector3(-0.5f, 0.5f, 0.5f));
            // Overrides the rotation target so the looping tween spins through a full turn;
            // GenerateEnemies disables these tweens when the enemy is reused.
            tRotation.to = new Vector3(0f, 0f, 360f);
            tRotation.style = UITweener.Style.Loop;

            yield return new WaitForSeconds(0.55f);
        }

        // The effect appears 100 units above the enemy's last position.
        m_enemyDeadFX.transform.localPosition = enemy.transform.localPosition + 100f * Vector3.up;
        m_enemyDeadFX.SetParticleEnable(true, true);

        enemy.SetActive(false);
    }

    /// <summary>
    /// In order to make the popup reasonable. if it return 0, never rais the popup, otherwise acidentally raise.
    /// </summary>
    public int GetKilledSpecialCostumeId()
    {
        // Nonzero only when the special costume was killed or removed in this run.
        return m_killedSpecialCostume ? m_specialCostumeId : 0;
    }

    /// <summary>
    /// every time the game resets
    /// </summary>
    public void SetSequence(int sequenceIndex)
    {
        // Restarts reading the chosen sequence row from its beginning.
        m_sequenceIndex = sequenceIndex;
        m_generateIndex = 0;
    }

    public void SetSpeed(float speed, bool isFury = false)
    {
        m_speed = speed;
        // The cast truncates, so any speed between -1 and 1 counts as stopped; for example, 0.5
        // rests the minion.
        if ((int)m_speed != 0)
        {
            if (!isFury)
            {
                m_minion.Run(speed);
            }
            else
            {
                // In fury the animation is Fury whatever the speed, but the speed is still stored
                // for Update.
                m_minion.Fury();
            }
        }
        else
        {
            m_minion.Rest();
        }
    }

    public void SetRest()
    {
        m_minion.Rest();
    }

    /// <summary>
    /// Plays the player's death, hides the fury effect and, when the colliding enemy is given,
    /// plays its death too.
    /// </summary>
    public void SetDead(GameObject enemy = null)
    {
        m_minion.Die();
        m_playerDeadFX.transform.localPosition = m_minion.transform.localPosition + 100f * Vector3.up;
        m_playerDeadFX.SetParticleEnable(true, true);

        m_furyFX.SetParticleEnable(false, true);

        if (enemy != null)
        {
            enemy.GetComponent<Minion>().Die();
        }
    }

    public void SetRevive()
    {
        m_minion.Revive();
    }

    public void SetMyWeapon(RPS rpsType)
    {
        m_minion.ChangeWeapon(rpsType);
    }

    public void SetFriendsInfo(BetterList<UserProfile> profiles)
    {
        m_scores.Clear();
        m_friendProfiles.Clear();

        // Inserting at 0 reverses the input order; profiles and scores are inserted together so
        // their indices stay matched.
        foreach (UserProfile user in profiles)
        {
            m_friendProfiles.Insert(0, user);
            m_scores.Insert(0, user.highestScore);
        }
    }

    public void SetSpecialCostumes(int specialCostumeId, int specialCostumePosition)
    {
        // Loads each special costume prefab once and caches it; id 0 stands for none and loads
        // nothing.
        if (!m_specialCostumes.ContainsKey(specialCostumeId) && specialCostumeId != 0)
        {
            GameObject specialCostume = Service.Get<AssetService>().LoadPrefab("Popups", string.Format("Minion{0:000}", specialCostumeId));
            specialCostume.transform.parent = m_enemyParent;
            specialCostume.transform.localPosition = Vector3.zero;
            specialCostume.transform.localScale = Vector3.one;
            specialCostume.GetComponent<Minion>().Init(true);
            specialCostume.SetActive(false);

            m_specialCostumes.Add(specialCostumeId, specialCostume);
        }

        // Set even for cached or zero ids, so a call with 0 turns the feature off until the next
        // call.
        m_specialCostumeId = specialCostumeId;
        m_specialCostumePosition = specialCostumePosition;
    }

    public int GetEnemiesLeftCount()
    {
        return m_enemyLeftInWave;
    }

    public void SetEnemiesToBeKilledByFuryNextWave(int count)
    {
        m_enemyToBeKilledByFuryNextWave = count;
    }

    /// <summary>
    /// Lays out a wave of enemyPerWave enemies from the current pool, growing the pool from the
    /// template when it is short. Each enemy gets a type and a position to the right of the
    /// previous one, and pool entries past the wave are hidden.
    /// </summary>
    public void GenerateEnemies(int wave, int enemyPerWave)
    {
        GameObject enemyTemplate = m_enemyTemplates[m_currentEnemyId];

        m_enemyLeftInWave = enemyPerWave;

        // splitIndex marks the first enemy after the owed fury kills, and that enemy gets an extra
        // 3000-unit gap. Example: 3 owed with 10 per wave gives splitIndex 3 and clears the debt;
        // 12 owed with 10 per wave leaves 2 owed and splitIndex -1, so there is no gap. With 0
        // owed, splitIndex is 0, which the i == 0 case overrides.
        int splitIndex = -1;
        if (enemyPerWave > m_enemyToBeKilledByFuryNextWave)
        {
            splitIndex = m_enemyToBeKilledByFuryNextWave;
            m_enemyToBeKilledByFuryNextWave = 0;
        }
        else
        {
            m_enemyToBeKilledByFuryNextWave -= enemyPerWave;
        }

        for (int i = 0; i < enemyPerWave; i++)
        {
            GameObject enemy = null;
            // Reuses pooled objects by index before instantiating new ones.
            if (i < m_enemies[m_currentEnemyId].size)
            {
                enemy = m_enemies[m_currentEnemyId][i];
            }
            else
            {
                // instantinate
                enemy = GameObject.Instantiate<GameObject>(enemyTemplate);
                // New enemies share the template's parent and face left through the -1 x scale.
                enemy.transform.parent = enemyTemplate.transform.parent;
                enemy.transform.localScale = new Vector3(-1f, 1f, 1f);
                enemy.GetComponent<Minion>().Init(true);

                m_enemies[m_currentEnemyId].Add(enemy);
            }

            // Reads the next entry of the selected sequence row; m_generateIndex keeps counting
            // across waves, and its reads wrap at 1000.
            int rnd = Data.Minions[m_sequenceIndex][m_generateIndex++ % 1000].ToEnum<rps>().ToInt();

            if (GameStatus.TutorialMode)
            {
                // Tutorial enemies take fixed types from m_enemyTypeForTutorial by slot.
                rnd = m_enemyTypeForTutorial[i];
            }

            // The type number is kept as the object's name, which the special costume copies
            // below.
            enemy.name = rnd.ToString();

            // pick the interval range for the current wave
            int min = 3000;
            // Despite the names, min holds the upper bound of the gap and max the lower; waves
            // below 8 use 1000 to 3000.
            int max = 1000;

            if (wave >= 8 && wave < 15)
            {
                // Waves 8 to 14 narrow the range step by step. Example: wave 10 gives min 3000 -
                // 600 = 2400 and max 1000 - 150 = 850.
                min = 3000 - 200 * (wave - 7);
                max = 1000 - 50 * (wave - 7);
            }
            else if (wave >= 15 && wave < 22)
            {
                // Pairs are stored as (lower, upper), so _1 goes into max and _2 into min.
                max = m_itermediateIntervals[wave - 15]._1;
                min = m_itermediateIntervals[wave - 15]._2;
            }
            else if (wave >= 22)
            {
                // % 20, 30, 30, 15, 5
                int diceToChooseRandomInterval = UnityEngine.Random.Range(0, 100);

                // A roll of 0-19 picks pair 0, 20-49 pair 1, 50-79 pair 2, 80-94 pair 3 and 95-99
                // pair 4.
                if (diceToChooseRandomInterval < 20)
                {
                    max = m_randomIntervals[0]._1;
                    min = m_randomIntervals[0]._2;
                }
                else if (diceToChooseRandomInterval >= 20 && diceToChooseRandomInterval < 50)
                {
                    max = m_randomIntervals[1]._1;
                    min = m_randomIntervals[1]._2;
                }
                else if (diceToChooseRandomInterval >= 50 && diceToChooseRandomInterval < 80)
                {
                    max = m_randomIntervals[2]._1;
                    min = m_randomIntervals[2]._2;
                }
                else if (diceToChooseRandomInterval >= 80 && diceToChooseRandomInterval < 95)
                {
                    max = m_randomIntervals[3]._1;
                    min = m_randomIntervals[3]._2;
                }
                else
                {
                    max = m_randomIntervals[4]._1;
                    min = m_randomIntervals[4]._2;
                }
            }

            // The integer overload of Random.Range excludes its second argument, so wave 10 yields
            // a gap from 850 up to 2399.
            int rndInterval = UnityEngine.Random.Range(max, min);

            if (GameStatus.TutorialMode)
            {
                // Tutorial waves use a fixed 3000-unit gap.
                rndInterval = 3000;
            }

            // A pooled enemy may still carry the tweens added by a fury kill in
            // EnemyKilledCoroutine. Disabling them, along with the scale and rotation reset below,
            // stops them moving or spinning it after it is placed.
            if (enemy.GetComponent<TweenPosition>() != null)
            {
                enemy.GetComponent<TweenPosition>().enabled = false;
            }

            if (i == 0)
            {
                // The first enemy of a wave starts 2000 units right of the parent origin.
                enemy.transform.localPosition = 2000f * Vector3.right;
            }
            else if (i == splitIndex)
            {
                // Adds the same 3000 units that OffsetEnemiesForFury shifts enemies by, on top of
                // the normal gap.
                enemy.transform.localPosition = 3000f * Vector3.right + m_enemies[m_currentEnemyId][i - 1].transform.localPosition + rndInterval * Vector3.right;
            }
            else
            {
                // Each later enemy is placed relative to the previous one, so the gaps add up
                // along the lane.
                enemy.transform.localPosition = m_enemies[m_currentEnemyId][i - 1].transform.localPosition + rndInterval * Vector3.right;
            }
            if (enemy.GetComponent<TweenRotation>() != null)
            {
                enemy.GetComponent<TweenRotation>().enabled = false;
            }
            enemy.transform.localScale = new Vector3(-1f, 1f, 1f);
            enemy.transform.localRotation = Quaternion.Euler(Vector3.zero);

            // iteration of each minion
            enemy.SetActive(true);
            enemy.GetComponent<Minion>().Idle(rnd.ToEnum<RPS>());

            // Counts from 1, so a friend whose high score is 25 is marked at the 25th enemy since
            // Reset.
            ++m_enemyCounter;
            if (m_scores.Contains(m_enemyCounter))
            {
                // IndexOf returns the first match, so with tied scores the friend who came last in
                // the input to SetFriendsInfo is used.
                var friend = m_friendProfiles[m_scores.IndexOf(m_enemyCounter)];
                FindObjectOfType<BgController>().SetPassedFriend(friend, enemy.transform.localPosition.x);
            }

            // At the chosen count, the special costume takes the regular enemy's slot, position
            // and type. The regular enemy moves to the back of the pool, hidden, for later reuse.
            if (m_specialCostumeId != 0 && m_enemyCounter == m_specialCostumePosition)
            {
                // replace it
                enemy.SetActive(false);

                GameObject specialEnemy = m_specialCostumes[m_specialCostumeId];
                specialEnemy.SetActive(true);
                specialEnemy.transform.localPosition = enemy.transform.localPosition;
                specialEnemy.transform.localScale = enemy.transform.localScale;
                specialEnemy.name = enemy.name;
                specialEnemy.GetComponent<Minion>().Idle(rnd.ToEnum<RPS>());

                m_enemies[m_currentEnemyId][i] = specialEnemy;
                m_enemies[m_currentEnemyId].Add(enemy);
            }
        }

        // Hides leftover pool entries, including any regular enemy appended above.
        for (int i = enemyPerWave; i < m_enemies[m_currentEnemyId].size; i++)
        {
            m_enemies[m_currentEnemyId][i].SetActive(false);
        }
    }

    /// <summary>
    /// Pushes every active enemy from index onward 3000 units further right; inactive entries stay
    /// where they are.
    /// </summary>
    public void OffsetEnemiesForFury(int index)
    {
        for (int i = index; i < m_enemies[m_currentEnemyId].size; i++)
        {
            if (m_enemies[m_currentEnemyId][i].activeSelf)
            {
                m_enemies[m_currentEnemyId][i].transform.localPosition += 3000f * Vector3.right;
            }
        }
    }

    /// <summary>
    /// Remove the last enemey that causes the failed.
    /// </summary>
    /// <param name="enemy">Enemy.</param>
    public void RemoveEnemy(GameObject enemy)
    {
        // Same bookkeeping as KillEnemey, but the enemy is hidden at once with no attack or
        // effects.
        m_enemyLeftInWave -= 1;

        enemy.SetActive(false);

        m_enemies[m_currentEnemyId].Remove(enemy);

        if (m_specialCostumeId != 0 && !m_killedSpecialCostume && m_specialCostumes[m_specialCostumeId] == enemy)
        {
            m_killedSpecialCostume = true;
        }
        else
        {
            m_enemies[m_currentEnemyId].Add(enemy);
        }
    }

    public void Reset()
    {
        // Reset is called ahead of GenerateEnemies
        for (int i = 0; i < m_enemies[m_currentEnemyId].size; i++)
        {
            m_enemies[m_currentEnemyId][i].SetActive(false);
        }

        // The special costume is taken out of the pool so regular enemies fill every slot again;
        // GenerateEnemies puts it back only when it reaches its position.
        if (m_specialCostumeId != 0)
        {
            m_enemies[m_currentEnemyId].Remove(m_specialCostumes[m_specialCostumeId]);
        }

        m_minion.Idle(RPS.Paper);
        m_furyFX.SetParticleEnable(false, true);

        // reset the counters
        m_enemyCounter = 0;
        // m_sequenceIndex and m_generateIndex are kept here; only SetSequence resets them.
        m_enemyLeftInWave = 0;
        m_enemyToBeKilledByFuryNextWave = 0;
        m_specialCostumePosition = 0;
        m_specialCostumeId = 0;
        m_killedSpecialCostume = false;
    }

    /// <summary>
    /// A costume with a nonzero SpecialEnemyId makes enemies use that minion prefab; otherwise its
    /// EnemyId picks an Enemy prefab. Each template is loaded once and hidden, and its pool list is
    /// created with it, so m_enemies has a key for every loaded template.
    /// </summary>
    public void LoadEnemyTemplate()
    {
        bool isMinionSkin = true;
        m_currentEnemyId = GameStatus.GetCostume(Service.Get<ProfileService>().Self.GetCostumeId()).SpecialEnemyId;

        if (m_currentEnemyId == 0)
        {
            isMinionSkin = false;
            m_currentEnemyId = GameStatus.GetCostume(Service.Get<ProfileService>().Self.GetCostumeId()).EnemyId;
        }

        if (!m_enemyTemplates.ContainsKey(m_currentEnemyId))
        {
            // Ids are zero-padded: 7 gives Minion007 or Enemy07.
            string prefabName = isMinionSkin ? string.Format("Minion{0:000}", m_currentEnemyId) : string.Format("Enemy{0:00}", m_currentEnemyId);

            GameObject enemyTemplate = Service.Get<AssetService>().LoadPrefab("Popups", prefabName);
            enemyTemplate.transform.parent = m_enemyParent;
            enemyTemplate.transform.localPosition = Vector3.zero;
            enemyTemplate.transform.localScale = Vector3.one;
            enemyTemplate.GetComponent<Minion>().Init(true);
            enemyTemplate.SetActive(false);

            m_enemyTemplates.Add(m_currentEnemyId, enemyTemplate);

            m_enemies.Add(m_currentEnemyId, new BetterList<GameObject>());
        }
    }

    /// <summary>
    /// Only exact values act: 0 hides the fury effect, and 20 plays the sound and shows it; other
    /// counts change nothing.
    /// </summary>
    public void SetFuryProgress(int furyCount)
    {
        if (furyCount == 0)
        {
            m_furyFX.SetParticleEnable(false, true);
        }
        else if (furyCount == 20)
        {
            Service.Get<SoundService>().Play("MMM_UI_MoxiCola_button");
            m_furyFX.SetParticleEnable(true, true);
        }
    }

    public void SetExtraLife()
    {
        m_1upIdle.SetParticleEnable(true, true);
    }

    public void UseExtraLife()
    {
        m_1upUse.SetParticleEnable(true, true);
        // Hides the idle effect shown by SetExtraLife, as the extra life is now spent.
        m_1upIdle.SetParticleEnable(false, true);
    }

    public void OnReleaseFury()
    {
        m_furyFX.SetParticleEnable(false, true);

        // The fury effect is hidden before subscribers are notified.
        OnFuryReleased.InvokeEvent();
    }
}
