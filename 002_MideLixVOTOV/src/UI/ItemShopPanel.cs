/*
 * Runs the shop screen. Initialize sets up every listed slot and subscribes OpenStore to the game
 * manager's shop event, and OpenStore fills the slots from the candidate lists. Closing tells the
 * calling tile it has finished before the Hide animation runs, and HideShop does the actual
 * deactivation.
 */
using MideLix.Shipyard.Utilities.Extensions;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Logic;
using MideLix.VOTOV.Logic.Tiles;
using MideLix.VOTOV.Singletons;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MideLix.VOTOV.UI
{
    public class ItemShopPanel : MonoBehaviour
    {
        private static readonly int hideAnimatorParam = Animator.StringToHash("Hide");

        [Header("Item Shop Buttons")]
        [SerializeField] private List<ItemShopButton> itemShopButtons = new List<ItemShopButton>();

        [Header("Player Pawn")]
        [SerializeField] private Image playerPawnShadowImage;
        [SerializeField] private Image playerPawnImage;

        /// <summary>
        /// Kept from OpenStore so that ButtonCloseShop can tell that tile it is done.
        /// </summary>
        private ITileBehaviour callerTileBehaviour;
        private Animator animator;

        private GameManager gameManager;
        private PlayerPawn playerPawn;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            playerPawn = gM.boardMaster.playerPawn;

            foreach (ItemShopButton button in itemShopButtons)
            {
                button.Initialize(gameManager, this);
            }

            gameManager.OpenShopEvent += OpenStore;

            animator = GetComponent<Animator>();
        }

        public void OpenStore(ITileBehaviour caller, List<Card> cardCandidates, List<Pawn> pawnCandidates)
        {
            callerTileBehaviour = caller;

            playerPawnShadowImage.sprite = playerPawn.equippedPawn.pawnShadow;
            playerPawnImage.sprite = playerPawn.equippedPawn.pawnSprite;

            // Works on a copy, so taking the pawn slot out does not shrink the serialized list
            // that Initialize and CheckAllButtons use.
            List<ItemShopButton> buttonsCopy = new List<ItemShopButton>(itemShopButtons);

            // With any pawn candidates, exactly one randomly chosen slot sells a random pawn and
            // every remaining slot sells a random card. With none, all slots sell cards. For
            // example, four slots and two pawn candidates give one pawn slot and three card slots.
            if (pawnCandidates.Count > 0)
            {
                ItemShopButton pawnButton = buttonsCopy.RandomFromList();
                buttonsCopy.Remove(pawnButton);

                pawnButton.AssignPawn(pawnCandidates.RandomFromList());
            }

            foreach (ItemShopButton button in buttonsCopy)
            {
                button.AssignCard(cardCandidates.RandomFromList());
            }

            gameObject.SetActive(true);
        }

        public void CheckAllButtons()
        {
            foreach(ItemShopButton button in itemShopButtons)
            {
                button.CheckIfCanBuy();
            }
        }

        public void ButtonCloseShop()
        {
            // The tile is notified before the Hide trigger fires.
            callerTileBehaviour.OnTileFinished();
            animator.SetTrigger(hideAnimatorParam);
        }

        public void HideShop()
        {
            gameObject.SetActive(false);
        }
    }
}
