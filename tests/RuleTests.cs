/*
 * Covers the game's rules, outside the full game flow where possible. This includes saved data
 * round trips and refusals, and the startup check's outcome for each mix of build kind, platform,
 * page and server answer. It also covers coin payouts, category fallback, card scopes, depth
 * ordinals and question validation. The Check helper builds a SecurityChecker by hand against the
 * test server, runs a single 0.1-second frame and returns the outcome its callback reported. The
 * other tests either start and drive the game, or put one component on a bare GameObject and call
 * it directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using MideLix.Shipyard.Security;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Singletons;
using MideLix.VOTOV.Singletons.Saving;
using MideLix.VOTOV.UI;

namespace MideLix.Tests
{
    public class SaveAndCheckTests : GameTest
    {
        [Fact]
        public void SavedDataRoundTripsThroughItsFile()
        {
            var data = new SavedGameData();
            // Values of different types share one saved-data object under string keys and come
            // back typed through GetValue.
            data.SetValue("Highscore", 250);
            data.SetValue("Pawns", new List<string> { "comet", "nebula" });
            SaveDataManager.SaveData(data, "save.dat");
            SavedGameData loaded = SaveDataManager.LoadData("save.dat");
            Assert.Equal(250, loaded.GetValue<int>("Highscore"));
            Assert.Equal(new List<string> { "comet", "nebula" }, loaded.GetValue<List<string>>("Pawns"));
            Assert.False(loaded.Contains("Missing"));

            // After the file is deleted, LoadData gives null rather than throwing.
            SaveDataManager.DeleteFile("save.dat");
            Assert.Null(SaveDataManager.LoadData("save.dat"));
        }

        [Fact]
        public void SavedDataRefusesUnknownTypesAndBrokenFiles()
        {
            var data = new SavedGameData();
            // SavedData holds each value as JSON text carrying a $type. A process type is refused
            // with a JsonSerializationException, while the game's own Question type is read back.
            data.SavedData["Value"] = "{\"$type\":\"System.Diagnostics.Process, System.Diagnostics.Process\"}";
            Assert.ThrowsAny<JsonSerializationException>(() => data.GetValue<object>("Value"));
            data.SavedData["Value"] = "{\"$type\":\"MideLix.VOTOV.Data.Question, MideLix.VOTOV\",\"question\":\"Q\"}";
            Assert.Equal("Q", data.GetValue<Question>("Value").question);

            // A file cut off in the middle of an array also loads as null.
            File.WriteAllText(Path.Combine(dataDirectory, "broken.dat"), "{\"SavedData\": [");
            Assert.Null(SaveDataManager.LoadData("broken.dat"));
        }

        private CheckResult Check(bool playtesting, string gameInfo, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string page = "")
        {
            // The server is made once per test and kept. A null gameInfo therefore leaves whatever
            // an earlier call in the same test stored. In CheckWithoutAnAnswer nothing is ever
            // stored, so each request gets a 404.
            server ??= new TestServer();
            if (gameInfo != null) server.Files["/game-info.json"] = gameInfo;
            Application.platform = platform;
            Application.absoluteURL = page;
            // Each call creates a new checker with one locally endorsed site. More sites can come
            // from the endorsedSites list in the server's answer.
            var checker = new GameObject("Checker").AddComponent<SecurityChecker>();
            checker.isPlaytestingBuild = playtesting;
            checker.serverInfoURL = server.Url + "game-info.json";
            checker.endorsedSites.Add("studio.example");
            CheckResult? result = null;
            // The callback must report the same playtesting flag that was set, and it must run
            // within the single frame. Otherwise result.Value throws InvalidOperationException.
            checker.PerformGameCheck((r, isPlaytesting) =>
            {
                Assert.Equal(playtesting, isPlaytesting);
                result = r;
            });
            Engine.Frame(0.1f);
            return result.Value;
        }

        private const string Enabled = "{\"playtestingEnabled\":true,\"latestVersion\":\"1.0.0\",\"endorsedSites\":[\"partner.example\"]}";

        [Fact]
        public void CheckWithoutAnAnswer()
        {
            // With no answer, a playtesting build asks for server info and a release build only
            // warns. On WebGL the page's host decides: an unknown host gets the wrong-site
            // warning, while a host under the endorsed domain gets the plain warning.
            Assert.Equal(CheckResult.ServerInfo, Check(true, null));
            Assert.Equal(CheckResult.WIPWarning, Check(false, null));
            Assert.Equal(CheckResult.WrongSiteWarning, Check(false, null, RuntimePlatform.WebGLPlayer, "https://copies.example/game"));
            Assert.Equal(CheckResult.WIPWarning, Check(false, null, RuntimePlatform.WebGLPlayer, "https://play.studio.example/game"));
        }

        [Fact]
        public void CheckWithAnAnswer()
        {
            // An answer with playtesting disabled stops a playtesting build. With an answer, an
            // unknown WebGL host is refused outright, while a site endorsed only in the server's
            // list passes. A latestVersion of 1.2.0 marks the build outdated but 1.0.0 does not.
            // An unreadable answer falls back to the plain warning.
            Assert.Equal(CheckResult.PlaytestingDisabled, Check(true, "{\"playtestingEnabled\":false,\"latestVersion\":\"1.0.0\"}"));
            Assert.Equal(CheckResult.WrongSite, Check(false, Enabled, RuntimePlatform.WebGLPlayer, "https://copies.example/"));
            Assert.Equal(CheckResult.WIPWarning, Check(false, Enabled, RuntimePlatform.WebGLPlayer, "https://partner.example/"));
            Assert.Equal(CheckResult.OutdatedVersion, Check(true, "{\"playtestingEnabled\":true,\"latestVersion\":\"1.2.0\"}"));
            Assert.Equal(CheckResult.WIPWarning, Check(true, Enabled));
            Assert.Equal(CheckResult.WIPWarning, Check(false, "not json"));
        }
    }

    public class RuleTests : GameTest
    {
        [Fact]
        public void CoinsPerAnswerGrowWithDepthComboAndTheTimeBonus()
        {
            StartPlaying();
            Game.depth = 4;
            Game.triviaHandler.IncreaseCombo(4);
            Walk(2);
            Run("wait 16", $"click {AnswerButton(true)}", "wait 2.5");
            // The expected total works out to 10 + 15 + 3 + 4 = 32 coins from a start of zero. The
            // correct answer also raises the combo from 4 to 5.
            Assert.Equal(10 + 3 * 5 + 3 + 2 * (5 - 3), Game.voidCoins);
            Assert.Equal("x5 Combo!", Text("Combo"));

            Run("wait 4");
            Game.depth = 5;
            // ChangeVoidCoins takes a change, so passing 100 minus the balance sets the balance to
            // exactly 100. At depth 5, a wrong answer then leaves 70, a loss of 30.
            Game.ChangeVoidCoins(100 - Game.voidCoins);
            Pawn.MoveToTile(Tile(11));
            Walk(2);
            Run("wait 4.5", $"click {AnswerButton(false)}", "wait 2.5");
            Assert.Equal(70, Game.voidCoins);
        }

        [Fact]
        public void ACategoryWithoutQuestionsFallsBackToARandomOne()
        {
            StartPlaying();
            // Tile 01's category is replaced with a new one. Landing there still opens question 1
            // with a non-empty correct answer.
            Tile(1).GetComponent<MideLix.VOTOV.Logic.Tiles.CategoryTriviaTile>().triviaCategory =
                new Category { key = "space", displayName = "Space" };
            Walk(1);
            Assert.Equal(GameState.Trivia, Game.GameState);
            Assert.Equal("Question 1", Text("Question Number"));
            Assert.NotEqual(string.Empty, CorrectAnswer());
        }

        [Theory]
        [InlineData(CardScope.Board, GameState.RollDiceBoard, true)]
        [InlineData(CardScope.Board, GameState.RollDiceTile, false)]
        [InlineData(CardScope.DiceRoll, GameState.RollDiceTile, true)]
        [InlineData(CardScope.DiceRoll, GameState.Trivia, false)]
        [InlineData(CardScope.Trivia, GameState.Trivia, true)]
        [InlineData(CardScope.Trivia, GameState.TriviaAnswered, false)]
        public void CardsArePlayableOnlyInTheirScope(CardScope scope, GameState state, bool playable)
        {
            StartToTitle();
            // The drawn card's data is replaced with a card that has only a scope and a frame
            // sprite. Setting GameState then sets the Card Frame image to "frame" when the scope
            // matches the state and to "lockedFrame" otherwise, as the rows above list.
            CanvasCard card = Draw("dice-six");
            card.card = new Card { cardScope = scope, frame = new Sprite { name = "frame" } };
            Game.GameState = state;
            Assert.Equal(playable ? "frame" : "lockedFrame", Find<UnityEngine.UI.Image>("Card Frame").sprite.name);
        }

        /// <summary>
        /// The suffix follows the last two digits: 11 and 112 take "th", while 102 takes "nd" like
        /// 2.
        /// </summary>
        [Theory]
        [InlineData(1, "1st")]
        [InlineData(2, "2nd")]
        [InlineData(3, "3rd")]
        [InlineData(4, "4th")]
        [InlineData(11, "11th")]
        [InlineData(102, "102nd")]
        [InlineData(112, "112th")]
        public void DepthsTakeTheirSuffix(int depth, string expected)
        {
            // GetDepthString works on a bare CanvasManager with no scene built around it.
            var canvas = new GameObject("Canvas").AddComponent<CanvasManager>();
            Assert.Equal(expected, canvas.GetDepthString(depth));
        }

        [Fact]
        public void QuestionsNeedTextACorrectAnswerAndAtMostThreeWrongOnes()
        {
            var trivia = new GameObject("Trivia").AddComponent<TriviaHandler>();
            int accepted = 0;
            // Each call increments accepted only for a question it admits to questionPool. Empty
            // text, a null correct answer and four wrong answers are each refused, while a
            // true/false question with one wrong answer is kept.
            trivia.ValidateQuestion(new Question { question = "", correctAnswer = "A" }, ref accepted);
            trivia.ValidateQuestion(new Question { question = "Q1", correctAnswer = null }, ref accepted);
            var tooMany = new Question { question = "Q2", correctAnswer = "A", incorrectAnswers = new[] { "B", "C", "D", "E" } };
            trivia.ValidateQuestion(tooMany, ref accepted);
            trivia.ValidateQuestion(new Question { question = "Q3", correctAnswer = "True", incorrectAnswers = new[] { "False" } }, ref accepted);
            Assert.Equal(1, accepted);
            Assert.Equal("Q3", Assert.Single(trivia.questionPool).question);
            // The refused question's incorrect-answer array is left cut down to three entries.
            Assert.Equal(3, tooMany.incorrectAnswers.Length);
        }
    }
}
