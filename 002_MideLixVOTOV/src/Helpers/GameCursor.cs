/*
 * Draws a software pointer on a UI canvas. Each frame Update hides the system cursor, copies the
 * touchscreen position into mousePixelPosition, moves the cursor there and, while the tooltip is
 * active, turns the tooltip toward the screen centre. ShowTooltip and HideTooltip toggle that
 * tooltip child, and SetCustomTooltipPosition applies the same quadrant rule to another
 * RectTransform.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MideLix.VOTOV.Helpers
{
    public class GameCursor : MonoBehaviour
    {
        [Header("Cursor Images")]
        [SerializeField] Sprite cursorIdle;
        [SerializeField] Sprite cursorClick;

        [Header("Canvas Render")]
        public Vector2 mousePixelPosition;

        Image cursorImage;

        [Header("Cursor State")]
        public bool isShowingTooltip;

        RectTransform cursorRect;
        RectTransform tooltipRect;
        Image tooltipIcon;
        TextMeshProUGUI tooltipText;

        private void Awake()
        {
            // Relies on a fixed layout: child 0 is the cursor, its child 0 the tooltip, which
            // needs children named Tooltip Icon and Tooltip Text; otherwise these lookups throw.
            cursorRect = transform.GetChild(0).GetComponent<RectTransform>();
            cursorImage = cursorRect.GetComponent<Image>();

            tooltipRect = cursorRect.transform.GetChild(0).GetComponent<RectTransform>();
            tooltipIcon = tooltipRect.Find("Tooltip Icon").GetComponent<Image>();
            tooltipText = tooltipRect.Find("Tooltip Text").GetComponent<TextMeshProUGUI>();

            //Update the cursor position to make sure it doesnt show up at world position 0,0
            UpdateCursorPosition();

            //Hide the cursor at the start
            cursorImage.enabled = false;
        }

        private void Update()
        {
            //Hide the default cursor
            if (Cursor.visible)
                Cursor.visible = false;

            // With no touchscreen the position becomes (0,0), so the cursor moves to that pixel.
            if (Touchscreen.current != null)
                mousePixelPosition = Touchscreen.current.position.ReadValue();
            else
                mousePixelPosition = Vector2.zero;

            //Keep the cursor in view
            UpdateCursorPosition();

            //Keep the tooltip in view
            if (tooltipRect.gameObject.activeSelf)
                UpdateTooltipPosition();
        }

        void UpdateCursorPosition()
        {
            cursorRect.transform.position = mousePixelPosition;
        }


        public void ShowTooltip(Sprite tooltipSprite, string tooltipString)
        {
            // A null sprite hides the icon so only the text shows; SetNativeSize matches the icon
            // to the sprite's pixel size.
            if (tooltipSprite != null)
            {
                tooltipIcon.gameObject.SetActive(true);
                tooltipIcon.sprite = tooltipSprite;
                tooltipIcon.SetNativeSize();
            }
            else
            {
                tooltipIcon.gameObject.SetActive(false);
            }

            tooltipText.text = tooltipString;

            tooltipRect.gameObject.SetActive(true);

            isShowingTooltip = true;
        }

        public void HideTooltip()
        {
            isShowingTooltip = false;

            if (tooltipRect != null)
                tooltipRect.gameObject.SetActive(false);
        }

        public void UpdateTooltipPosition()
        {
            //"Correct" the tooltip pivot so it does not clip outside of the screen
            Vector2 pos = mousePixelPosition;
            Vector2 pivot = tooltipRect.pivot;
            // Example: screen 1920x1080, pointer (1500, 300): x is past 960 so pivot.x is 1, y is
            // under 540 so pivot.y is 0, and the tooltip extends left and up.
            pivot = pos.x <= Screen.width / 2f ? new Vector2(0, pivot.y) : new Vector2(1, pivot.y);
            pivot = pos.y <= Screen.height / 2f ? new Vector2(pivot.x, 0) : new Vector2(pivot.x, 1);
            tooltipRect.pivot = pivot;

            // Relative to the cursor, its parent: 35 px right on the left half of the screen, 35
            // px left on the right half.
            tooltipRect.anchoredPosition = (pos.x <= Screen.width / 2f) ? new Vector2(35, 0) : new Vector2(-35, 0);
        }

        public void SetCustomTooltipPosition(RectTransform rectTransform)
        {
            //"Correct" the tooltip pivot so it does not clip outside of the screen
            Vector2 pos = mousePixelPosition;
            Vector2 pivot = rectTransform.pivot;
            pivot = pos.x <= Screen.width / 2f ? new Vector2(0, pivot.y) : new Vector2(1, pivot.y);
            pivot = pos.y <= Screen.height / 2f ? new Vector2(pivot.x, 0) : new Vector2(pivot.x, 1);
            rectTransform.pivot = pivot;

            // This rect is not a cursor child, so it is placed by world position, 45 px to the
            // side of the pointer that faces the screen centre.
            rectTransform.transform.position = (pos.x <= Screen.width / 2f) ? pos + new Vector2(45, 0) : pos + new Vector2(-45, 0);
        }
    }
}
