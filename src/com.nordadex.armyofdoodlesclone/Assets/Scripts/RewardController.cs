/*
 * Reward popup that shows the head-start icon for RewardType.HeadStart or the 1up icon for any
 * other type, and hands the action given to Open to CloseWithEvent when closed.
 */
using UnityEngine;
public class RewardController : PopupController
{
    public void Open(RewardType type, MXAction closeAction)
    {
        this.m_closeAction = closeAction;
        if (type == RewardType.HeadStart)
        {
            this.m_rewardSprite.spriteName = "icon_headstart";
        }
        else
        {
            this.m_rewardSprite.spriteName = "icon_1up";
        }
        this.m_rewardSprite.MakePixelPerfect();
    }

    public override void Close()
    {
        this.CloseWithEvent(this.m_closeAction, string.Empty);
    }

    [SerializeField]
    private UISprite m_rewardSprite;

    private MXAction m_closeAction;
}
