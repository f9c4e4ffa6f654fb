using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MideLix.VOTOV.Singletons;
using static UnityEngine.EventSystems.PointerEventData;

namespace MideLix.VOTOV.Helpers
{
    /// <summary>
    /// Plays hover and click sounds for UI elements, skipping buttons that are not interactable.
    /// </summary>
    public class HoverClickAudio : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
    {
        [Header("Hover Audio Clip")]
        public AudioClip hoverAudioClip;

        [Header("Click Audio Clip")]
        public AudioClip clickAudioClip;

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The button check sits inside the clip check, so objects without a hover clip cost
            // nothing.
            if (hoverAudioClip != null)
            {
                //Ignore if this is a non interactabel button
                Button buttonComponent = GetComponent<Button>();
                if (buttonComponent && !buttonComponent.interactable)
                    return;

                //Play the audio clip each time the mouse enters the object
                GlobalManager.Instance.PlayAudioClip(hoverAudioClip);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Only the left button plays the click sound; right and middle presses stay silent.
            if (clickAudioClip != null && eventData.button == InputButton.Left)
            {
                //Ignore if this is a non interactabel button
                Button buttonComponent = GetComponent<Button>();
                if (buttonComponent && !buttonComponent.interactable)
                    return;

                //Play the audio clip each time the object is clicked
                GlobalManager.Instance.PlayAudioClip(clickAudioClip);
            }
        }
    }
}
