/*
 * xUnit tests of the card hand, the effects of board and trivia cards, and the item shop. Each
 * test starts a game with StartPlaying, either directly or through OpenShop, and then drives it
 * with the GameTest helpers. Run takes script commands such as wait, click and show, and returns
 * output that some tests search. The assertions check game state, tile and object names, texts and
 * which objects are active. Hand reads the CanvasCard components under the object named Card
 * Container, so its length is the number of cards currently held.
 */
using System.Collections;
using System.Linq;
using Xunit;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Singletons;
using MideLix.VOTOV.UI;

namespace MideLix.Tests
{
    public class CardShopTests : GameTest
    {
        private CanvasCard[] Hand => Find<CardContainer>("Card Container").GetComponentsInChildrenOf<CanvasCard>();

        [Fact]
        public void HandShowsCardsPlayableOnlyInTheirScope()
        {
            StartPlaying();
            CanvasCard trivia = Draw("skip-question");
            CanvasCard dice = Draw("dice-six");
            // Outside trivia the skip-question card can't be played, so the output of show is
            // expected to include the locked frame sprite.
            Assert.Contains("sprite lockedFrame", Run("show Card(Clone)"));
            Assert.Equal(2, Hand.Length);

            // Played out of its scope, the trivia card stays in the hand, so the count is still 2;
            // the dice card is used up.
            Play(trivia);
            Assert.Equal(2, Hand.Length);
            Play(dice);
            Assert.Single(Hand);
            // After the dice-six card, four seconds of game time let the pawn walk six tiles from
            // the start.
            Run("wait 4");
            Assert.Equal("Tile 06 Combo Up", Pawn.currentTile.name);
        }

        [Fact]
        public void AnOddHandFansAroundItsUprightMiddleCardAndEveryCardSettles()
        {
            StartPlaying();
            for (int i = 0; i < 3; i++) Draw("dice-six");
            bool settled = false;
            // The local coroutine sets settled only once UpdateCardMovement has finished; it is
            // started on a card because StartCoroutine needs a MonoBehaviour.
            IEnumerator Settle() { yield return Hand[0].UpdateCardMovement(); settled = true; }
            Hand[0].StartCoroutine(Settle());
            Run("wait 0.5");
            Assert.True(settled);
            // Three cards are spaced 100 apart around the middle card at 0.
            Assert.Equal(new[] { -100f, 0f, 100f }, Hand.Select(card => card.transform.localPosition.x));
            // The middle card's first child sits 30 lower and keeps no tilt.
            Assert.Equal(-30f, Hand[1].transform.GetChild(0).localPosition.y);
            Assert.Equal(0f, Hand[1].transform.GetChild(0).rotation.eulerAngles.z);
        }

        [Fact]
        public void BoardCardsMoveThePawnAndRaiseTheCombo()
        {
            StartPlaying();
            Play(Draw("combo-increase"));
            Assert.Equal(2, Game.triviaHandler.correctAnswerCombo);
            Play(Draw("random-teleport"));
            Assert.NotEqual("Tile 00 Start", Pawn.currentTile.name);
            Play(Draw("move-to-start"));
            Assert.Equal("Tile 00 Start", Pawn.currentTile.name);
            Assert.Equal(2, Game.depth);
            Assert.True(IsActive("Depth Panel"));
        }

        [Fact]
        public void TriviaCardsFreezeSkipAndChangeTheQuestion()
        {
            StartPlaying();
            Walk(2);
            Run("wait 4.5");
            Play(Draw("freeze-bonus"));
            // With the freeze on, a correct answer clicked after 12 seconds still counts, and the
            // coin total reaches 15.
            Run("wait 12", $"click {AnswerButton(true)}", "wait 2.5");
            Assert.Equal(15, Game.voidCoins);

            Run("wait 4");
            Pawn.MoveToTile(Tile(0));
            Walk(1);
            string category = Text("Category Name");
            string before = Text("Question Text");
            Play(Draw("change-question"));
            Assert.Equal(GameState.Trivia, Game.GameState);
            Assert.Equal(category, Text("Category Name"));
            Run("wait 3");
            Assert.NotEqual(before, Text("Question Text"));

            // Skipping marks the question as answered and shows the correct answer, but the later
            // check shows the coin total stays at 15.
            Play(Draw("skip-question"));
            Assert.Equal(GameState.TriviaAnswered, Game.GameState);
            Assert.Contains("sprite correctAnswerSprite", Run($"show {AnswerButton(true)}"));
            Run("wait 4.5");
            Assert.Equal(15, Game.voidCoins);
            Assert.Equal(GameState.RollDiceBoard, Game.GameState);
        }

        [Fact]
        public void ChangeQuestionShowsAnotherQuestionWhenItsCategoryHasNoOther()
        {
            StartPlaying();
            Walk(1);
            string before = Text("Question Text");
            TriviaHandler trivia = Game.triviaHandler;
            // Removing every question in the asked question's category leaves change-question no
            // other question from that category, so it must take one from another category.
            trivia.questionPool.RemoveAll(q => q.category == trivia.askedQuestions.Single().category);
            Play(Draw("change-question"));
            Assert.Equal(GameState.Trivia, Game.GameState);
            Run("wait 3");
            Assert.NotEqual(before, Text("Question Text"));
        }

        /// <summary>
        /// A label reading Free! counts as 0; otherwise the commas are removed before parsing, so
        /// 1,200 gives 1200.
        /// </summary>
        private static int Price(int slot) => Text($"Buy Slot {slot} Label") is var price && price == "Free!" ? 0 : int.Parse(price.Replace(",", ""));

        private static bool Pressable(int slot) => Find<UnityEngine.UI.Button>($"Buy Slot {slot}").interactable;

        /// <summary>
        /// Puts the pawn on tile 7 with the given coins and walks one step, which brings up the
        /// item shop.
        /// </summary>
        private void OpenShop(int coins)
        {
            StartPlaying();
            Game.ChangeVoidCoins(coins);
            Pawn.MoveToTile(Tile(7));
            Walk(1);
        }

        [Fact]
        public void ShopSellsWhatIsAffordableAndHandsBackOnClose()
        {
            OpenShop(60);
            Assert.Equal(GameState.ItemShop, Game.GameState);
            foreach (int slot in new[] { 1, 2, 3 })
                Assert.Equal(Price(slot) <= 60, Pressable(slot));

            // Picks the first slot that shows a card and can be bought.
            int cardSlot = new[] { 1, 2, 3 }.First(slot => IsActive($"Slot {slot} Card") && Pressable(slot));
            int price = Price(cardSlot);
            Run($"click Buy Slot {cardSlot}");
            Assert.Equal(60 - price, Game.voidCoins);
            Assert.Single(Hand);
            Assert.False(Pressable(cardSlot));

            Run("click Close Shop Button", "wait 1");
            Assert.False(IsActive("Item Shop Panel"));
            Assert.Equal(GameState.RollDiceBoard, Game.GameState);
        }

        [Fact]
        public void AFullHandOrAnEmptyPurseBuysNothing()
        {
            OpenShop(0);
            // With no coins, only the free slots can be pressed.
            Assert.All(new[] { 1, 2, 3 }, slot => Assert.Equal(Price(slot) == 0, Pressable(slot)));
            Run("click Close Shop Button", "wait 1");

            // Five cards fill the hand, so drawing is refused.
            for (int i = 0; i < 5; i++) Draw("dice-six");
            Assert.False(Game.CanDrawCards());
            Game.ChangeVoidCoins(500);
            Pawn.MoveToTile(Tile(7));
            Walk(1);
            // Even with 500 coins, a full hand leaves only the slots showing a pawn pressable.
            foreach (int slot in new[] { 1, 2, 3 })
                Assert.Equal(IsActive($"Slot {slot} Pawn"), Pressable(slot));
        }
    }
}
