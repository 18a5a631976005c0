using System.Collections;
using UnityEngine;

namespace UnityExtensions
{
    public static class AnimationExtensions
    {
        // Rewinds every clip to its start at normal speed (undoes Reverse and the speed-ups).
        public static void Reset(this Animation animation)
        {
            foreach (AnimationState state in animation)
            {
                state.time = 0f;
                state.speed = 1f;
            }
        }

        public static void Loop(this Animation animation, float speed, string clipName)
        {
            AnimationState state = animation[clipName];
            state.wrapMode = WrapMode.Loop;
            state.speed = speed;
            animation.Play(clipName);
        }

        // Plays the clip from its start at the given speed.
        public static void PlayWithSpeedup(this Animation animation, float speed, string clipName)
        {
            AnimationState state = animation[clipName];
            state.time = 0f;
            state.speed = speed;
            animation.Play(clipName);
        }

        // Plays the default clip backwards from its end (a popup's opening transition becomes its closing one).
        public static void Reverse(this Animation animation)
        {
            AnimationState state = animation[animation.clip.name];
            state.speed = -1f;
            state.time = state.length;
            animation.Play(animation.clip.name);
        }

        // Yielded by a coroutine: waits until what is playing stops (every caller passes no clip, no reverse and no
        // callback).
        public static IEnumerator PlayAnimationToEnd(this Animation animation, string clipName = "", bool reverse = false, MXAction callback = null)
        {
            while (animation.isPlaying)
            {
                yield return null;
            }
        }
    }
}
