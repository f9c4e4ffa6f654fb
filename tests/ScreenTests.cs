/*
 * Exercises the title and end screens against save files written straight into the data directory.
 * This covers question counts and credits, the highscore and its clearing, and broken saves. It
 * also covers the pawn browser, stopping or continuing at a new depth, and the WebGL build without
 * a quit button. Save writes through SaveDataManager under the same file name SavePath points to,
 * so the game finds that file at its next start. Most tests start at the title or the first roll
 * and step time forward with waits.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using MideLix.VOTOV.Singletons;
using MideLix.VOTOV.Singletons.Saving;

namespace MideLix.Tests
{
    public class ScreenTests : GameTest
    {
        /// <summary>
        /// This is the save file the game reads at startup and deletes when the save is cleared.
        /// </summary>
        private string SavePath => Path.Combine(dataDirectory, "ThothevBlackhole.dat");

        private static string Tooltip() => Text("Tooltip Text");

        private void Save(int highscore, params string[] pawns)
        {
            var data = new SavedGameData();
            data.SetValue("Highscore", highscore);
            // Pawns go in as a List<string>, the same type the round-trip test reads back with
            // GetValue.
            data.SetValue("Pawns", pawns.ToList());
            SaveDataManager.SaveData(data, "ThothevBlackhole.dat");
        }

        [Fact]
        public void TitleScreenShowsCountsCreditsAndLinks()
        {
            StartToTitle();
            // With no save file, both the clear button and the highscore plaque stay hidden.
            Assert.False(IsActive("Clear Save Button"));
            Assert.False(IsActive("Highscore Plaque"));
            // Twelve questions load: the nine built-in ones plus the three in the served question
            // file.
            Assert.Equal("12 Questions Loaded\n<size=52>(9 Built-In and 3 from Trivia Server)</size>", Text("Question Count"));
            Run("enter Question Count");
            Assert.Equal("<b>Server Questions by:</b>\nTrivia Server Stand-In (https://trivia.example/)\n", Tooltip());

            // Hovering one team leaves its image white and dims the other team's image to a red
            // channel of 0.5. Leaving restores white.
            Run("click Credits Button", "enter Comet Team");
            Assert.Equal(Color.white, Find<Image>("Comet Developer").color);
            Assert.Equal(0.5f, Find<Image>("Moon Developer").color.r);
            Run("exit Comet Team");
            Assert.Equal(Color.white, Find<Image>("Moon Developer").color);
            Run("click Close Credits Button", "wait 1");
            Assert.False(IsActive("Credits Panel"));

            // The social link shows up as a url line in the log, and closing hides the panel
            // within a second.
            Run("click Follow Us Button", "click Social Button", "click Close Follow Us Button", "wait 1");
            Assert.Contains("url: open https://social.example/studio", log);
            Assert.False(IsActive("Follow Us Panel"));
        }

        [Fact]
        public void SavedHighscoreShowsAndClearingItStartsAfresh()
        {
            // The save holds a highscore of 120 and one extra pawn, which lifts the unlocked count
            // from the default 2/4 to 3/4.
            Save(120, "nebula");
            StartToTitle();
            Assert.Equal("Highscore: 120", Text("Highscore Text"));
            Run("click Pawn Button");
            Assert.Equal("Unlocked: 3/4", Text("Pawns Unlocked"));
            // Clearing deletes the file and returns to the defaults: a highscore of 0 and two
            // pawns.
            Run("click Clear Save Button", "wait 1");
            Assert.False(File.Exists(SavePath));
            Assert.False(IsActive("Clear Save Button"));
            Assert.Equal(0, Game.highscore);
            Assert.Equal(2, Game.pawns.Count);
        }

        [Fact]
        public void ABrokenOrForeignSaveStartsFromTheDefaults()
        {
            // A file that is not JSON leaves the game at its defaults, with no clear button.
            File.WriteAllText(SavePath, "{ not json");
            StartToTitle();
            Assert.False(IsActive("Clear Save Button"));

            // The Highscore value carries a $type naming a file-info type. The game logs the
            // refusal and starts with a highscore of 0.
            File.WriteAllText(SavePath, "{\"SavedData\":{\"Highscore\":\"{\\\"$type\\\":\\\"System.IO.FileInfo, System.IO.FileSystem\\\"}\"}}");
            StartToTitle();
            Assert.Equal(0, Game.highscore);
            Assert.Contains("debug: The saved data was refused, starting from the defaults.", log);
        }

        [Fact]
        public void PawnPanelWrapsAroundAndEquipsOnlyUnlockedPawns()
        {
            StartToTitle();
            Run("click Pawn Button");
            Assert.Equal("Unlocked: 2/4", Text("Pawns Unlocked"));
            Assert.Equal("Comet", Text("Pawn Name"));
            // Browsing to an unlocked pawn equips it at once, so the pawn's sprite changes to the
            // Moon sprite.
            Run("click Next Pawn Button");
            Assert.Equal("moon.pawnSprite", Pawn.GetComponentInChildren<SpriteRenderer>().sprite.name);
            // Browsing onto a locked pawn shows "???" on a black image and keeps Moon equipped.
            Run("click Next Pawn Button");
            Assert.Equal("???", Text("Pawn Name"));
            Assert.Equal(Color.black, Find<Image>("Pawn Panel Image").color);
            Assert.Equal("Moon", Pawn.equippedPawn.displayName);
            // The four entries wrap around: two more Next clicks from the third entry return to
            // Comet, and Previous from Comet goes to the last entry, which is locked.
            Run("click Next Pawn Button", "click Next Pawn Button");
            Assert.Equal("Comet", Text("Pawn Name"));
            Run("click Previous Pawn Button");
            Assert.Equal("???", Text("Pawn Name"));
            Run("click Pawn Button");
            Assert.False(IsActive("Pawn Panel"));
        }

        [Fact]
        public void StoppingAtDepthEndsTheGameWithAHighscoreAndRestartStartsAgain()
        {
            StartPlaying();
            Assert.True(IsActive("Quit Game Button"));
            // Forty coins are added before stepping from tile 15 onto Start. This opens the depth
            // panel at depth 2 with its highscore and payout texts.
            Game.ChangeVoidCoins(40);
            Pawn.MoveToTile(Tile(15));
            Walk(1);
            Assert.Equal("If you stop the game now, your current V-Coins will be stored as a highscore over your previous of 0. If you continue, but lose all your coins, you will lose the game!", Text("Highscore Explanation Text"));
            Assert.Equal("You will gain 15 V-Coins for each correct answer!", Text("Gained Coins Text"));
            // Stopping ends the game. Since 40 beats the previous 0, the new-highscore plaque
            // shows, and the stats count one tile traveled.
            Run("click Stop Button", "wait 3.5");
            Assert.False(IsActive("Depth Panel"));
            Assert.Equal(GameState.GameOver, Game.GameState);
            Assert.Equal("<b>2nd Depth", Text("Final Depth Text"));
            Assert.Equal("<b>Final V-Coins:</b> 40", Text("Final Coins Text"));
            Assert.True(IsActive("New Highscore Plaque"));
            Assert.Contains("<b>Tiles Traveled:</b> 1", Text("Game Stats Text"));

            // Restart resets depth and coins but keeps the new highscore of 40 on the title
            // screen.
            Run("click Restart Button", "wait 1");
            Assert.Equal(1, Game.depth);
            Assert.Equal(0, Game.voidCoins);
            Assert.Equal(40, Game.highscore);
            Assert.Equal("Highscore: 40", Text("Highscore Text"));
            Run("click Quit Game Button");
            Assert.True(host.Quitting);
        }

        [Fact]
        public void AWebGLBuildHasNoQuitButton()
        {
            // Giving a WebGL page starts the game as a WebGL build. It still reaches the title on
            // that page, but shows no quit button.
            StartGame(webGLPage: "https://studio.example/");
            Run("wait 2");
            Assert.Equal("Tap to Start!", Text("Click To Start Text"));
            Assert.False(IsActive("Quit Game Button"));
        }

        [Fact]
        public void ContinuingGoesOnAndLosingAllCoinsLoses()
        {
            StartPlaying();
            Pawn.MoveToTile(Tile(15));
            Walk(1);
            // Continue closes the depth panel and hands back to the board roll.
            Run("click Continue Button", "wait 3.5");
            Assert.False(IsActive("Depth Panel"));
            Assert.Equal(GameState.RollDiceBoard, Game.GameState);

            Game.depth = 3;
            // At depth 3 with 5 coins, a wrong answer drops the balance to exactly 0. That ends
            // the game without a new highscore, and five seconds later the roll button is still
            // hidden.
            Game.ChangeVoidCoins(5);
            Walk(2);
            Run("wait 4.5", $"click {AnswerButton(false)}", "wait 2.5");
            Assert.Equal(0, Game.voidCoins);
            Assert.Equal(GameState.GameOver, Game.GameState);
            Assert.False(IsActive("New Highscore Plaque"));
            Assert.Contains("<b>Wrong Answers:</b> 1", Text("Game Stats Text"));
            Run("wait 5");
            Assert.False(IsActive("Roll The Dice Button"));
        }
    }
}
