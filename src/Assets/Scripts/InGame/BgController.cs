/*
 * Drives the in-game scrolling background. It loads a background prefab chosen by the player's
 * costume, caches one fury particle effect per effect id, and derives each looping layer's speed
 * from one base speed. It also slides a wave flag and pooled friend markers leftward each frame.
 * LoadBG must run before SetSpeed, ToggleFX, Reset or PopupLayers, because those use the loopers
 * and animations it fills. SetSpeed also stores the base speed that the flag and friend coroutines
 * read every frame, so a later call changes objects already in motion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityExtensions;

public class BgController : MonoBehaviour {

    [SerializeField] GameObject m_flag;
    [SerializeField] UILabel m_flagLabel;
    [SerializeField] GameObject m_passedFriendTemplate;
    [SerializeField] GameObject m_furyBG;
    [SerializeField] GameObject m_headstartBG;
    
    /// <summary>
    /// Filled from the loaded prefab in child order. Indexes 0 to 4 get distinct speed ratios in
    /// SetSpeed, and indexes 1 and 2 also supply the layer animations.
    /// </summary>
    private BackgroundLooper[] m_bgLoopers;
    private GameObject m_bg;
    private Animation m_layer2Animation;
    private Animation m_layer3Animation;
    /// <summary>
    /// Keyed by effect id and kept when the background is replaced, so each id is instantiated at
    /// most once.
    /// </summary>
    private Dictionary<int, GameObject> m_bgFuryFxs = new Dictionary<int, GameObject> ();
    private BetterList<GameObject> m_passedFriends = new BetterList<GameObject>();
    /// <summary>
    /// Pool entries below this index are in use; MovePassedFriendCoroutine keeps inactive entries
    /// after the active ones.
    /// </summary>
    private int m_activePassedFriendsCount;
    /// <summary>
    /// Zero means no background has been loaded yet.
    /// </summary>
    private int m_costumeId;
    /// <summary>
    /// Base speed from SetSpeed, read every frame by the flag and friend coroutines.
    /// </summary>
    private float m_flagSpeed;

    private void Awake() {
        m_flag.SetActive(false);
        m_passedFriendTemplate.SetActive(false);
    }

    public void LoadBG() {
        int currentCostumeId = Service.Get<ProfileService>().Self.GetCostumeId();
        // Reloads only on the first call or when the new costume maps to a different background. A
        // costume sharing the current map keeps the loaded prefab and leaves m_costumeId
        // unchanged.
        if(m_costumeId == 0 || GameStatus.CostumeMap[m_costumeId].MapId != GameStatus.CostumeMap[currentCostumeId].MapId) {
            m_costumeId = currentCostumeId;
            int bgId = GameStatus.GetCostume(currentCostumeId).MapId;
            if(m_bg != null) {
                Destroy(m_bg);
                m_bg = null;
            }
            // The prefab name is the map id padded to two digits, e.g. map 3 gives BG03.
            m_bg = Service.Get<AssetService>().LoadPrefab("Popups", string.Format("BG{0:00}", bgId));
            m_bg.transform.parent = m_flag.transform.parent;
            m_bg.transform.localPosition = Vector3.zero;
            m_bg.transform.localScale = Vector3.one;

            m_bgLoopers = m_bg.GetComponentsInChildren<BackgroundLooper>();

            int bgFxId = GameStatus.GetCostume(currentCostumeId).FXId;
            if(!m_bgFuryFxs.ContainsKey(bgFxId)) {
                GameObject obj = Instantiate(Service.Get<AssetService>().LoadFromResource(string.Empty, string.Format("BG_fx{0:00}", bgFxId))) as GameObject;
                obj.transform.parent = m_flag.transform.parent;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.SetParticleEnable(false);
                // The root comes first, so the effect takes the layer of the object it was
                // attached to and passes it down through every child.
                foreach(Transform t in obj.GetComponentsInChildren<Transform>(true)) {
                    t.gameObject.layer = t.parent.gameObject.layer;
                }
                m_bgFuryFxs.Add(bgFxId, obj);
            }

            m_layer2Animation = m_bgLoopers[1].GetComponent<Animation>();
            m_layer3Animation = m_bgLoopers[2].GetComponent<Animation>();
            // Puts layers 2 and 3 in their reset pose so that PopupLayers can later play their
            // appear clips.
            m_layer2Animation.Play("Layer2_Reset");
            m_layer3Animation.Play("Layer3_Reset");
        }
    }
    public void ToggleFX(bool on, bool headStart = false) {
        int bgFxId = GameStatus.GetCostume(m_costumeId).FXId;
        if(m_bgFuryFxs.ContainsKey(bgFxId)) {
            m_bgFuryFxs[bgFxId].SetParticleEnable(on);
        }
        // Shifts the object holding the looping layers 10000 units up on Y while the effect is on,
        // and back to 0 when it is off.
        m_bgLoopers[0].transform.parent.parent.localPosition = new Vector3(0, on ? 10000 : 0, 0);
        // The headstart and fury backdrops are exclusive, so ToggleFX(false) still activates the
        // fury backdrop.
        m_furyBG.SetActive(!headStart);
        m_headstartBG.SetActive(headStart);
    }
    public void SetSpeed(float speed) {
        // Example with speed 600: layer 0 moves at 600, layers 1 and 2 at 100, layer 3 at 50,
        // layer 4 at 37.5, and any further layer at 600.
        for(int i = 0; i < m_bgLoopers.Length; i++) {
            switch(i) {
                case 0:
                    m_bgLoopers[i].SetSpeed(speed);
                    break;
                case 1:
                case 2:
                    m_bgLoopers[i].SetSpeed(speed / 6f);
                    break;
                case 3:
                    m_bgLoopers[i].SetSpeed(speed / 12f);
                    break;
                case 4:
                    m_bgLoopers[i].SetSpeed(speed / 16f);
                    break;
                default:
                    m_bgLoopers[i].SetSpeed(speed);
                    break;
            }
        }
        m_flagSpeed = speed;
    }

    public void PopupLayers() {
        this.StartTask(PopupLayersCoroutine());
    }
    public void Reset() {
        for(int i = 0; i < m_bgLoopers.Length; i++) {
            m_bgLoopers[i].Reset();
        }
        // Blend fades the reset clips in rather than switching at once, as Play does in LoadBG.
        m_layer2Animation.Blend("Layer2_Reset");
        m_layer3Animation.Blend("Layer3_Reset");

        // -1600 is past the -1500 limit, so a running MoveFlagCoroutine exits on its next frame
        // and hides the flag.
        m_flag.SetPosition(-1600);
        // Markers are deactivated here and the count is zeroed directly, so their coroutines skip
        // the pool bookkeeping when they end.
        foreach(GameObject passedFriend in m_passedFriends) {
            passedFriend.SetActive(false);
        }
        m_activePassedFriendsCount = 0;
    }

    public void SetFlag(int wave) {
        m_flag.SetActive(true);
        // Starts at x 1500 and moves left until it passes -1500.
        m_flag.SetPosition(1500);
        m_flagLabel.text = wave.ToString();
        this.StartTask(MoveFlagCoroutine());
    }

    public void SetPassedFriend(UserProfile profile, float positionX) {
        GameObject obj = null;
        // Reuses the first inactive pooled marker if there is one; otherwise clones the template
        // under the same parent and grows the pool.
        if(m_passedFriends.size > m_activePassedFriendsCount) {
            obj = m_passedFriends[m_activePassedFriendsCount];
        } else {
            obj = Instantiate(m_passedFriendTemplate) as GameObject;
            obj.transform.parent = m_passedFriendTemplate.transform.parent;
            obj.transform.localScale = Vector3.one;
            m_passedFriends.Add(obj);
        }
        m_activePassedFriendsCount++;
        obj.transform.localPosition = positionX * Vector3.right;
        obj.SetActive(true);
        obj.GetComponent<PassFriendItem>().Set(profile);
        obj.GetComponent<PassFriendItem>().StartTask(MovePassedFriendCoroutine(obj));
    }

    private IEnumerator MovePassedFriendCoroutine(GameObject passedFriend) {
        while(passedFriend.transform.localPosition.x > -1500) {
            // Moves at full flag speed until x reaches half the screen width plus 300, then at one
            // sixth. With width 1136 the slowdown starts at 868, and a flag speed of 600 becomes
            // 100.
            float speed = passedFriend.transform.localPosition.x <= AspectRatio.ScreenWidth/2f + 300 ? m_flagSpeed/6f : m_flagSpeed;
            float nextX = passedFriend.transform.localPosition.x - speed * Time.deltaTime;
            passedFriend.SetPosition(nextX);
            yield return null;
        }
        // Only a marker that is still active returns itself to the pool. Moving it to the end of
        // the list keeps the free entries after the used ones, where SetPassedFriend's index
        // lookup finds them.
        if(passedFriend.activeSelf) {
            passedFriend.SetActive(false);
            m_passedFriends.Remove(passedFriend);
            m_passedFriends.Add(passedFriend);
            m_activePassedFriendsCount--;
        }
    }

    private IEnumerator MoveFlagCoroutine() {
        while(m_flag.transform.localPosition.x > -1500) {
            float nextX = m_flag.transform.localPosition.x - m_flagSpeed * Time.deltaTime;
            m_flag.SetPosition(nextX);
            yield return null;
        }
        m_flag.SetActive(false);
    }

    /// <summary>
    /// Layer 3 appears first; layer 2 starts only after layer 3's clip has played to its end.
    /// </summary>
    private IEnumerator PopupLayersCoroutine() {
        m_layer3Animation.Play("Layer3_Appear");
        yield return m_layer3Animation.PlayAnimationToEnd();
        m_layer2Animation.Play("Layer2_Appear");

    }
}
