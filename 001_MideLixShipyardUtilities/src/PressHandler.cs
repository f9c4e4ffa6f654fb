namespace MideLix.Shipyard.Utilities
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    
    /// <summary>
    /// This event handles (single) button-pressed input.
    /// </summary>
    public class PressHandler : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
    {
        /* PUBLIC VARIABLES */

        #region Public Variables
        public          ButtonPressEvent            OnPress = new ButtonPressEvent();   // our event.
        #endregion


        /* PUBLIC METHODS */

        #region Public Methods
        
        /// <summary>
        /// Called on the Pointer's pressed/down state.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) { }
        

        /// <summary>
        /// Called on the Pointer's clicked state.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Fires on click, that is on release over the same object, not on press.
            OnPress.Invoke();
        }


        /// <summary>
        /// Opens the specified url.
        /// </summary>
        public void OpenLink(string url)
        {
            // Takes the address unchecked; whatever the platform does with a bad or empty string
            // happens here.
            Application.OpenURL(url);
        }
        #endregion


        /* INTERNAL TYPE DEFINITIONS */

        #region Internal Type Defintions
        
        /// <summary>
        /// Our event class.
        /// </summary>
        [System.Serializable]
        public class ButtonPressEvent : UnityEvent { }
        #endregion
    }
}
