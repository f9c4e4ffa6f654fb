using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using MideLix.Shipyard.Utilities;
using MideLix.Shipyard.Utilities.Extensions;

namespace MideLix.Shipyard.Example
{
    /// <summary>A game's cursors, each built on one of the library's bases.</summary>
    public class TouchCursor : GameCursorInputSystemBase { }
    public class MouseCursor : GameCursorLegacyInputBase { }

    /// <summary>
    /// Uses the Shipyard utilities as a studio game's scene would, on the Unity stand-in, and prints
    /// what each did: cursors, a link button, a tween, a screenshot and the WebGL-only scripts.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Application.logMessageReceived += (line, stack, type) => Console.WriteLine(line);
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            T AddCursor<T>(string name) where T : Component
            {
                var cursor = new GameObject(name, canvas.transform);
                new GameObject(name + " Image", cursor.transform).AddComponent<Image>();
                return cursor.AddComponent<T>();
            }
            Touchscreen.Touch(new Vector2(300, 200));
            Input.mousePosition = new Vector3(40, 60);
            TouchCursor touchCursor = AddCursor<TouchCursor>("Touch Cursor");
            MouseCursor mouseCursor = AddCursor<MouseCursor>("Mouse Cursor");
            Engine.Frame(0.1f);
            Touchscreen.Touch(new Vector2(500, 100));
            Input.mousePosition = new Vector3(70, 90);
            Engine.Frame(0.1f);
            Console.WriteLine($"touch cursor: touch at {touchCursor.mousePixelPosition}, image at {touchCursor.transform.GetChild(0).position}");
            Console.WriteLine($"mouse cursor: at {mouseCursor.transform.position}");

            var link = new GameObject("Website Link", canvas.transform).AddComponent<PressHandler>();
            link.OnPress.AddListener(() => link.OpenLink("https://studio.example/"));
            var press = new PointerEventData(null) { button = PointerEventData.InputButton.Left };
            link.GetComponent<IPointerDownHandler>().OnPointerDown(press);
            link.GetComponent<IPointerClickHandler>().OnPointerClick(press);

            Image panel = new GameObject("Panel", canvas.transform).AddComponent<Image>();
            panel.VectorTween(new Vector2(0, -300), Vector2.zero, 0.5f, v => panel.rectTransform.anchoredPosition = v);
            for (int i = 0; i < 3; i++)
            {
                Console.WriteLine($"panel: at {panel.rectTransform.anchoredPosition}");
                Engine.Run(0.25f, 0.05f);
            }

            ScreenshotTaker.TakeScreenshot(2);
            Menu(RuntimePlatform.LinuxPlayer);
            Menu(RuntimePlatform.WebGLPlayer);
        }

        /// <summary>A menu whose quit button a WebGL build drops, rerouting the play button past it.</summary>
        private static void Menu(RuntimePlatform platform)
        {
            Application.platform = platform;
            var menu = new GameObject("Menu");
            menu.SetActive(false);
            Button Item(string name) => new GameObject(name, menu.transform).AddComponent<Button>();
            Button play = Item("Play Button"), quit = Item("Quit Button"), credits = Item("Credits Button");
            quit.gameObject.AddComponent<WebGLDestroy>();
            play.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnDown = quit };
            play.gameObject.AddComponent<WebGLReroute>().downNavigation = credits;
            menu.SetActive(true);
            Console.WriteLine($"{platform}: quit button {(quit ? "kept" : "gone")}, play button's down navigation -> {play.navigation.selectOnDown.name}");
        }
    }
}
