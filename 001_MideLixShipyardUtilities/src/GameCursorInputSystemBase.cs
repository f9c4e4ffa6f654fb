namespace MideLix.Shipyard.Utilities
{
    using UnityEngine;
    using UnityEngine.InputSystem;
    using UnityEngine.UI;
    
    /// <summary>
    /// Custom cursor class that replaces the standard cursor for first party inputs.
    /// </summary>
    public class GameCursorInputSystemBase : MonoBehaviour
    {
        /* PUBLIC VARIABLES */
        
        #region Public Variables
        
        [Header("Canvas Render")]
        public Vector2          mousePixelPosition; //- the mouse position on the screen (pixel coordinates).
        #endregion


        /* PRIVATE VARIABLES */

        #region Private Variables
        private Image           cursorImage;        //- our cursor image.
        private RectTransform   cursorRect;         //- our cursor rect (used for corrections).
        #endregion


        /// <summary>
        /// On Game Launch.
        /// </summary>
        private void Start()
        {
            // Expects the cursor image as the first child; without a child this throws.
            cursorRect = transform.GetChild(0).GetComponent<RectTransform>();
            cursorImage = cursorRect.GetComponent<Image>();

            // Positions the image before it is shown, so it does not first appear at its prefab
            // spot.
            UpdateCursorPosition();
            cursorImage.enabled = true;
        }
        
       
        /// <summary>
        /// Called every frame.
        /// </summary>
        void Update()
        {
            // Hide the standard cursor.
            if (Cursor.visible) 
            {
                Cursor.visible = false;
            }

            // Move our image to the mouse position.
            if (cursorRect != null)
            {
                UpdateCursorPosition();
            }
        }

        /// <summary>
        /// Moves the image in sync with the mouse.
        /// </summary>
        private void UpdateCursorPosition()
        {
            // Reads the pointer in use: the mouse on a desktop, the touch on a touchscreen.
            mousePixelPosition      = Pointer.current.position.ReadValue();
            // Screen pixels are written straight to a world position, which matches only on a
            // screen-space overlay canvas.
            cursorRect.transform.position = mousePixelPosition;
        }
    }
}
