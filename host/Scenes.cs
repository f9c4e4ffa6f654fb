/*
 * Builds the Preloader and Game scenes in code by registering a builder for each scene name with
 * the scene manager. Each builder creates named GameObjects, adds the game's components and fills
 * their serialized fields by name through Fields<T>, which fails loudly on a misspelled field.
 * Buttons get listeners to component methods, and Animator triggers get timed callbacks that take
 * the place of clip events. The Game builder reads the Database from the GlobalManager that the
 * Preloader builder creates, so it relies on the Preloader having been built first. Within each
 * builder, parts are created before the fields that point at them are set, and the GameManager is
 * wired last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.U2D.Animation;
using UnityEngine.UI;
using Cinemachine;
using Febucci.UI;
using MideLix.Shipyard.Security;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Helpers;
using MideLix.VOTOV.Logic;
using MideLix.VOTOV.Logic.Tiles;
using MideLix.VOTOV.Singletons;
using MideLix.VOTOV.UI;

namespace MideLix.Host
{
    /// <summary>
    /// The two scenes, built in code as their scene files would hold them: the real classes with
    /// their serialized fields set, buttons wired to their methods and the animation events the
    /// clips would fire.
    /// </summary>
    public static class Scenes
    {
        /// <summary>How long each panel's hide clip plays before its "Hide" event.</summary>
        private const float hideClipLength = 0.5f;

        /// <summary>
        /// Binds each scene name to a builder; the Preloader lambda captures options, so the
        /// database path, server URLs and playtesting flag given on the command line reach it.
        /// </summary>
        public static void Register(HostOptions options)
        {
            UnityEngine.SceneManagement.SceneManager.AddSceneBuilder("Preloader", () => BuildPreloader(options));
            UnityEngine.SceneManagement.SceneManager.AddSceneBuilder("Game", BuildGame);
        }

        // ---------------------------------------------------------------- Preloader

        private static void BuildPreloader(HostOptions options)
        {
            // The database read from options.DatabasePath is stored on the GlobalManager, and
            // BuildGame later reads it back through GlobalManager.Instance.
            GameObject global = Obj("Global Manager");
            Set(global.AddComponent<GlobalManager>(), "Database", AssetReader.ReadDatabase(options.DatabasePath))
                .Set("serverURL", options.ServerURL)
                .Set("audioSource", Source(global, "Interface Audio"));

            GameObject cursorCanvas = Obj("Cursor Canvas", global.transform);
            // A sorting order of 100 draws this canvas above canvases with a lower order, such as
            // the default 0, so the cursor stays on top.
            cursorCanvas.AddComponent<Canvas>().sortingOrder = 100;
            GameObject cursor = Img("Cursor", cursorCanvas.transform, Placeholders.Sprite("cursorIdle")).gameObject;
            // The tooltip starts inactive under the cursor, so it follows the cursor once
            // something shows it.
            GameObject tooltip = Obj("Tooltip", cursor.transform, false);
            Img("Tooltip Icon", tooltip.transform);
            Text("Tooltip Text", tooltip.transform);
            // The cursor Image and the cursorIdle field get sprites from the same
            // Placeholders.Sprite name, so the cursor starts out looking idle.
            Set(cursorCanvas.AddComponent<GameCursor>(), "cursorIdle", Placeholders.Sprite("cursorIdle"))
                .Set("cursorClick", Placeholders.Sprite("cursorClick"));

            // ServerInfoURL resolves "game-info.json" against the server URL, so a server URL
            // ending in /questions.json yields the same folder with game-info.json; a server URL
            // that is not absolute yields an empty string instead.
            Set(Obj("Security Checker").AddComponent<SecurityChecker>(), "isPlaytestingBuild", options.Playtesting)
                .Set("serverInfoURL", options.ServerInfoURL)
                .Set("endorsedSites", new List<string> { "studio.example" });

            GameObject canvas = Obj("Preloader Canvas");
            var preloader = canvas.AddComponent<PreloaderCanvas>();
            GameObject loading = Obj("Loading", canvas.transform);
            Text("Loading Text", loading.transform, "Loading...");
            // The callback runs hideClipLength (0.5 s) after the "Hide" trigger, as the clip's end
            // event would, so the loading object only deactivates once its hide has played.
            loading.AddComponent<Animator>().AddTriggerEvent("Hide", hideClipLength, () => loading.SetActive(false));
            // The disclaimer panel starts inactive; PreloaderCanvas holds a reference to it
            // through the disclaimerPanel field.
            GameObject disclaimer = Obj("Disclaimer Panel", canvas.transform, false);
            // The button fields take the buttons' GameObjects, not the Button components, while
            // each click listener calls the same PreloaderCanvas instance.
            Set(preloader, "loading", loading)
                .Set("disclaimerPanel", disclaimer)
                .Set("headerText", Text("Header Text", disclaimer.transform))
                .Set("bodyText", Text("Body Text", disclaimer.transform))
                .Set("websiteButton", Btn("Website Button", disclaimer.transform, () => preloader.OpenURL("https://studio.example/"), "Website").gameObject)
                .Set("quitGameButton", Btn("Quit Button", disclaimer.transform, preloader.QuitGame, "Quit").gameObject)
                .Set("continueButton", Btn("Continue Button", disclaimer.transform, preloader.Continue, "Continue").gameObject);
        }

        // ---------------------------------------------------------------- Game

        private static void BuildGame()
        {
            // Relies on the Preloader scene having created the GlobalManager and given it the
            // database.
            Database database = GlobalManager.Instance.Database;
            // The Prefabs root is inactive, so the pawn and card templates built under it are
            // inactive in the hierarchy and never act as live scene objects.
            GameObject prefabs = Obj("Prefabs", null, false);

            GameObject managerObject = Obj("Game Manager");
            // The GameManager is created first but only gets its fields at the end of this method,
            // once every part it points at exists.
            var gameManager = managerObject.AddComponent<GameManager>();

            // Camera.
            GameObject cameraObject = Obj("Camera Controller");
            GameObject virtualCamera = Obj("Virtual Camera", cameraObject.transform);
            virtualCamera.AddComponent<CinemachineVirtualCamera>();
            // The same NoiseSettings instance goes on the Perlin component and into
            // normalNoiseProfile, so the profile the controller holds as normal is the one in use
            // at start.
            var normalNoise = new NoiseSettings { name = "Normal Noise" };
            virtualCamera.AddComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = normalNoise;
            var cameraController = Set(cameraObject.AddComponent<CameraController>(), "normalNoiseProfile", normalNoise)
                .Set("screenShakeNoiseProfile", new NoiseSettings { name = "Screen Shake Noise" }).Target;

            // Audio.
            GameObject speaker = Obj("Audio Speaker");
            // Each music source sits on its own child object, loops, and plays a clip named after
            // the source.
            var audioSpeaker = Set(speaker.AddComponent<AudioSpeaker>(), "mainMusic", Music(speaker, "Main Music"))
                .Set("triviaMusic", Music(speaker, "Trivia Music"))
                .Set("audioMixer", new AudioMixer { name = "Audio Mixer" }).Target;

            // Thothev, with letter sounds on the question text and an animation-event sound.
            GameObject thothevObject = Obj("Thothev");
            var thothevAnimatorComponent = thothevObject.AddComponent<Animator>();
            // The AudioAnimatorEvent lives on the same object as the Animator, and the "Correct"
            // trigger below plays its cheer through it.
            var audioEvent = thothevObject.AddComponent<AudioAnimatorEvent>();
            GameObject arms = Obj("Arms", thothevObject.transform);
            arms.AddComponent<SpriteRenderer>();
            GameObject plasma = Obj("Plasma", thothevObject.transform);
            var thothev = Set(thothevObject.AddComponent<ThothevAnimator>(), "thothevHands", new List<ThothevHands>
                {
                    new ThothevHands { armSprite = "Open Arms", plasmaSprite = string.Empty },
                    new ThothevHands { armSprite = "Raised Arms", plasmaSprite = "Blue Plasma" },
                    new ThothevHands { armSprite = "Pointing Arms", plasmaSprite = "Violet Plasma" },
                })
                .Set("armsSpriteResolver", arms.AddComponent<SpriteResolver>())
                .Set("plasmaSpriteRenderer", plasma.AddComponent<SpriteRenderer>())
                .Set("plasmaSpriteResolver", plasma.AddComponent<SpriteResolver>())
                .Set("applause", Obj("Applause", thothevObject.transform, false)).Target;
            // On "Correct", the cheer clip plays 0.3 s after the trigger.
            thothevAnimatorComponent.AddTriggerEvent("Correct", 0.3f, () => audioEvent.PlayOneShotAudio(Placeholders.Clip("thothevCheerClip")));
            // "Wrong" gets two timed callbacks on the same trigger, shake start at 0.2 s and shake
            // stop at 1 s, so the camera shakes for 0.8 s.
            thothevAnimatorComponent.AddTriggerEvent("Wrong", 0.2f, cameraController.StartCameraShake);
            thothevAnimatorComponent.AddTriggerEvent("Wrong", 1f, cameraController.StopCameraShake);

            // Decoration.
            GameObject decoration = Obj("Decoration");
            // The decoration picks from three asteroid sprites and may flip the one it picks.
            Set(decoration.AddComponent<RandomSpritePicker>(), "potentialSprites", new List<Sprite>
                {
                    Placeholders.Sprite("Asteroid A"), Placeholders.Sprite("Asteroid B"), Placeholders.Sprite("Asteroid C"),
                })
                .Set("randomFlip", true);
            decoration.AddComponent<RandomAnimatorOffset>();

            // Trivia.
            GameObject triviaObject = Obj("Trivia Handler");
            triviaObject.AddComponent<AudioSource>();
            // Clips sets each named field to Placeholders.Clip of that same name, so each field
            // names its own clip.
            var triviaHandler = Set(triviaObject.AddComponent<TriviaHandler>(), "readMeTemplate",
                    "Put your own questions in a .json file shaped like template.json in this folder.")
                .Set("exampleTrueOrFalseQuestion", new Question { question = "The Sun is a star.", correctAnswer = "True", incorrectAnswers = new[] { "False" } })
                .Set("exampleFourChoiceQuestion", new Question { question = "How many legs does a spider have?", correctAnswer = "8", incorrectAnswers = new[] { "6", "10", "4" } })
                .Clips("correctAnswerClip", "clappingClip", "wrongAnswerClip", "booingClip", "tickingClip", "timeUpClip", "freezeClip").Target;

            // Board.
            GameObject boardObject = Obj("Board Master");
            var boardMaster = boardObject.AddComponent<BoardMaster>();
            // BuildBoard returns the tiles in layout order, which is why tiles[0] is the Start
            // tile.
            List<BoardTile> tiles = BuildBoard(database);
            // A top roll of 6 matches the six dice-number sprites in the pawn prefab.
            Set(boardMaster, "playerPawnPrefab", BuildPawnPrefab(prefabs.transform))
                .Set("boardTiles", tiles)
                .Set("startingTile", tiles[0])
                .Set("maxDiceRollValue", 6);

            // The canvas is built before the GameManager is wired, because the canvasManager field
            // needs it.
            var canvasManager = BuildCanvas(database, prefabs.transform);

            // All six references are set here, after the board, trivia, audio, Thothev, camera and
            // canvas objects exist.
            Set(gameManager, "boardMaster", boardMaster)
                .Set("triviaHandler", triviaHandler)
                .Set("audioSpeaker", audioSpeaker)
                .Set("thothevAnimator", thothev)
                .Set("cameraController", cameraController)
                .Set("canvasManager", canvasManager);
        }

        /// <summary>A ring of tiles, each linked to the next, with every tile behaviour on it.</summary>
        private static List<BoardTile> BuildBoard(Database database)
        {
            GameObject board = Obj("Board");
            // Wraps the index by the category count; with 3 categories, Category(3) gives category
            // 0. It needs at least one category, or the modulo by zero throws.
            Category Category(int i) => database.Categories[i % database.Categories.Count];
            // Sixteen tiles, in order; the code below relies on index 0 being Start, index 2 the
            // first Random Trivia tile and index 14 the Fixed Teleporter. Reordering or removing
            // entries shifts those indices.
            var layout = new List<(string, Action<GameObject>)>
            {
                ("Start", t => t.AddComponent<StartTile>()),
                ("Category", t => t.AddComponent<CategoryTriviaTile>().triviaCategory = Category(0)),
                ("Random Trivia", t => t.AddComponent<RandomTriviaTile>()),
                ("Free Coins", t => Set(t.AddComponent<FreeCoinsTile>(), "coinMultiplier", 10).Clips("clip")),
                ("Category", t => t.AddComponent<CategoryTriviaTile>().triviaCategory = Category(1)),
                ("Teleporter", t => Set(t.AddComponent<TeleportTile>(), "clip", Placeholders.Clip("teleportClip"))),
                ("Combo Up", t => t.AddComponent<ComboUpTile>()),
                ("Category", t => t.AddComponent<CategoryTriviaTile>().triviaCategory = Category(2)),
                ("Item Shop", t => t.AddComponent<ItemShopTile>()),
                ("Free Item", t => Set(t.AddComponent<FreeItemTile>(), "clip", Placeholders.Clip("freeItemClip"))),
                ("Category", t => t.AddComponent<CategoryTriviaTile>().triviaCategory = Category(3)),
                ("Teleporter", t => Set(t.AddComponent<TeleportTile>(), "clip", Placeholders.Clip("teleportClip"))),
                ("Combo Reset", t => t.AddComponent<ComboResetTile>()),
                ("Random Trivia", t => t.AddComponent<RandomTriviaTile>()),
                ("Fixed Teleporter", t => t.AddComponent<TeleportTile>()),
                ("Empty", t => { }),
            };
            var tiles = new List<BoardTile>();
            for (int i = 0; i < layout.Count; i++)
            {
                // The index is padded to two digits, for example "Tile 03 Free Coins".
                GameObject tile = Obj($"Tile {i:00} {layout[i].Item1}", board.transform);
                // Tiles are evenly spaced on a circle of radius 5; with 16 tiles, tile 4 sits at
                // angle π/2, that is at (0, 5).
                double angle = 2 * Math.PI * i / layout.Count;
                tile.transform.localPosition = new Vector3((float)Math.Cos(angle) * 5, (float)Math.Sin(angle) * 5);
                // BoardTile goes on before the layout action adds the tile's own behaviour
                // component.
                tiles.Add(tile.AddComponent<BoardTile>());
                layout[i].Item2(tile);
            }
            // Each tile gets exactly one next tile, and the modulo closes the ring, so tile 15
            // leads back to tile 0.
            for (int i = 0; i < tiles.Count; i++)
                Set(tiles[i], "nextTiles", new List<BoardTile> { tiles[(i + 1) % tiles.Count] });
            // The layout added only a bare TeleportTile at index 14; this gives it a fixed target,
            // the Random Trivia tile at index 2, and its clip.
            Set(tiles[14].GetComponent<TeleportTile>(), "teleportToTargetTile", true).Set("targetTile", tiles[2])
                .Set("clip", Placeholders.Clip("teleportClip"));
            return tiles;
        }

        /// <summary>
        /// The pawn is built under the inactive Prefabs root, so it stays a template for
        /// BoardMaster's playerPawnPrefab.
        /// </summary>
        private static GameObject BuildPawnPrefab(Transform prefabs)
        {
            GameObject pawn = Obj("Player Pawn", prefabs);
            pawn.AddComponent<Animator>();
            // The pawn's AudioSource starts with the dice shake clip loaded.
            pawn.AddComponent<AudioSource>().clip = Placeholders.Clip("diceShakeClip");
            GameObject dice = Obj("Dice", pawn.transform);
            dice.AddComponent<Animator>();
            // diceNumbers holds six sprites, "Dice 1" to "Dice 6", so array index 0 is the face
            // showing 1.
            Set(pawn.AddComponent<PlayerPawn>(), "spriteRenderer", Obj("Pawn Sprite", pawn.transform).AddComponent<SpriteRenderer>())
                .Set("shadowRenderer", Obj("Pawn Shadow", pawn.transform).AddComponent<SpriteRenderer>())
                .Set("teleporterParticles", Obj("Teleporter Particles", pawn.transform, false))
                .Set("dice", dice)
                .Set("diceRoll", Obj("Dice Number", dice.transform).AddComponent<SpriteRenderer>())
                .Set("diceNumbers", Enumerable.Range(1, 6).Select(n => Placeholders.Sprite($"Dice {n}")).ToArray())
                .Clips("pawnUpClip", "pawnDownClip", "diceRollClip");
            return pawn;
        }

        private static CanvasManager BuildCanvas(Database database, Transform prefabs)
        {
            GameObject canvas = Obj("Canvas");
            canvas.AddComponent<Canvas>();
            var manager = canvas.AddComponent<CanvasManager>();
            Transform root = canvas.transform;

            // HUD and settings.
            var coins = Text("V-Coins", root, "0");
            var combo = Text("Combo", root);
            // The tooltip is added now and read back later through GetComponent for the
            // comboTooltip field.
            combo.gameObject.AddComponent<TooltipBehaviour>();
            var coinsChange = Text("V-Coins Change", root);
            // The coin-change text starts hidden.
            coinsChange.gameObject.SetActive(false);
            // GameManager.Instance is looked up when the button is clicked, not while the scene is
            // built, so the lambda reaches whatever instance is current at that moment.
            Btn("Music Button", root, () => GameManager.Instance.audioSpeaker.ToggleMusicMute(), "Music");
            Btn("SFX Button", root, () => GameManager.Instance.audioSpeaker.ToggleSFXMute(), "SFX");
            Btn("Screen Shake Button", root, () => GameManager.Instance.cameraController.ChangeCameraScreenshaking(), "Screen Shake");
            // The Display button is built without a listener, because its handler belongs to a
            // DisplaySettingsButton that only exists once it is added to the same object.
            var display = Btn("Display Button", root, null, "Display");
            display.onClick.AddListener(display.gameObject.AddComponent<DisplaySettingsButton>().ToggleDisplayOptionsButton);

            // The pawn panel is built ahead of the other panels because the Pawn button needs its
            // ButtonTogglePanel method.
            var pawnPanel = BuildPawnPanel(root);
            Btn("Pawn Button", root, pawnPanel.ButtonTogglePanel, "Pawns");

            // Game over.
            GameObject gameOver = Obj("Game Over Panel", root, false);
            // The highscore plaque starts inactive inside the already inactive game-over panel.
            var highscorePlaque = Obj("New Highscore Plaque", gameOver.transform, false);
            Text("New Highscore Text", highscorePlaque.transform, "New Highscore!");
            // The panels are built in argument order, so later ones become later siblings under
            // the canvas and draw over earlier ones. PawnImages adds "Game Over Pawn Shadow" and
            // "Game Over Pawn Image" under the game-over panel.
            Set(manager, "titlePanel", BuildTitlePanel(root, database))
                .Set("boardDisplay", BuildBoardDisplay(root))
                .Set("triviaDisplay", BuildTriviaDisplay(root))
                .Set("depthPanel", BuildDepthPanel(root))
                .Set("cardContainer", BuildCardContainer(root, prefabs))
                .Set("itemShopPanel", BuildItemShop(root))
                .Set("pawnPanel", pawnPanel)
                .Set("quitButton", Btn("Quit Game Button", root, manager.ButtonQuitGame, "Quit").gameObject)
                .Set("voidCoinsDisplayText", coins)
                .Set("correctAnswerComboText", combo)
                .Set("voidCoinsChangeText", coinsChange)
                .Set("comboTooltip", combo.GetComponent<TooltipBehaviour>())
                .Set("finalDepthText", Text("Final Depth Text", gameOver.transform))
                .Set("gameOverPanel", gameOver)
                .Set("finalCoinsText", Text("Final Coins Text", gameOver.transform))
                .Set("highscorePlaque", highscorePlaque)
                .Set("gameStatsText", Text("Game Stats Text", gameOver.transform))
                .PawnImages("Game Over", gameOver.transform);
            // The restart button is added after the other game-over children.
            Btn("Restart Button", gameOver.transform, manager.ButtonRestartGame, "Restart");
            return manager;
        }

        private static TitlePanel BuildTitlePanel(Transform root, Database database)
        {
            GameObject panel = Obj("Title Panel", root);
            var title = panel.AddComponent<TitlePanel>();
            // The title screen's "Hide" trigger calls HideTitleScreen after 0.5 s, as the clip's
            // end event would.
            panel.AddComponent<Animator>().AddTriggerEvent("Hide", hideClipLength, title.HideTitleScreen);

            // Credits, with each developer listing lit while the pointer is over its team.
            GameObject creditsObject = Obj("Credits Panel", panel.transform, false);
            var credits = creditsObject.AddComponent<CreditsPanel>();
            creditsObject.AddComponent<Animator>().AddTriggerEvent("Hide", hideClipLength, credits.HideCreditsPanel);
            var listings = new List<DeveloperListing>();
            var pawnAnimators = new List<Animator>();
            // Only the first two pawns become credit teams; a database with fewer pawns yields
            // fewer teams.
            foreach (Pawn pawn in database.Pawns.Take(2))
            {
                GameObject team = Obj($"{pawn.displayName} Team", creditsObject.transform);
                Text($"{pawn.displayName} Team Name", team.transform, $"{pawn.displayName} Team");
                var trigger = team.AddComponent<EventTrigger>();
                // The foreach variable is fresh on each pass, so each team's enter handler passes
                // its own pawn.
                AddTrigger(trigger, EventTriggerType.PointerEnter, () => credits.OnCreditTeamEnter(pawn));
                AddTrigger(trigger, EventTriggerType.PointerExit, credits.OnCreditTeamExit);
                Image developerImage = Img($"{pawn.displayName} Developer", team.transform, pawn.pawnSprite);
                pawnAnimators.Add(developerImage.gameObject.AddComponent<Animator>());
                // Each listing holds one image, the same Image whose Animator goes into
                // pawnAnimators, so both lists share the same order.
                listings.Add(new DeveloperListing { developer = pawn, images = new List<Image> { developerImage } });
            }
            Set(credits, "developerListings", listings).Set("pawnAnimators", pawnAnimators);
            Btn("Close Credits Button", creditsObject.transform, credits.ButtonCloseCreditsPanel, "Close");
            Btn("Credits Button", panel.transform, credits.ButtonOpenCreditsPanel, "Credits");

            // Follow us, whose hide clip ends with the panel inactive.
            GameObject followUs = Obj("Follow Us Panel", panel.transform, false);
            // When the follow-us panel's hide clip ends, the panel is deactivated directly rather
            // than through a method.
            followUs.AddComponent<Animator>().AddTriggerEvent("Hide", hideClipLength, () => followUs.SetActive(false));
            Btn("Studio Site Button", followUs.transform, () => title.OpenURL("https://studio.example/"), "Studio");
            Btn("Social Button", followUs.transform, () => title.OpenURL("https://social.example/studio"), "Social");
            Btn("Close Follow Us Button", followUs.transform, title.ButtonCloseFollowUs, "Close");
            Btn("Follow Us Button", panel.transform, title.ButtonOpenFollowUs, "Follow Us");

            // The creditsTooltip field takes a TooltipBehaviour that sits on this question count
            // text.
            var questionCount = Text("Question Count", panel.transform);
            GameObject highscorePlaque = Obj("Highscore Plaque", panel.transform, false);
            // PawnImages adds "Title Pawn Shadow" and "Title Pawn Image" under the title panel.
            Set(title, "clickToStartText", Text("Click To Start Text", panel.transform))
                .Set("creditsPanel", credits)
                .Set("followUsPanel", followUs)
                .Set("questionCountText", questionCount)
                .Set("creditsTooltip", questionCount.gameObject.AddComponent<TooltipBehaviour>())
                .Set("highscorePlaque", highscorePlaque)
                .Set("highscoreText", Text("Highscore Text", highscorePlaque.transform))
                .Set("clearSavedDataButton", Btn("Clear Save Button", panel.transform, title.ClearPlayerData, "Clear Save Data").gameObject)
                .Set("openQuestionsFolderButton", Btn("Open Questions Folder Button", panel.transform, null, "Questions Folder").gameObject)
                .Set("startButton", Btn("Start Button", panel.transform, title.ButtonStartGame, "Start").gameObject)
                .PawnImages("Title", panel.transform);
            return title;
        }

        private static BoardDisplay BuildBoardDisplay(Transform root)
        {
            GameObject panel = Obj("Board Display", root);
            var boardDisplay = panel.AddComponent<BoardDisplay>();
            // The roll button starts hidden; its label is the first child that Btn created.
            Button rollButton = Btn("Roll The Dice Button", panel.transform, boardDisplay.RollDiceButton);
            rollButton.gameObject.SetActive(false);
            var depth = Text("Depth Value", panel.transform);
            Set(boardDisplay, "rollTheDiceButton", rollButton.gameObject)
                .Set("rollTheDiceText", Label(rollButton))
                .Set("depthValueText", depth)
                .Set("depthTooltip", depth.gameObject.AddComponent<TooltipBehaviour>());
            return boardDisplay;
        }

        private static TriviaDisplay BuildTriviaDisplay(Transform root)
        {
            GameObject panel = Obj("Trivia Display", root);
            var display = panel.AddComponent<TriviaDisplay>();
            // The trivia display's "Hide" trigger calls HideTriviaDisplay after 0.5 s.
            panel.AddComponent<Animator>().AddTriggerEvent("Hide", hideClipLength, display.HideTriviaDisplay);

            var question = Text("Question Text", panel.transform);
            question.gameObject.AddComponent<TextAnimatorPlayer>();
            question.gameObject.AddComponent<AudioSource>();
            // One letter clip for each of the five vowels, named "letter a" to "letter u"; no
            // other character gets an entry.
            Set(question.gameObject.AddComponent<ThothevSpeak>(), "letterClips",
                "aeiou".Select(c => new CharacterClip { character = c, clip = Placeholders.Clip($"letter {c}") }).ToList());

            var answers = new List<AnswerButton>();
            for (int i = 1; i <= 4; i++)
            {
                // Each answer button is built without a listener, since SelectedAnswer lives on
                // the AnswerButton added on the next line.
                Button button = Btn($"Answer {i}", panel.transform, null);
                var answer = Set(button.gameObject.AddComponent<AnswerButton>(), "answerText", Label(button))
                    .Sprites("defaultAnswerSprite", "selectedAnswerSprite", "suspenseAnswerSprite", "correctAnswerSprite", "wrongAnswerSprite").Target;
                button.onClick.AddListener(answer.SelectedAnswer);
                answers.Add(answer);
            }

            // Sprites sets timerBonusOn and timerBonusOff to sprites of the same names, and the
            // two question mark images form a list of two.
            Set(display, "backgroundImage", Img("Background", panel.transform))
                .Set("questionText", question)
                .Set("currentQuestionNumberText", Text("Question Number", panel.transform))
                .Set("questionCategoryText", Text("Category Name", panel.transform))
                .Set("questionCategoryImage", Img("Category Icon", panel.transform))
                .Set("answerButtons", answers)
                .Set("timerImage", Img("Timer Bar", panel.transform))
                .Set("timerHandle", Img("Timer Handle", panel.transform))
                .Set("timerBonus", Img("Timer Bonus", panel.transform))
                .Sprites("timerBonusOn", "timerBonusOff")
                .Set("questionMarkImages", new List<Image> { Img("Question Mark Left", panel.transform), Img("Question Mark Right", panel.transform) })
                .PawnImages("Trivia", panel.transform);
            return display;
        }

        private static DepthPanel BuildDepthPanel(Transform root)
        {
            GameObject panel = Obj("Depth Panel", root, false);
            var depthPanel = panel.AddComponent<DepthPanel>();
            // Unscaled, so the panel still hides after its Stop button has stopped time.
            var animator = panel.AddComponent<Animator>();
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            // The depth panel's "Hide" trigger calls HideDepthPanel after 0.5 s.
            animator.AddTriggerEvent("Hide", hideClipLength, depthPanel.HideDepthPanel);
            Set(depthPanel, "currentDepthText", Text("Current Depth Text", panel.transform))
                .Set("gainedCoinsPerQuestionText", Text("Gained Coins Text", panel.transform))
                .Set("lostCoinsPerQuestionText", Text("Lost Coins Text", panel.transform))
                .Set("highscoreExplanationText", Text("Highscore Explanation Text", panel.transform))
                .Clips("clappingClip")
                .PawnImages("Depth", panel.transform);
            Btn("Continue Button", panel.transform, depthPanel.ButtonContinue, "Continue");
            Btn("Stop Button", panel.transform, depthPanel.ButtonStopGame, "Stop");
            return depthPanel;
        }

        private static CardContainer BuildCardContainer(Transform root, Transform prefabs)
        {
            // The card template has its own Canvas and sits under the inactive Prefabs root, so it
            // only serves as cardPrefab.
            GameObject card = Obj("Card", prefabs);
            card.AddComponent<Canvas>();
            GameObject cardRect = Obj("Card Rect", card.transform);
            // The curve runs straight from (0, 0) to (1, 1), so an input of 0.5 gives 0.5.
            Set(card.AddComponent<CanvasCard>(), "smoothCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)))
                .Set("frameImage", Img("Card Frame", cardRect.transform))
                .Set("iconImage", Img("Card Icon", cardRect.transform))
                .Set("descriptionText", Text("Card Description", cardRect.transform))
                .Sprites("lockedFrame")
                .Clips("hoverClip", "playClip");

            GameObject container = Obj("Card Container", root);
            return Set(container.AddComponent<CardContainer>(), "cardPrefab", card).Target;
        }

        private static ItemShopPanel BuildItemShop(Transform root)
        {
            GameObject panel = Obj("Item Shop Panel", root, false);
            var shop = panel.AddComponent<ItemShopPanel>();
            // The shop's "Hide" trigger calls HideShop after 0.5 s.
            panel.AddComponent<Animator>().AddTriggerEvent("Hide", hideClipLength, shop.HideShop);
            var slots = new List<ItemShopButton>();
            // Three shop slots; each slot's purchase button calls that slot's own ItemShopButton.
            for (int i = 1; i <= 3; i++)
            {
                GameObject slot = Obj($"Shop Slot {i}", panel.transform);
                slot.AddComponent<Image>();
                slot.AddComponent<Animator>();
                slot.AddComponent<TooltipBehaviour>();
                var item = slot.AddComponent<ItemShopButton>();
                GameObject cardPreview = Obj($"Slot {i} Card", slot.transform);
                GameObject pawnPreview = Obj($"Slot {i} Pawn", slot.transform);
                // Nothing is added to the purchase button after Btn, so its label stays child 0
                // and can serve as priceText.
                Button purchase = Btn($"Buy Slot {i}", slot.transform, item.ButtonPurchase);
                Set(item, "cardPreview", cardPreview)
                    .Set("cardFrameImage", Img($"Slot {i} Card Frame", cardPreview.transform))
                    .Set("cardIconImage", Img($"Slot {i} Card Icon", cardPreview.transform))
                    .Set("cardDescriptionText", Text($"Slot {i} Card Description", cardPreview.transform))
                    .Set("pawnPreview", pawnPreview)
                    .Set("tileImage", Img($"Slot {i} Tile", pawnPreview.transform))
                    .Set("pawnShadow", Img($"Slot {i} Pawn Shadow", pawnPreview.transform))
                    .Set("pawnImage", Img($"Slot {i} Pawn Image", pawnPreview.transform))
                    .Set("purchaseButton", purchase)
                    .Set("priceText", Label(purchase))
                    .Set("grayScale", Placeholders.Material("grayScale"))
                    .Clips("insufficientClip", "buyClip");
                slots.Add(item);
            }
            // itemShopButtons keeps the slots in build order, 1 to 3.
            Set(shop, "itemShopButtons", slots).PawnImages("Shop", panel.transform);
            Btn("Close Shop Button", panel.transform, shop.ButtonCloseShop, "Close");
            return shop;
        }

        private static PawnPanel BuildPawnPanel(Transform root)
        {
            // The pawn panel starts inactive; the Pawns button calls ButtonTogglePanel on it.
            GameObject panel = Obj("Pawn Panel", root, false);
            var pawnPanel = panel.AddComponent<PawnPanel>();
            Set(pawnPanel, "pawnImage", Img("Pawn Panel Image", panel.transform))
                .Set("pawnShadowImage", Img("Pawn Panel Shadow", panel.transform))
                .Set("pawnNameText", Text("Pawn Name", panel.transform))
                .Set("pawnsUnlockedText", Text("Pawns Unlocked", panel.transform));
            Btn("Previous Pawn Button", panel.transform, pawnPanel.ButtonPreviousPawn, "<");
            Btn("Next Pawn Button", panel.transform, pawnPanel.ButtonNextPawn, ">");
            Btn("Close Pawn Panel Button", panel.transform, pawnPanel.ClosePanel, "Close");
            return pawnPanel;
        }

        // ---------------------------------------------------------------- helpers

        private static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name, parent);
            // A child created under an inactive parent is inactive in the hierarchy even when its
            // own active flag is true.
            go.SetActive(active);
            return go;
        }

        private static TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            // Each text gets its own new child object, carrying just the TextMeshPro component.
            var tmp = Obj(name, parent).AddComponent<TextMeshProUGUI>();
            tmp.text = text;
            return tmp;
        }

        private static Image Img(string name, Transform parent, Sprite sprite = null)
        {
            var image = Obj(name, parent).AddComponent<Image>();
            image.sprite = sprite;
            return image;
        }

        /// <summary>A button with its label, hover and click sounds, wired to the given method.</summary>
        private static Button Btn(string name, Transform parent, UnityAction onClick, string label = "")
        {
            // The Button shares the object of an Image, and the label is created as its first
            // child, which is what Label relies on.
            var button = Img(name, parent).gameObject.AddComponent<Button>();
            Text(name + " Label", button.transform, label);
            var audio = button.gameObject.AddComponent<HoverClickAudio>();
            audio.hoverAudioClip = Placeholders.Clip("hoverAudioClip");
            audio.clickAudioClip = Placeholders.Clip("clickAudioClip");
            // A null onClick leaves the button without a listener, so the caller can add one
            // later.
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// Takes the first child, the label Btn creates; a child added to a button before its label
        /// would break this lookup.
        /// </summary>
        private static TextMeshProUGUI Label(Button button) => button.transform.GetChild(0).GetComponent<TextMeshProUGUI>();

        private static AudioSource Source(GameObject owner, string name) => Obj(name, owner.transform).AddComponent<AudioSource>();

        /// <summary>
        /// The source plays a clip named after the source and loops.
        /// </summary>
        private static AudioSource Music(GameObject owner, string name)
        {
            AudioSource source = Source(owner, name);
            source.clip = Placeholders.Clip(name);
            source.loop = true;
            return source;
        }

        private static void AddTrigger(EventTrigger trigger, EventTriggerType type, UnityAction action)
        {
            // Each call adds a new entry, and the wrapper drops the event data so a plain
            // UnityAction can serve as the handler.
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(_ => action());
            trigger.triggers.Add(entry);
        }

        /// <summary>
        /// Starts a fluent chain; the Target property gives back the component at the end.
        /// </summary>
        private static Fields<T> Set<T>(T target, string field, object value) => new Fields<T>(target).Set(field, value);

        /// <summary>Sets serialized fields by name, as a scene file does; a wrong name fails the build.</summary>
        private sealed class Fields<T>
        {
            public T Target { get; }
            public Fields(T target) => Target = target;

            public Fields<T> Set(string field, object value)
            {
                // A field that AssetReader.FindField cannot find throws MissingFieldException with
                // the type and field names, so a misspelling stops the build instead of leaving
                // the field unset.
                FieldInfo info = AssetReader.FindField(Target.GetType(), field);
                (info ?? throw new MissingFieldException(Target.GetType().Name, field)).SetValue(Target, value);
                return this;
            }

            /// <summary>
            /// For Clips("hoverClip", "playClip"), hoverClip gets Placeholders.Clip("hoverClip")
            /// and playClip gets Placeholders.Clip("playClip").
            /// </summary>
            public Fields<T> Clips(params string[] fields) => fields.Aggregate(this, (f, name) => f.Set(name, Placeholders.Clip(name)));
            public Fields<T> Sprites(params string[] fields) => fields.Aggregate(this, (f, name) => f.Set(name, Placeholders.Sprite(name)));

            /// <summary>
            /// Creates two images under parent, named from the prefix, for example "Shop Pawn
            /// Shadow" and "Shop Pawn Image", and sets both pawn image fields.
            /// </summary>
            public Fields<T> PawnImages(string prefix, Transform parent) =>
                Set("playerPawnShadowImage", Img(prefix + " Pawn Shadow", parent)).Set("playerPawnImage", Img(prefix + " Pawn Image", parent));
        }
    }
}
