/*
 * A public hook that hands the given clip to GameManager.Instance.PlayAudioClip so a clip can be
 * triggered through a component method.
 */
using UnityEngine;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Helpers
{
    public class AudioAnimatorEvent : MonoBehaviour
    {
        public void PlayOneShotAudio(AudioClip clip)
        {
            GameManager.Instance.PlayAudioClip(clip);
        }
    }
}
