/*
 * Each public method plays one named sound through SoundService at volume 0.7 with the same
 * options; ChickenFlyout and Open play the same clip.
 */
using UnityEngine;

public class GachaAnimationEvent : MonoBehaviour
{
    #region Public Method

    public void ChickenStart()
    {
        Service.Get<SoundService>().Play("Chicken", 0.7f, SoundOpt.None, string.Empty, true, 1.0f);
    }

    public void ChickenFlyout()
    {
        Service.Get<SoundService>().Play("MMM_SFX_Cannon_shoot", 0.7f, SoundOpt.None, string.Empty, true, 1.0f);
    }

    public void EggCrack()
    {
        Service.Get<SoundService>().Play("Egg_crack", 0.7f, SoundOpt.None, string.Empty, true, 1.0f);
    }

    public void Open()
    {
        Service.Get<SoundService>().Play("MMM_SFX_Cannon_shoot", 0.7f, SoundOpt.None, string.Empty, true, 1.0f);
    }

    public void Result()
    {
        Service.Get<SoundService>().Play("SoundBible", 0.7f, SoundOpt.None, string.Empty, true, 1.0f);
    }

    #endregion
}
