/*
 * Plays a per-letter voice clip as a text animator reveals each character: Awake subscribes
 * OnCharacter to the TAnimPlayerBase character-visible event, and OnCharacter lowercases the
 * character and plays the first matching clip from letterClips.
 */
using Febucci.UI.Core;
using System.Collections.Generic;
using UnityEngine;

namespace MideLix.VOTOV.Helpers
{
    [RequireComponent(typeof(TAnimPlayerBase))]
    public class ThothevSpeak : MonoBehaviour
    {
        [SerializeField] List<CharacterClip> letterClips = new List<CharacterClip>();
        AudioSource source;

        void Awake()
        {
            source = GetComponent<AudioSource>();
            //Voices
            TAnimPlayerBase animPlayer = GetComponent<TAnimPlayerBase>();
            //Subscribe character events
            animPlayer?.onCharacterVisible.AddListener(OnCharacter);
        }

        private void OnCharacter(char character)
        {
            character = char.ToLower(character);

            AudioClip clip = letterClips.Find(x => x.character == character)?.clip;

            // Characters with no listed clip stay silent, and nothing plays while the object is
            // inactive in the hierarchy.
            if (clip != null && gameObject.activeInHierarchy)
            {
                source.PlayOneShot(clip);
            }
        }
    }

    [System.Serializable]
    public class CharacterClip
    {
        public char character;
        public AudioClip clip;
    }
}
