/*
 * Lays out the player's hand as a fan. Each card drawn through the manager's event is created,
 * initialized and added here. After every add, remove or hover change, the layout is rebuilt and
 * each card gets its sorting order, tilt, horizontal slot, hover offset and drop.
 */
using System.Collections.Generic;
using UnityEngine;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.UI
{
    public class CardContainer : MonoBehaviour
    {
        [Header("Cards")]
        [SerializeField] private GameObject cardPrefab;

        public CanvasCard cardBeingHovered;
        private List<CanvasCard> cardsInCanvas = new List<CanvasCard>();
        private GameManager gameManager;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            gameManager.DrawCardEvent += CreateCard;
        }

        public void CreateCard(Card cardToCreate)
        {
            var newCard = Instantiate(cardPrefab, transform).GetComponent<CanvasCard>();
            newCard.Initialize(gameManager, this, cardToCreate);

            cardsInCanvas.Add(newCard);
            ApplyCardEffects();
        }

        public void RemoveCard(CanvasCard card)
        {
            gameManager.RemoveCard(card.card);
            cardsInCanvas.Remove(card);
            Destroy(card.gameObject);

            ApplyCardEffects();
        }

        public void SetCardBeingHovered(CanvasCard card)
        {
            cardBeingHovered = card;
            ApplyCardEffects();
        }

        public void ApplyCardEffects()
        {
            // A single card is centred with no tilt. With no cards, the loop below does nothing.
            if (cardsInCanvas.Count == 1)
            {
                cardsInCanvas[0].ApplyCardEffects(1, 0f, 0f, 0f, 0f);
                return;
            }

            var isEven = cardsInCanvas.Count % 2 == 0;

            // Integer division: 4 cards give 2, and 3 cards give 1, which is the centre index for
            // odd counts.
            var middleCard = cardsInCanvas.Count / 2;
            var spaceBetweenCards = 100f;

            // From 7 cards up, each extra card takes 5 off the spacing. Example: 8 cards give 100
            // - 10 = 90.
            if (cardsInCanvas.Count > 6)
            {
                var cardsOutOfBounds = (cardsInCanvas.Count - 6) * 5f;
                spaceBetweenCards -= cardsOutOfBounds;
            }

            var hoveredCardIndex = 0;
            if (cardBeingHovered != null)
                hoveredCardIndex = cardsInCanvas.IndexOf(cardBeingHovered);

            var isEvenAdditionalSpace = spaceBetweenCards / 2f;

            // Example with 4 cards: slots are -150, -50, 50 and 150, with drops of 50, 25, 25 and
            // 50. The tilt is 8 for the first card and -8 for the last.
            for (int i = 0; i < cardsInCanvas.Count; i++)
            {
                var sortOrder = i + 1;
                var sideMultiplier = (i < middleCard) ? -1 : 1;

                float cardsFromMiddle;
                float posX;

                var extraOffsetX = 0f;

                if (isEven)
                {
                    cardsFromMiddle = (i < middleCard) ? middleCard - i : i - middleCard + 1;
                    posX = (i < middleCard) ? -cardsFromMiddle * spaceBetweenCards + isEvenAdditionalSpace : cardsFromMiddle * spaceBetweenCards - isEvenAdditionalSpace;
                }
                else
                {
                    cardsFromMiddle = (i < middleCard) ? middleCard - i : i - middleCard;
                    posX = (i < middleCard) ? -cardsFromMiddle * spaceBetweenCards : cardsFromMiddle * spaceBetweenCards;
                }

                // Cards left of the hovered one move 150 to the left and cards right of it move
                // 150 to the right. The hovered card keeps its slot.
                if (cardBeingHovered != null)
                {
                    if (i < hoveredCardIndex)
                        extraOffsetX = -150;
                    else if (i > hoveredCardIndex)
                        extraOffsetX = 150;
                }

                // Tilt sign follows the side, so both halves lean outward from the middle.
                var posY = cardsFromMiddle * 25f;
                var rotation = cardsFromMiddle * -4f * sideMultiplier;

                cardsInCanvas[i].ApplyCardEffects(sortOrder, rotation, posX, extraOffsetX, posY);
            }
        }
    }
}
