/*
 * Sound hooks for the gift box animation; each plays one named clip through SoundService with the
 * same fixed arguments.
 */
using UnityEngine;

public class GiftAnimationEvent : MonoBehaviour
{
	public void Bunce()
	{
		Service.Get<SoundService>().Play("Box_Bouncing", 0.7f, SoundOpt.None, string.Empty, true, 1f, 128);
	}

	public void Open()
	{
		Service.Get<SoundService>().Play("Minion_Reveal", 0.7f, SoundOpt.None, string.Empty, true, 1f, 128);
	}
}
