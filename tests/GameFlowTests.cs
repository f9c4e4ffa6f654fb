/*
 * Drives the whole game through the host's text commands, from the startup server check up to
 * going one depth deeper. After each step the tests assert on visible texts, active objects and
 * the GameManager's state. Each test starts a fresh host and advances time with "wait" commands.
 * It moves the pawn with Walk, which forces the dice value, so landings are fixed rather than
 * rolled. Tests rely on the shared seed and on tile names to know where the pawn stands.
 */
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine;
using Xunit;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Logic;
using MideLix.VOTOV.Singletons;
using MideLix.VOTOV.UI;

namespace MideLix.Tests
{
    /// <summary>
    /// The game jobs, each started as the program starts it, from the "Preloader" scene.
    /// </summary>
    public class GameFlowTests : GameTest
    {
        [Fact]
        public void ReleaseBuildWithoutGameInfoGoesStraightToTheGame()
        {
            // The question file is served but no game-info file is, so the check gets no answer. A
            // release build still reaches the title screen within two seconds. The loading text is
            // up only before that wait.
            StartGame();
            Assert.Contains("Loading Text", Run("show"));
            Run("wait 2");
            Assert.Equal("Tap to Start!", Text("Click To Start Text"));
            Assert.False(IsActive("Loading Text"));
        }

        [Fact]
        public void PlaytestingBuildWithoutServerInfoOnlyOffersQuitting()
        {
            // With no game-info answer, a playtesting build stops at a header that offers only
            // Quit. Clicking it logs the quit and sets the host's Quitting flag.
            StartGame(playtesting: true);
            Run("wait 2");
            Assert.Equal("No Server Information?", Text("Header Text"));
            Assert.True(IsActive("Quit Button"));
            Assert.False(IsActive("Continue Button"));
            Assert.False(IsActive("Website Button"));
            Run("click Quit Button");
            Assert.Contains("application: quit", log);
            Assert.True(host.Quitting);
        }

        [Fact]
        public void AnOutdatedReleaseMayContinueToTheGame()
        {
            StartGame();
            // The game-info file is stored after the host is created but before any time passes.
            // Its latestVersion of 9.0.0 brings up the update header, and Continue still leads on
            // to the title.
            server.Files["/game-info.json"] = "{\"playtestingEnabled\":true,\"latestVersion\":\"9.0.0\",\"endorsedSites\":[]}";
            Run("wait 1");
            Assert.Equal("Update Available!", Text("Header Text"));
            Run("click Website Button", "click Continue Button", "wait 1");
            Assert.Contains("url: open https://studio.example/", log);
            Assert.Equal("Tap to Start!", Text("Click To Start Text"));
        }

        [Fact]
        public void StartRollWalkAndLand()
        {
            StartPlaying();
            Assert.False(IsActive("Title Panel"));
            Assert.Equal("Tap to Roll the Dice and Move!", Text("Roll The Dice Button Label"));
            Assert.Equal(GameState.RollDiceBoard, Game.GameState);

            // Clicking hides the roll button, and the state stays MovingOnTheBoard until the
            // four-second wait is over.
            Run("click Roll The Dice Button");
            Assert.False(IsActive("Roll The Dice Button"));
            Assert.Equal(GameState.MovingOnTheBoard, Game.GameState);
            Run("wait 4");
            Assert.InRange(Pawn.tilesTraveled, 1, 6);
            // The pawn starts on tile 00, so the tile it stands on carries the two-digit count of
            // tiles traveled; a roll of 3 leaves it on a tile named "Tile 03 ...".
            Assert.Equal($"Tile {Pawn.tilesTraveled:00}", Pawn.currentTile.name.Substring(0, 7));
            Assert.NotEqual(GameState.MovingOnTheBoard, Game.GameState);
        }

        [Fact]
        public void TriviaRoundPaysForACorrectAnswerInTime()
        {
            StartPlaying();
            // Two steps land on a trivia tile.
            Walk(2);
            Assert.Equal(GameState.Trivia, Game.GameState);
            Assert.Equal("Question 1", Text("Question Number"));
            // Answer buttons are not pressable at first and become pressable buttons by 4.5
            // seconds.
            Assert.Contains("button (not pressable)", Run("show Answer 1"));
            Run("wait 4.5");
            Assert.Contains("button \"", Run("show Answer 1"));

            Run($"click {AnswerButton(true)}", "wait 2.5");
            // At depth 1 with no combo, a correct answer in time pays 15 coins. The V-Coins label
            // shows the same amount once the display closes.
            Assert.Equal(15, Game.voidCoins);
            Assert.Equal(1, Game.triviaHandler.correctAnswers);
            Assert.Contains("sprite correctAnswerSprite", Run("show Trivia Display"));
            Run("wait 6");
            Assert.False(IsActive("Trivia Display"));
            Assert.Equal("15", Text("V-Coins"));
            Assert.Equal(GameState.RollDiceBoard, Game.GameState);
        }

        [Fact]
        public void WrongAnswerResetsTheComboAndShowsBoth()
        {
            StartPlaying();
            // The combo is raised to 2 before landing, so its reset to 0 after a wrong answer can
            // be seen.
            Game.triviaHandler.IncreaseCombo(2);
            Walk(2);
            Run("wait 4.5");
            string wrong = AnswerButton(false);
            Run($"click {wrong}", "wait 2.5");
            Assert.Equal(0, Game.triviaHandler.correctAnswerCombo);
            Assert.Equal(1, Game.triviaHandler.wrongAnswers);
            // Both the chosen wrong answer and the correct one are marked with their sprites.
            Assert.Contains("sprite wrongAnswerSprite", Run($"show {wrong}"));
            Assert.Contains("sprite correctAnswerSprite", Run($"show {AnswerButton(true)}"));
        }
    
        [Fact]
        public void FreeCoinsAndComboUpPayTheirOwnRoll()
        {
            StartPlaying();
            // Tile 03 offers a roll worth ten coins per pip: forcing a 4 gives 4 × 10 = 40 coins,
            // starting from zero. The label returns to the board roll about a second later.
            Walk(3);
            Assert.Equal("Tap to Roll the Dice for times 10 V-Coins!", Text("Roll The Dice Button Label"));
            Assert.Equal(GameState.RollDiceTile, Game.GameState);
            Game.boardMaster.ForceDiceValue(4);
            Assert.Equal(40, Game.voidCoins);
            Run("wait 1.1");
            Assert.Equal("Tap to Roll the Dice and Move!", Text("Roll The Dice Button Label"));

            // Three more steps land on a tile with its own roll, after which the combo lies
            // between 1 and 6.
            Walk(3);
            Run("click Roll The Dice Button");
            Assert.InRange(Game.triviaHandler.correctAnswerCombo, 1, 6);
        }

        [Fact]
        public void ComboResetFreeItemAndPlainTilesHandBackToTheBoard()
        {
            StartPlaying();
            Game.triviaHandler.IncreaseCombo(3);
            // MoveToTile places the pawn on tile 08 without a walk. One step then lands on a tile
            // that adds exactly one card and hands back to the board roll, with the combo of 3
            // still shown.
            Pawn.MoveToTile(Tile(8));
            Walk(1);
            Assert.Single(Find<CardContainer>("Card Container").GetComponentsInChildrenOf<CanvasCard>());
            Assert.Equal(GameState.RollDiceBoard, Game.GameState);
            Assert.Equal("x3 Combo!", Text("Combo"));
            // Three more steps land on a tile that resets the combo and empties its label. Three
            // after that reach the plain tile 15.
            Walk(3);
            Assert.Equal(0, Game.triviaHandler.correctAnswerCombo);
            Assert.Equal(string.Empty, Text("Combo"));
            Walk(3);
            Assert.Equal("Tile 15 Empty", Pawn.currentTile.name);
            Assert.Equal(GameState.RollDiceBoard, Game.GameState);
        }

        [Fact]
        public void TeleportersMoveThePawnWithoutLanding()
        {
            StartPlaying();
            // Five steps from the start end on one of the two teleporter tiles, with the
            // teleporter particles still active.
            Walk(5);
            Assert.Contains(Pawn.currentTile.name, new[] { "Tile 11 Teleporter", "Tile 14 Fixed Teleporter" });
            Assert.True(IsActive("Teleporter Particles"));
            Pawn.MoveToTile(Tile(13));
            // One step from tile 13 lands on the fixed teleporter, which carries the pawn to tile
            // 02 without starting that tile's trivia, so the state stays RollDiceBoard.
            Walk(1);
            Assert.Equal("Tile 02 Random Trivia", Pawn.currentTile.name);
            Assert.Equal(GameState.RollDiceBoard, Game.GameState);
        }

        [Fact]
        public void PassingOrLandingOnStartGoesDeeper()
        {
            StartPlaying();
            Pawn.MoveToTile(Tile(15));
            // Three steps from tile 15 leave the pawn on tile 00 rather than beyond it. The depth
            // rises to 2 and the depth panel opens with its ordinal text.
            Walk(3);
            Assert.Equal(2, Game.depth);
            Assert.Equal("Tile 00 Start", Pawn.currentTile.name);
            Assert.True(IsActive("Depth Panel"));
            Assert.Equal("2", Text("Depth Value"));
            Assert.Equal("You've reach the 2nd Depths of the Void!", Text("Current Depth Text"));
        }
    }
}
