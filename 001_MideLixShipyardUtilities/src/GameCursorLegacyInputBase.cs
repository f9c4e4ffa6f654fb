namespace MideLix.Shipyard.Utilities
{
    using UnityEngine;
    using UnityEngine.UI;
    
    /// <summary>
    /// Custom cursor class that replaces the standard cursor for first party inputs.
    /// </summary>
    public class GameCursorLegacyInputBase : MonoBehaviour
    {
        /* PUBLIC VARIABLES */
        
        #region Public Variables
        
        [Header("Canvas Render")]
        private Vector2         mousePixelPosition; //- the mouse position on the screen (pixel coordinates).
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
            if (cursorImage != null)
            {
                // The check is on the image, but the move below applies to this object rather than
                // the child rect.
                UpdateCursorPosition();
            }
        }

        /// <summary>
        /// Moves the image in sync with the mouse.
        /// </summary>
        private void UpdateCursorPosition()
        {
            mousePixelPosition      = Input.mousePosition;
            // This moves the whole object, child image included, to the mouse pixel position.
            transform.position      = mousePixelPosition;
        }
    }
}
