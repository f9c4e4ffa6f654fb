/*
 * Hides its object on Awake; the toggle handler flips Screen.fullScreen between fullscreen and
 * windowed.
 */
namespace MideLix.VOTOV.UI
{
    using UnityEngine;
    
    public class DisplaySettingsButton : MonoBehaviour
    {
        private void Awake()
        {
            this.gameObject.SetActive(false);
        }

        public void ToggleDisplayOptionsButton() => Screen.fullScreen = !Screen.fullScreen;
    }
}
