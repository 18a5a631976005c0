/*
 * Lays out and drives the in-game rock-paper-scissors buttons and the fury button. Awake caches
 * each button's UIButton, "Icon" sprite and Animation into lists that other methods read by index.
 * Show places the groups according to the player's control type, and SetRPSButtonsEnable activates
 * the object and plays the buttons' animations one after another. The remaining methods set
 * pulsing, pressability and fury readiness by button index 0 to 2.
 */
using MarchingBytes;
using System.Collections;
using UnityEngine;
using UnityExtensions;

public class InGameButtonsController : MonoBehaviour
{
    [SerializeField] private GameObject[] m_rpsButtons;
    [SerializeField] private GameObject m_furyButton;
    [SerializeField] private GameObject m_furyFX;
    [SerializeField] private UILabel    m_furyCount;
    [SerializeField] private GameObject m_rpsButtonsGroup;

    private BetterList<UIButton> m_rpsButtonColors = new BetterList<UIButton>();
    private BetterList<UISprite> m_rpsHandColors = new BetterList<UISprite>();
    private BetterList<Animation> m_rpsAnimations = new BetterList<Animation>();

    void Awake()
    {
        // Anchors the bar 100 units above the bottom edge. With a screen height of 720 the y
        // position is -360 + 100 = -260.
        transform.localPosition = (-AspectRatio.ScreenHeight / 2f + 100f) * Vector3.up;

        foreach (var button in m_rpsButtons)
        {
            m_rpsButtonColors.Add(button.GetComponent<UIButton>());
            var sprites = button.GetComponentsInChildren<UISprite>();
            foreach (var sprite in sprites)
            {
                if (sprite.name == "Icon")
                {
                    m_rpsHandColors.Add(sprite);
                    break;
                }
            }
            m_rpsAnimations.Add(button.GetComponentInChildren<Animation>());
            // Each button's animated child is parked 600 units down, the same position that
            // SetRPSButtonsEnable(false) restores.
            button.GetComponentInChildren<Animation>().transform.localPosition = 600f * Vector3.down;
        }
    }

    public void Show()
    {

        // Reposition control type
        if (PlayerStatus.ControlType == ButtonControl.Right)
        {
            // Right-hand control puts the RPS group 506 units in from the left edge and the fury
            // button 210 units in from the right. At width 1280 that gives -134 and 430, and the
            // final else mirrors these positions.
            m_rpsButtonsGroup.transform.localPosition = (-AspectRatio.ScreenWidth / 2f + 506f) * Vector3.right;
            m_furyButton.transform.localPosition = (AspectRatio.ScreenWidth / 2f - 210f) * Vector3.right;
        }
        else if (PlayerStatus.ControlType == ButtonControl.Center)
        {
            m_rpsButtonsGroup.transform.localPosition = -224f * Vector3.right;
            m_furyButton.transform.localPosition = 520f * Vector3.right;
        }
        else
        {
            m_rpsButtonsGroup.transform.localPosition = (AspectRatio.ScreenWidth / 2f - 506f) * Vector3.right;
            m_furyButton.transform.localPosition = (-AspectRatio.ScreenWidth / 2f + 210f) * Vector3.right;
        }
        m_furyFX.SetParticleEnable(false, true, 1f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetRPSButtonsEnable(bool enable)
    {
        // Acts only when the requested state differs from the object's current active state, so
        // repeated enables do not restart the show coroutine.
        if (enable && !this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
            this.StartTask(ShowButtonCoroutine());
        }
        else if (!enable && this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
            foreach (var animation in m_rpsAnimations)
            {
                animation.transform.localPosition = 600f * Vector3.down;
            }
        }
    }

    public void SetFuryProgress(int killCount, int requiredCount)
    {
        // The fury button becomes usable only when the kill count equals the requirement exactly.
        // Otherwise the label shows how many kills remain, for example 10 - 3 = 7.
        if (killCount == requiredCount)
        {
            m_furyButton.GetComponent<UIButton>().isEnabled = true;
            m_furyCount.text = string.Empty;
            m_furyFX.SetParticleEnable(true, true, 1f);
        }
        else
        {
            m_furyButton.GetComponent<UIButton>().isEnabled = false;
            m_furyCount.text = (requiredCount - killCount).ToString();
            m_furyFX.SetParticleEnable(false, true, 1f);
        }
    }

    public void HighlightButton(int type)
    {
        for (int i = 0; i < 3; ++i)
        {
            if (i == type)
                m_rpsButtons[i].GetComponent<PulseWidget>().Begin();
            else
                m_rpsButtons[i].GetComponent<PulseWidget>().Reset();
        }
    }

    public void SetButtonPressable(int type)
    {
        for (var i = 0; i < 3; ++i)
        {
            // Type 3 enables all three buttons, -1 disables all of them, and 0 to 2 enables only
            // that button. Any other value disables all three.
            if (type == 3)
               m_rpsButtonColors[i].isEnabled = true;
            else if (type == -1)
                m_rpsButtonColors[i].isEnabled = false;
            else
                m_rpsButtonColors[i].isEnabled = type == i ? true : false;
        }
    }

    private IEnumerator ShowButtonCoroutine()
    {
        var index = 0;
        foreach (var button in m_rpsButtons)
        {
            var currentCostume = GameStatus.GetCostume(Service.Get<ProfileService>().Self.GetCostumeId());
            button.GetComponent<PulseWidget>().Reset();

            // The icon name combines the button index, converted to RPS, with the current
            // costume's hand colour. Each button waits 0.05 seconds after the previous one before
            // its animation plays.
            m_rpsHandColors[index].spriteName = string.Format("btn_{0}_{1}", index.ToEnum<RPS>().ToString().ToLower(), currentCostume.HandColor);
            m_rpsButtonColors[index].SetState(UIButtonColor.State.Normal, true);
            m_rpsAnimations[index].Play();
            ++index;
            yield return new WaitForSeconds(0.05f);
        }
    }
}
