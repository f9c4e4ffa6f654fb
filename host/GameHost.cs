using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Cinemachine;
using MideLix.VOTOV.Logic;

namespace MideLix.Host
{
    /// <summary>
    /// Does Unity's part for the game: sets up the player, loads the "Preloader" scene, drives
    /// frames and hands typed commands to the UI.
    /// </summary>
    public sealed class GameHost
    {
        public const float FrameTime = 1f / 30f;

        public bool Quitting { get; private set; }

        public GameHost(HostOptions options)
        {
            Engine.Reset();
            Application.persistentDataPath = options.DataDirectory;
            Directory.CreateDirectory(options.DataDirectory);
            Application.productName = "VOTOV";
            Application.platform = options.WebGLPage == null ? RuntimePlatform.LinuxPlayer : RuntimePlatform.WebGLPlayer;
            Application.absoluteURL = options.WebGLPage ?? string.Empty;
            if (options.Seed.HasValue) UnityEngine.Random.InitState(options.Seed.Value);
            Application.quitting += () => Quitting = true;
            Scenes.Register(options);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Preloader");
            Engine.Frame(FrameTime);
        }

        /// <summary>Runs one typed command; returns what it prints besides the log.</summary>
        public string Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return string.Empty;
            string argument = words.Length > 1 ? words[1].Trim() : null;
            switch (words[0])
            {
                case "click":
                    GameObject target = Find(argument);
                    var data = new PointerEventData(null) { button = PointerEventData.InputButton.Left };
                    Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
                    Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
                    break;
                case "enter":
                    Send<IPointerEnterHandler>(Find(argument), h => h.OnPointerEnter(new PointerEventData(null)));
                    break;
                case "exit":
                    Send<IPointerExitHandler>(Find(argument), h => h.OnPointerExit(new PointerEventData(null)));
                    break;
                case "touch":
                    float[] xy = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    Touchscreen.Touch(new Vector2(xy[0], xy[1]));
                    Input.mousePosition = new Vector3(xy[0], xy[1]);
                    break;
                case "wait":
                    Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture), FrameTime);
                    return string.Empty;
                case "show":
                    return Show(argument);
                case "quit":
                    Quitting = true;
                    return string.Empty;
                default:
                    throw new ArgumentException($"Unknown command '{words[0]}'. Commands: click NAME, enter NAME, exit NAME, touch X Y, wait SECONDS, show [NAME], quit");
            }
            Engine.Frame(FrameTime);
            return string.Empty;
        }

        /// <summary>The first active object of that name; where none has it, a number after the name
        /// picks one of several of the rest, counted from 1 in the order that show prints them.</summary>
        public static GameObject Find(string name)
        {
            List<GameObject> active = Engine.AllObjects().Where(go => go.activeInHierarchy).ToList();
            int split = name.LastIndexOf(' ');
            if (!active.Any(go => go.name == name) && split > 0 && int.TryParse(name.Substring(split + 1), out int number)
                && active.Where(go => go.name == name.Substring(0, split)).ElementAtOrDefault(number - 1) is GameObject numbered)
                return numbered;
            return active.FirstOrDefault(go => go.name == name) ?? throw new ArgumentException($"No active object named '{name}'");
        }

        /// <summary>As Unity's event system: the event goes to the nearest object, from the target
        /// up, that has a handler for it, and to every handler on that object.</summary>
        private static void Send<T>(GameObject target, Action<T> handle)
        {
            for (Transform t = target.transform; t; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>();
                if (handlers.Length == 0) continue;
                foreach (T handler in handlers) handle(handler);
                return;
            }
        }

        /// <summary>The active objects, under the named one or all: texts, buttons, sprites, the
        /// pawn's tile, the camera and the last animation triggered.</summary>
        public static string Show(string name)
        {
            IEnumerable<GameObject> objects = name == null ? Engine.AllObjects() : Engine.Hierarchy(Find(name));
            var sb = new StringBuilder();
            foreach (GameObject go in objects.Where(o => o.activeInHierarchy))
            {
                var parts = new List<string>();
                var text = go.GetComponent<TMP_Text>();
                if (text && text.text.Length > 0)
                    parts.Add("\"" + text.text.Substring(0, Math.Min(text.text.Length, text.maxVisibleCharacters)).Replace("\n", " / ") + "\"");
                if (go.name.EndsWith(" Label") && go.transform.parent.GetComponent<Button>()) continue;
                var selectable = go.GetComponent<Selectable>();
                if (selectable is Button)
                {
                    string label = go.transform.childCount > 0 && go.transform.GetChild(0).GetComponent<TMP_Text>() is TMP_Text l && l.text.Length > 0 ? $" \"{l.text}\"" : string.Empty;
                    parts.Add((selectable.interactable ? "button" : "button (not pressable)") + label);
                }
                var image = go.GetComponent<Image>();
                Sprite sprite = selectable && !selectable.interactable && selectable.spriteState.disabledSprite ? selectable.spriteState.disabledSprite : image ? image.sprite : null;
                if (sprite && (!image || image.enabled)) parts.Add($"sprite {sprite.name}");
                var spriteRenderer = go.GetComponent<SpriteRenderer>();
                if (spriteRenderer && spriteRenderer.enabled && spriteRenderer.sprite)
                    parts.Add($"sprite {spriteRenderer.sprite.name}" + (spriteRenderer.flipX ? " (flipped)" : string.Empty));
                var pawn = go.GetComponent<PlayerPawn>();
                if (pawn && pawn.currentTile) parts.Add($"on {pawn.currentTile.name}");
                var virtualCamera = go.GetComponent<CinemachineVirtualCamera>();
                if (virtualCamera)
                    parts.Add($"following {(virtualCamera.m_Follow ? virtualCamera.m_Follow.name : "nothing")}, noise {virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile?.name}");
                var animator = go.GetComponent<Animator>();
                if (animator && animator.lastTrigger != null) parts.Add($"animation {animator.lastTrigger}");
                if (parts.Count > 0) sb.AppendLine($"{go.name}: {string.Join(", ", parts)}");
            }
            return sb.ToString();
        }
    }
}
