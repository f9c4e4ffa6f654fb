/*
 * Tests for the shared utility helpers, run on an engine harness that steps frames with
 * Engine.Frame and Engine.Run and exposes a data directory and a log. Each test builds
 * GameObjects, sets static engine state such as the mouse position, the platform, the time scale
 * or a data path, advances time, and then checks the results. Some tests change process-wide
 * state: the screenshot test puts the working directory back in a finally block, and the
 * preferences test resets persistentDataPath to the data directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using MideLix.Shipyard.Utilities;
using MideLix.Shipyard.Utilities.Extensions;
using PlayerPrefs = MideLix.Shipyard.Utilities.Extensions.PlayerPrefs;

namespace MideLix.Tests
{
    public class UtilityTests : EngineTest
    {
        /// <summary>
        /// Makes a new GameObject with no parent, so each test gets its own objects.
        /// </summary>
        private static GameObject Root(string name) => new GameObject(name);

        [Fact]
        public void RandomFromListAndOneOrAnotherReachEveryValue()
        {
            var list = new List<int> { 1, 2, 3 };
            // Sixty draws over three values leave each value missing with a chance of about
            // (2/3)^60, so the set check is reliable in practice.
            var drawn = Enumerable.Range(0, 60).Select(_ => list.RandomFromList()).ToHashSet();
            Assert.Equal(new HashSet<int> { 1, 2, 3 }, drawn);
            // An empty list must throw IndexOutOfRangeException rather than return a default
            // value.
            Assert.Throws<IndexOutOfRangeException>(() => new List<int>().RandomFromList());

            // With forty calls, the chance that every call gives the same result is about 2 ×
            // 2^-40, so both outcomes appear.
            var flips = Enumerable.Range(0, 40).Select(_ => RandomExtensions.OneOrAnother()).ToHashSet();
            Assert.Equal(2, flips.Count);
        }

        [Fact]
        public void TweensStepFromStartToTargetOverUnscaledTime()
        {
            var caller = Root("Tweener").AddComponent<MonoBehaviourProbe>();
            var floats = new List<float>();
            var vectors = new List<Vector2>();
            // At time scale zero, only unscaled time moves forward, so the tweens can finish only
            // if they run on unscaled time.
            Time.timeScale = 0f;
            caller.FloatTween(0, 10, 0.5f, floats.Add);
            caller.VectorTween(Vector2.zero, new Vector2(4, 8), 0.5f, vectors.Add);
            // 0.6 seconds in 0.1-second steps goes past the 0.5-second duration, so the last
            // reported value must be the exact target.
            Engine.Run(0.6f, 0.1f);

            Assert.Equal(0f, floats[0]);
            Assert.Equal(10f, floats[floats.Count - 1]);
            // Pairs each value with the one after it and requires the sequence never to go down.
            Assert.True(floats.Zip(floats.Skip(1), (a, b) => a <= b).All(x => x));
            Assert.Equal(new Vector2(4, 8), vectors[vectors.Count - 1]);
        }

        [Fact]
        public void TweenStopsWithoutItsLastStepWhenTheCallerIsDeactivated()
        {
            var caller = Root("Tweener").AddComponent<MonoBehaviourProbe>();
            var floats = new List<float>();
            caller.FloatTween(0, 1, 1f, floats.Add);
            // After 0.3 of the one-second tween, the value is only partway to 1.
            Engine.Run(0.3f, 0.1f);
            caller.gameObject.SetActive(false);
            // With the caller inactive, another full second must add no final step at 1.
            Engine.Run(1f, 0.1f);
            Assert.True(floats.Last() < 1f);
        }

        [Fact]
        public void ScreenshotIsABlankPngAtTheScaledScreenSize()
        {
            string previous = Directory.GetCurrentDirectory();
            // The working directory and dataPath both point into the data directory, so the output
            // goes under it and not into the real project.
            Directory.SetCurrentDirectory(dataDirectory);
            Application.dataPath = Path.Combine(dataDirectory, "Assets");
            try
            {
                ScreenshotTaker.TakeScreenshot(2);
                // Single also requires that exactly one PNG was written.
                string file = Directory.GetFiles(Path.Combine(dataDirectory, "Screenshots"), "*.png").Single();
                byte[] png = File.ReadAllBytes(file);
                // These are the first four bytes of the PNG signature.
                Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
                // Width is stored big-endian in bytes 16 to 19, after the 8-byte signature and the
                // IHDR length and type. It must equal the screen width times the factor 2.
                Assert.Equal(Screen.width * 2, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
                Assert.Equal(Screen.height * 2, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
            }
            finally
            {
                // The working directory belongs to the whole process, so it is restored even when
                // an assertion fails.
                Directory.SetCurrentDirectory(previous);
            }
        }

        /// <summary>
        /// The image sits on a child object, so the tests can tell whether the root moves or only
        /// the image.
        /// </summary>
        private static (GameObject, Image) CursorObject()
        {
            GameObject cursor = Root("Cursor");
            var image = new GameObject("Cursor Image", cursor.transform).AddComponent<Image>();
            return (cursor, image);
        }

        [Fact]
        public void InputSystemCursorShowsItsImageAtTheMouseThenTheTouchAndHidesTheSystemCursor()
        {
            // The mouse position is set before the component exists, so the first frame already
            // reads it.
            Input.mousePosition = new Vector3(300, 200);
            var (cursor, image) = CursorObject();
            var cursorBase = cursor.AddComponent<GameCursorInputSystemBase>();
            // The system cursor starts visible, so the assertion that follows shows the component
            // hid it.
            Cursor.visible = true;
            Engine.Frame(0.1f);
            Assert.True(image.enabled);
            Assert.False(Cursor.visible);
            Assert.Equal(new Vector3(300, 200, 0), image.transform.position);
            // A touch at another point must override the mouse for both the stored pixel position
            // and the image.
            Touchscreen.Touch(new Vector2(500, 100));
            Engine.Frame(0.1f);
            Assert.Equal(new Vector2(500, 100), cursorBase.mousePixelPosition);
            Assert.Equal(new Vector3(500, 100, 0), image.transform.position);
        }

        [Fact]
        public void LegacyCursorMovesItsWholeObjectToTheMouse()
        {
            var (cursor, image) = CursorObject();
            cursor.AddComponent<GameCursorLegacyInputBase>();
            // Two frames at different positions show the cursor follows the current position and
            // not the first one.
            Input.mousePosition = new Vector3(40, 60);
            Engine.Frame(0.1f);
            Input.mousePosition = new Vector3(70, 90);
            Engine.Frame(0.1f);
            // For the legacy cursor, the root object moves, not just the child image.
            Assert.Equal(new Vector3(70, 90, 0), cursor.transform.position);
            Assert.True(image.enabled);
        }

        [Fact]
        public void PressHandlerFiresOnClickAndOpensLinks()
        {
            var handler = Root("Press").AddComponent<PressHandler>();
            int presses = 0;
            handler.OnPress.AddListener(() => presses++);
            // A pointer-down event alone must not fire OnPress; only a click does.
            handler.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(null));
            Assert.Equal(0, presses);
            handler.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            Assert.Equal(1, presses);
            handler.OpenLink("https://studio.example/");
            // The harness records opened URLs in the log with the prefix "url: open".
            Assert.Contains("url: open https://studio.example/", log);
        }

        [Fact]
        public void SingletonFindsItsObjectAgainAfterItIsDestroyed()
        {
            var first = Root("First").AddComponent<SingletonProbe>();
            Assert.Same(first, SingletonProbe.Instance);
            // After the first object is destroyed, Instance must return the new object, not the
            // old one.
            UnityEngine.Object.Destroy(first.gameObject);
            var second = Root("Second").AddComponent<SingletonProbe>();
            Assert.Same(second, SingletonProbe.Instance);
        }

        [Fact]
        public void BoolPreferencesSurviveARestart()
        {
            // A key that has never been stored returns the given default.
            Assert.True(PlayerPrefs.GetBool("Screenshaking", true));
            PlayerPrefs.SetBool("Screenshaking", false);
            // From a different persistentDataPath the stored value is not seen, which shows it is
            // kept in storage under that path.
            Application.persistentDataPath = Path.Combine(dataDirectory, "elsewhere");
            Assert.True(PlayerPrefs.GetBool("Screenshaking", true));
            Application.persistentDataPath = dataDirectory;
            Assert.False(PlayerPrefs.GetBool("Screenshaking", true));
        }

        [Fact]
        public void WebGLDestroyRemovesItsObjectOnlyInWebGL()
        {
            // This object is created while the platform is not yet WebGL, so it must survive.
            GameObject kept = Root("Kept");
            kept.AddComponent<WebGLDestroy>();
            Application.platform = RuntimePlatform.WebGLPlayer;
            GameObject gone = Root("Gone");
            gone.AddComponent<WebGLDestroy>();
            // Unity's bool conversion is false for a destroyed object, so these lines check which
            // object was removed.
            Assert.True(kept);
            Assert.False(gone);
        }

        [Fact]
        public void WebGLRerouteOverridesOnlyTheDirectionsItHolds()
        {
            var up = Root("Up").AddComponent<Button>();
            var down = Root("Down").AddComponent<Button>();
            var left = Root("Left").AddComponent<Button>();
            // The object is built while inactive, so the Button navigation and the reroute fields
            // are set before activation lets the reroute act.
            GameObject Rerouted(bool webGL)
            {
                Application.platform = webGL ? RuntimePlatform.WebGLPlayer : RuntimePlatform.LinuxPlayer;
                var go = new GameObject("Rerouted", null);
                go.SetActive(false);
                var button = go.AddComponent<Button>();
                button.navigation = new Navigation { selectOnLeft = left };
                var reroute = go.AddComponent<WebGLReroute>();
                reroute.upNavigation = up;
                reroute.downNavigation = down;
                go.SetActive(true);
                return go;
            }

            // On a non-WebGL platform, the navigation keeps its unset up link.
            Navigation other = Rerouted(false).GetComponent<Button>().navigation;
            Assert.Null(other.selectOnUp);
            Navigation web = Rerouted(true).GetComponent<Button>().navigation;
            Assert.Same(up, web.selectOnUp);
            Assert.Same(down, web.selectOnDown);
            // Left keeps its earlier value and right stays unset, because only up and down are
            // overridden.
            Assert.Same(left, web.selectOnLeft);
            Assert.Null(web.selectOnRight);
        }

        /// <summary>
        /// An empty component that hosts the tween calls, so deactivating its object can stop them.
        /// </summary>
        public class MonoBehaviourProbe : MonoBehaviour { }
        /// <summary>
        /// The smallest SingletonBehaviour subclass, used to test how Instance is looked up.
        /// </summary>
        public class SingletonProbe : SingletonBehaviour<SingletonProbe> { }
    }
}
