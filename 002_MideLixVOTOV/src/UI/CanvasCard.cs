/*
 * A card in the player's hand, drawn on the UI canvas. CardContainer creates it and passes in its
 * fan slot through ApplyCardEffects. Every change of slot or hover starts a short coroutine that
 * eases the card toward the new target. Any older animation stops once it sees a different target.
 * On each game-state change, the card checks whether its scope allows play and swaps to a locked
 * frame if not. A click on a playable card removes it from the hand first and then runs each of
 * its behaviours.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.UI
{
    public class CanvasCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        public Card card;

        [SerializeField] private AnimationCurve smoothCurve;
        [SerializeField] private Image frameImage, iconImage;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private Sprite lockedFrame;
        [SerializeField] private AudioClip hoverClip, playClip;

        /// <summary>
        /// Set only by CheckIfCardCanBePlayed. OnPointerDown ignores clicks while it is false.
        /// </summary>
        private bool canBePlayed;
        private RectTransform cardRect;
        private Canvas cardCanvas;

        //Animation
        private bool cardBeingHovered;
        /// <summary>
        /// The canvas order for the card's slot. It is restored when the hover ends, and hovering
        /// raises the card above it.
        /// </summary>
        private int sortingOrder;
        /// <summary>
        /// The card's vertical drop in the fan. It grows with distance from the middle, so outer
        /// cards sit lower.
        /// </summary>
        private float cardYDifference;
        private float cardRotation;
        private Vector2 targetParentCardPosition, targetCardRectPosition;
        private Quaternion targetRotation;
        private Vector2 targetScale;

        private GameManager gameManager;
        private CardContainer cardContainer;

        /// <summary>
        /// Subscribes to state changes, so the lock frame follows the game state until
        /// RemoveCardFromCanvas unsubscribes.
        /// </summary>
        public void Initialize(GameManager gM, CardContainer cC, Card assignedCard)
        {
            card = assignedCard;
            gameManager = gM;
            cardContainer = cC;

            gameManager.PlayAudioClip(hoverClip);
            gameManager.GameStateChangedEvent += CheckIfCardCanBePlayed;
            CheckIfCardCanBePlayed(gameManager.GameState);

            // The child rect starts small and far below, so the first animation makes the card
            // rise into the hand.
            cardRect = transform.GetChild(0).GetComponent<RectTransform>();
            cardRect.localScale = new Vector2(0.85f, 0.85f);
            cardRect.localPosition = new Vector2(cardRect.localPosition.x, -240f);

            frameImage.sprite = assignedCard.frame;
            iconImage.sprite = assignedCard.icon;
            descriptionText.text = assignedCard.description;

            CheckIfCardCanBePlayed(gM.GameState);
        }

        /// <summary>
        /// Any scope not handled here stays unplayable. Board cards need RollDiceBoard, dice cards
        /// need either dice-roll state, and trivia cards need Trivia.
        /// </summary>
        public void CheckIfCardCanBePlayed(GameState state)
        {
            canBePlayed = false;

            switch (card.cardScope)
            {
                case CardScope.Board:      
                    canBePlayed = (state == GameState.RollDiceBoard);
                    break;
                case CardScope.DiceRoll:
                    canBePlayed = (state == GameState.RollDiceBoard || state == GameState.RollDiceTile);
                    break;
                case CardScope.Trivia:
                    canBePlayed = (state == GameState.Trivia);
                    break;
            }

            frameImage.sprite = (canBePlayed) ? card.frame : lockedFrame;
        }

        /// <summary>
        /// Called by CardContainer on each layout pass. The canvas is fetched here, so this must
        /// run before ShowCardBeingHovered uses it.
        /// </summary>
        public void ApplyCardEffects(int sortOrder, float rotation, float parentCardX, float rectCardX, float rectCardY)
        {
            sortingOrder = sortOrder;
            cardRotation = rotation;
            cardYDifference = rectCardY;

            cardCanvas = GetComponent<Canvas>();
            // A hovered card is raised to order 20, above every other card, and loses its tilt.
            cardCanvas.sortingOrder = (!cardBeingHovered) ? sortingOrder : 20;

            targetRotation = (!cardBeingHovered) ? Quaternion.Euler(0, 0, cardRotation) : Quaternion.Euler(0, 0, 0);

            targetParentCardPosition = new Vector2(parentCardX, transform.localPosition.y);
            // Example: a slot with rectCardY 25 and no hover aims the rect at y -55. A hovered
            // card aims at y 30.
            targetCardRectPosition = (!cardBeingHovered) ? new Vector2(rectCardX, -30f - cardYDifference) : new Vector2(rectCardX, 30f);

            UpdateCardMovement();
        }

        public YieldInstruction UpdateCardMovement()
        {
            return StartCoroutine(CardMovementAnimation());
        }

        /// <summary>
        /// Eases the parent's X, the rect's position and its rotation over 0.15 seconds, then keeps
        /// going until the rect reaches its target exactly.
        /// </summary>
        IEnumerator CardMovementAnimation()
        {
            var cardRectTransform = cardRect.transform;
            var startingParentPosition = transform.localPosition;
            var startingPosition = cardRectTransform.localPosition;
            var startingRotation = cardRectTransform.rotation;

            // The target at start is saved, so that a newer call with a different target ends this
            // coroutine on its next frame.
            var newTargetPosition = targetCardRectPosition;

            float currentTime = 0f;
            float animationTime = 0.15f;

            do
            {
                if (newTargetPosition != targetCardRectPosition)
                    yield break;

                float step = currentTime / animationTime;
                step = Mathf.Clamp(step, 0f, 1f);
                // The curve scales the linear step, so its shape sets the easing. At step 1 the
                // curve's value at 1 decides how far the card reaches.
                step = step * smoothCurve.Evaluate(step);

                transform.localPosition = Vector2.Lerp(startingParentPosition, targetParentCardPosition, step);
                cardRect.transform.localPosition = Vector2.Lerp(startingPosition, targetCardRectPosition, step);
                cardRect.transform.rotation = Quaternion.Lerp(startingRotation, targetRotation, step);

                currentTime += Time.deltaTime;
                yield return null;
            } while (currentTime < animationTime || (Vector2)cardRect.transform.localPosition != newTargetPosition);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            gameManager.PlayAudioClip(hoverClip);

            // The flag is set before the container pass, so this card gets the hovered layout and
            // its neighbours spread apart. ShowCardBeingHovered then overrides the target to (0,
            // 60) with order 18.
            cardBeingHovered = true;
            cardContainer.SetCardBeingHovered(this);
            ShowCardBeingHovered();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // The return animation starts here. Then the container pass, with the flag now false,
            // replaces the target with the slot's normal position.
            cardBeingHovered = false;
            ReturnCardBackToPosition();
            cardContainer.SetCardBeingHovered(null);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!canBePlayed) return;

            gameManager.PlayAudioClip(playClip);

            // Removal comes before the behaviours run. Unity's Destroy is deferred to the end of
            // the frame, so the loop still runs on this object.
            RemoveCardFromCanvas();

            if (card.cardBehaviours.Count < 0) return;

            foreach(var cardBehaviour in card.cardBehaviours)
                cardBehaviour.UseCard(gameManager, card);
        }

        /// <summary>
        /// The fixed centre target and the sorting order replace what the last layout pass set.
        /// </summary>
        public void ShowCardBeingHovered()
        {
            targetCardRectPosition = new Vector2(0f, 60f);
            targetRotation = Quaternion.Euler(Vector3.zero);
            targetScale = new Vector2(0.75f, 0.75f);
            UpdateCardMovement();

            cardCanvas.sortingOrder = 18;
        }

        /// <summary>
        /// Restores the slot's tilt and sorting order from the last ApplyCardEffects.
        /// </summary>
        public void ReturnCardBackToPosition()
        {
            targetCardRectPosition = new Vector2(0f, -50f - cardYDifference);
            targetRotation = Quaternion.Euler(0f, 0f, cardRotation);
            targetScale = new Vector2(0.6f, 0.6f);
            UpdateCardMovement();

            cardCanvas.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Unsubscribes before the container destroys the object, so state changes no longer reach
        /// a destroyed card.
        /// </summary>
        public void RemoveCardFromCanvas()
        {
            gameManager.GameStateChangedEvent -= CheckIfCardCanBePlayed;
            cardContainer.RemoveCard(this);
        }
    }
}
