/*
 * Checks what the player sees and hears beyond the board rules. This covers question counts and
 * the question template, music crossfades and kept mute settings, and interface sounds. It also
 * covers the camera, the cursor with its tooltip, the display button and the character's
 * reactions. Assertions read the host's log lines for audio, mixer and URL events, along with the
 * components on named scene objects. StartToTitle may be called twice in one test to start the
 * game again in the same data folder, which is how kept settings are observed.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Cinemachine;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Helpers;
using MideLix.VOTOV.Singletons;
using MideLix.Host;

namespace MideLix.Tests
{
    public class PresentationTests : GameTest
    {
        [Fact]
        public void WithoutTheServerOnlyValidBuiltInQuestionsLoadAndATemplateIsWritten()
        {
            // Without the server, only the nine built-in questions load and serverQuestions stays
            // null. The built-in question with more than three wrong answers is left out and its
            // rejection is logged.
            StartToTitle(withServer: false);
            Assert.Equal("9 Questions Loaded\n<size=52>(9 Built-In and 0 from Trivia Server)</size>", Text("Question Count"));
            Assert.Null(GlobalManager.Instance.serverQuestions);
            Assert.DoesNotContain(Game.triviaHandler.questionPool, q => q.question.StartsWith("Which gas"));
            Assert.Contains("debug: Question \"Which gas do plants take in for photosynthesis?\" has more than three incorrect answers!", log);

            // After two more seconds, the template and README are found in the Questions folder of
            // the data directory. The template holds two sample questions whose correct answers
            // are "True" and "8".
            Run("wait 2");
            string folder = Path.Combine(dataDirectory, "Questions");
            var template = JsonConvert.DeserializeObject<UserQuestions>(File.ReadAllText(Path.Combine(folder, "template.json")));
            Assert.Equal(new[] { "True", "8" }, template.questions.Select(q => q.correctAnswer));
            Assert.Equal("Example Studio", template.creditsName);
            Assert.StartsWith("Put your own questions", File.ReadAllText(Path.Combine(folder, "README.txt")));
        }

        [Fact]
        public void MusicCrossfadesAndMuteSettingsAreKept()
        {
            StartPlaying();
            var main = Find<AudioSource>("Main Music");
            var trivia = Find<AudioSource>("Trivia Music");
            Assert.Equal((1f, 0f), (main.volume, trivia.volume));
            Walk(2);
            // By 0.6 seconds after the trivia landing, the two music volumes have fully swapped
            // from (1, 0) to (0, 1).
            Run("wait 0.6");
            Assert.Equal((0f, 1f), (main.volume, trivia.volume));

            Run("click Music Button", "click SFX Button");
            Assert.Contains("mixer: MusicVolume = -80 dB", log);
            // The log is cleared so that the -80 dB lines after the second start can only come
            // from settings read back at startup.
            log.Clear();
            StartToTitle();
            Assert.Contains("mixer: MusicVolume = -80 dB", log);
            Assert.Contains("mixer: SFXVolume = -80 dB", log);
        }

        [Fact]
        public void HoverClickLetterAndAnimationEventSounds()
        {
            StartToTitle();
            // Entering and then clicking Start plays the hover and click sounds, and the cheer
            // clip follows within a second.
            Run("enter Start Button", "click Start Button");
            Assert.Contains("audio Interface Audio: play one shot hoverAudioClip", log);
            Assert.Contains("audio Interface Audio: play one shot clickAudioClip", log);
            Run("wait 1");
            Assert.Contains("audio Interface Audio: play one shot thothevCheerClip", log);

            log.Clear();
            Run("wait 2.5");
            Walk(2);
            Run("wait 0.5");
            // Each letter typed into the question text plays a one-shot whose clip name starts
            // with "letter".
            Assert.Contains(log, line => line.StartsWith("audio Question Text: play one shot letter "));
            log.Clear();
            // Half a second after the walk the answers are not yet pressable, and entering one
            // plays no hover sound.
            Run("enter Answer 1");
            Assert.DoesNotContain("audio Interface Audio: play one shot hoverAudioClip", log);
        }

        [Fact]
        public void CameraFollowsThePawnAndShakesOnlyWhileTheSettingIsOn()
        {
            StartPlaying();
            var virtualCamera = Find<CinemachineVirtualCamera>("Virtual Camera");
            var noise = virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            Walk(2);
            // After the walk, the virtual camera's position equals the pawn's.
            Assert.Equal(Pawn.transform.position, virtualCamera.transform.position);
            Run("wait 4.5", $"click {AnswerButton(false)}", "wait 2.5");
            // A wrong answer switches the noise profile to the shake profile, and one second later
            // it is back to the normal one.
            Assert.Equal("Screen Shake Noise", noise.m_NoiseProfile.name);
            Run("wait 1");
            Assert.Equal("Normal Noise", noise.m_NoiseProfile.name);

            // With the setting switched off, a direct StartCameraShake leaves the normal profile
            // in place. After a restart, screenshaking is still false.
            Run("click Screen Shake Button");
            Game.cameraController.StartCameraShake();
            Assert.Equal("Normal Noise", noise.m_NoiseProfile.name);
            StartToTitle();
            Assert.False(Game.cameraController.screenshaking);
        }

        [Fact]
        public void CursorFollowsTheTouchAndTooltipsTurnInward()
        {
            StartToTitle();
            // Touching at (1500, 900) puts the cursor exactly there. The tooltip takes pivot (1,
            // 1) with offset (-35, 0), so it extends left and down from its anchor. At (200, 100)
            // the pivot becomes (0, 0).
            Run("touch 1500 900", "enter Depth Value");
            RectTransform cursor = (RectTransform)GameHost.Find("Cursor").transform;
            RectTransform tooltip = (RectTransform)GameHost.Find("Tooltip").transform;
            Assert.Equal(new Vector3(1500, 900, 0), cursor.position);
            Assert.StartsWith("<b>At this depth:</b>", Text("Tooltip Text"));
            Assert.False(IsActive("Tooltip Icon"));
            Assert.Equal((new Vector2(1, 1), new Vector2(-35, 0)), (tooltip.pivot, tooltip.anchoredPosition));
            Run("touch 200 100");
            Assert.Equal(new Vector2(0, 0), tooltip.pivot);
            Run("exit Depth Value");
            Assert.False(IsActive("Tooltip"));
            Assert.False(GlobalManager.Cursor.isShowingTooltip);
        }

        [Fact]
        public void DisplayButtonHidesItselfAndTogglesFullScreen()
        {
            StartToTitle();
            // The button is inactive on the Linux player set for tests, so it is fetched through
            // all objects and its onClick is invoked directly. The second call restores the
            // full-screen flag.
            Assert.False(IsActive("Display Button"));
            var button = UnityEngine.Engine.AllObjects().First(go => go.name == "Display Button").GetComponent<UnityEngine.UI.Button>();
            bool before = Screen.fullScreen;
            button.onClick.Invoke();
            Assert.Equal(!before, Screen.fullScreen);
            button.onClick.Invoke();
        }

        [Fact]
        public void ThothevReactsAndTheDecorationIsRandomized()
        {
            StartToTitle();
            var thothev = Find<Animator>("Thothev");
            Assert.Equal("Enter", thothev.lastTrigger);
            string arms = Find<SpriteRenderer>("Arms").sprite.name;
            Assert.StartsWith("Tothev Changeable Arms/", arms);
            // The Plasma renderer is disabled exactly when the open-arms sprite was picked, and
            // enabled for any other arms sprite.
            Assert.Equal(arms == "Tothev Changeable Arms/Open Arms", !Find<SpriteRenderer>("Plasma").enabled);
            Run("click Start Button");
            Assert.Equal("Correct", thothev.lastTrigger);
            // ShowApplause is called after the combo is raised to 5, and the Applause object is
            // then active.
            Game.triviaHandler.IncreaseCombo(5);
            Game.thothevAnimator.ShowApplause();
            Assert.True(IsActive("Applause"));

            // With the fixed seed, the decoration is one of three asteroid sprites and its
            // animator's Offset lies between 0 and 1.
            Assert.Contains(Find<SpriteRenderer>("Decoration").sprite.name, new[] { "Asteroid A", "Asteroid B", "Asteroid C" });
            Assert.InRange(Find<Animator>("Decoration").GetFloat(Animator.StringToHash("Offset")), 0f, 1f);
        }
    }
}
