/*
 * Shows this element's sprite and text in the shared cursor tooltip while the pointer is over it.
 * The tooltip hides on pointer exit or when the element is disabled. ChangeTooltipContents only
 * stores new contents; UpdateTooltip pushes them to the cursor while a tooltip is visible.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.UI
{
    public class TooltipBehaviour : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Sprite tooltipSprite;
        [SerializeField, TextArea] private string tooltipText;
        public void ChangeTooltipContents(Sprite sprite, string text)
        {
            tooltipSprite = sprite;
            tooltipText = text;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            GlobalManager.Cursor.ShowTooltip(tooltipSprite, tooltipText);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            GlobalManager.Cursor.HideTooltip();
        }

        public void UpdateTooltip()
        {
            if (GlobalManager.Cursor.isShowingTooltip)
            {
                GlobalManager.Cursor.ShowTooltip(tooltipSprite, tooltipText);
            }
        }

        private void OnDisable()
        {
            // The hide is skipped when GlobalManager.Cursor is null.
            if (GlobalManager.Cursor != null)
            {
                GlobalManager.Cursor.HideTooltip();
            }
        }
    }
}
