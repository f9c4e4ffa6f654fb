/*
 * Runs one shop slot that offers either a card or a pawn, with a preview, a price label, a tooltip
 * and a purchase button. ItemShopPanel initializes each slot, assigns a card or pawn to it when
 * the shop opens, and asks every slot to recheck after any purchase. CheckIfCanBuy and
 * ButtonPurchase apply the same test: coins through CanPlayerPurchase, plus CanDrawCards when the
 * item is a card. When that test fails, or the item is bought, the slot is disabled and its images
 * switch to the grayscale material.
 */
using System;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Logic;
using MideLix.VOTOV.Singletons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MideLix.VOTOV.UI
{
    [RequireComponent(typeof(Button))]
    public class ItemShopButton : MonoBehaviour
    {
        private static readonly int offsetAnimatorParam = Animator.StringToHash("Offset");

        private Animator animator;
        private Button button;
        private Image image;
        private TooltipBehaviour tooltipBehaviour;

        [Header("Card Preview")]
        [SerializeField] private GameObject cardPreview;
        [SerializeField] private Image cardFrameImage;
        [SerializeField] private Image cardIconImage;
        [SerializeField] private TextMeshProUGUI cardDescriptionText;

        [Header("Pawn Preview")]
        [SerializeField] private GameObject pawnPreview;
        [SerializeField] private Image tileImage;
        [SerializeField] private Image pawnShadow;
        [SerializeField] private Image pawnImage;

        [Header("Purchase Button")]
        [SerializeField] private Button purchaseButton;
        private Image purchaseButtonImage;
        [SerializeField] private TextMeshProUGUI priceText;
        /// <summary>
        /// After AssignCard or AssignPawn only one of these two is set. The cost lookups test the
        /// card first and fall back to the pawn.
        /// </summary>
        private Card purchasableCard;
        private Pawn purchasablePawn;

        [Header("Audio")]
        [SerializeField] private AudioClip insufficientClip;
        [SerializeField] private AudioClip buyClip;

        [Header("Grayscale")]
        [SerializeField] private Material grayScale;

        private GameManager gameManager;
        private ItemShopPanel itemShopPanel;

        public void Initialize(GameManager gM, ItemShopPanel iSp)
        {
            gameManager = gM;

            image = GetComponent<Image>();
            button = GetComponent<Button>();
            animator = GetComponent<Animator>();

            itemShopPanel = iSp;

            tooltipBehaviour = GetComponent<TooltipBehaviour>();

            purchaseButtonImage = purchaseButton.GetComponent<Image>();

            // Each slot gets its own random Offset in [0, 1] on its animator, so slots need not
            // animate in step.
            animator.SetFloat(offsetAnimatorParam, UnityEngine.Random.Range(0f, 1f));
        }

        public void AssignCard(Card card)
        {
            // Re-enabled first because CheckIfCanBuy returns early on a non-interactable button.
            // Without this, a slot that was bought or grayed on an earlier visit would stay
            // disabled with its new item.
            button.interactable = true;
            purchaseButton.interactable = true;

            // Clearing the pawn makes the cost checks read this card.
            purchasablePawn = null;
            purchasableCard = card;

            cardPreview.SetActive(true);
            pawnPreview.SetActive(false);

            cardFrameImage.sprite = card.frame;
            cardIconImage.sprite = card.icon;

            cardDescriptionText.text = card.description;
            // A cost of 0 shows "Free!". Other costs use N0 formatting, so 1500 shows as "1,500"
            // under an English culture.
            priceText.text = card.cost == 0 ? "Free!" : $"{card.cost:N0}";

            // Stays empty for any scope other than the three listed, which leaves the tooltip body
            // empty.
            string cardScopeString = string.Empty;

            switch (card.cardScope)
            {
                case CardScope.DiceRoll:
                    cardScopeString = "<b>Dice Roll Card</b>\nUse this card during dice-rolls\nto guarantee a specific-roll!";
                    break;
                case CardScope.Board:
                    cardScopeString = "<b>Board Card</b>\nUse this card while on the board!";
                    break;
                case CardScope.Trivia:
                    cardScopeString = "<b>Trivia Card</b>\nUse this card while on the trivia!";
                    break;
            }

            tooltipBehaviour.ChangeTooltipContents(null, cardScopeString);
            CheckIfCanBuy();
        }

        public void AssignPawn(Pawn pawn)
        {
            button.interactable = true;
            purchaseButton.interactable = true;

            purchasableCard = null;
            purchasablePawn = pawn;

            cardPreview.SetActive(false);
            pawnPreview.SetActive(true);

            pawnShadow.sprite = pawn.pawnShadow;
            pawnImage.sprite = pawn.pawnSprite;

            priceText.text = pawn.cost == 0 ? "Free!" : $"{pawn.cost:N0}";

            string tooltipText = $"<b>{pawn.displayName} Pawn</b>\nUse this character as your pawn in the board\nby switching in the up-right corner!";

            tooltipBehaviour.ChangeTooltipContents(null, tooltipText);
            CheckIfCanBuy();
        }

        /// <summary>
        /// Recomputes whether the assigned item can be bought and sets interactivity and materials
        /// to match. It is called after each Assign and, through ItemShopPanel.CheckAllButtons,
        /// after every purchase.
        /// </summary>
        public void CheckIfCanBuy()
        {
            // A disabled slot is left as it is. Once an item is bought or found unaffordable it
            // stays grayed until the next Assign call re-enables it.
            if (!button.interactable)
            {
                return;
            }
            
            // Requires an Assign call first. With no card assigned, the pawn's cost is read.
            int cost = purchasableCard
                ? purchasableCard.cost
                : purchasablePawn.cost;

            bool canPurchase = gameManager.CanPlayerPurchase(cost);

            // A card also needs GameManager.CanDrawCards to allow it, whatever its price.
            if (purchasableCard && !gameManager.CanDrawCards())
            {
                canPurchase = false;
            }

            if (!canPurchase)
            {
                button.interactable = false;
                purchaseButton.interactable = false;

                // Every image is grayed, including both the card and the pawn preview, whichever
                // of them is hidden.
                image.material = grayScale;
                cardFrameImage.material = grayScale;
                cardIconImage.material = grayScale;

                tileImage.material = grayScale;
                pawnImage.material = grayScale;

                purchaseButtonImage.material = grayScale;

                return;
            }

            // Setting null restores each image to the default UI material.
            image.material = null;
            cardFrameImage.material = null;
            cardIconImage.material = null;

            tileImage.material = null;
            pawnImage.material = null;

            purchaseButtonImage.material = null;
        }

        /// <summary>
        /// Repeats the affordability test at click time rather than relying on the button state,
        /// and plays insufficientClip when the test fails.
        /// </summary>
        public void ButtonPurchase()
        {
            int cost = purchasableCard
                ? purchasableCard.cost
                : purchasablePawn.cost;

            bool canPurchase = gameManager.CanPlayerPurchase(cost);

            if (purchasableCard && !gameManager.CanDrawCards())
            {
                canPurchase = false;
            }

            if (!canPurchase)
            {
                gameManager.PlayAudioClip(insufficientClip);
                return;
            }

            // Coins are taken before CheckAllButtons, so every slot, this one included, is
            // rechecked against the new balance. This slot is then disabled and grayed whatever
            // that recheck found.
            gameManager.ChangeVoidCoins(-cost);
            itemShopPanel.CheckAllButtons();

            button.interactable = false;
            purchaseButton.interactable = false;

            gameManager.PlayAudioClip(buyClip);

            image.material = grayScale;
            cardFrameImage.material = grayScale;
            cardIconImage.material = grayScale;

            tileImage.material = grayScale;
            pawnImage.material = grayScale;

            purchaseButtonImage.material = grayScale;

            // A card goes to DrawSpecificCard; otherwise the pawn goes to AddPawn.
            if (purchasableCard)
            {
                gameManager.DrawSpecificCard(purchasableCard);
                return;
            }

            gameManager.AddPawn(purchasablePawn);
        }
    }
}
