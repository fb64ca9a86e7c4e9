/*
 * Turns one-line text commands into simulated player input and plain-text snapshots of a running
 * game. Launch resets the world: prefs, the static car registers, the random seed, the scenes and
 * a few start frames. After that, Execute splits each line into a verb and an argument and hands
 * it to a handler. Input handlers (tap, left, right, key) advance frames themselves through
 * Driver; wait passes its seconds to Driver.Run, and screen and world only read scene objects. An
 * exception from a command is logged and swallowed, so the session goes on with the next line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using PrireRel.Account;
using PrireRel.Road;
using PrireRel.Loot;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    // The player's commands, one a line, as the host program reads them (tests drive the same code).
    public class Commands
    {
        // Frames run after the loader scene is loaded, before the first command.
        public const int StartFrames = 10;

        /// <summary>
        /// Set only by the "quit" command and never cleared, so the caller checks it after each
        /// Execute.
        /// </summary>
        public bool Quit { get; private set; }

        // Fresh world: PlayerPrefs from prefsPath, Random seeded, every scene registered, the loader scene loaded.
        public static void Launch(string prefsPath, int? seed = null)
        {
            Driver.Reset(prefsPath);
            // The game's own static registers of cars start empty, as in a new app.
            Car.allCars.Clear();
            CopCar.allCopCars.Clear();
            // Without a seed the generator is left as it is, so two launches need not produce the
            // same world.
            if (seed.HasValue)
            {
                UnityEngine.Random.InitState(seed.Value);
            }
            SceneBuilders.RegisterAll();
            Driver.LoadScene(SceneBuilders.LoaderScene);
            // Runs StartFrames (10) frames so the loader scene's start-up code has run before the
            // first Execute.
            for (int i = 0; i < StartFrames; i++)
            {
                Driver.Frame();
            }
        }

        // Runs one command line and returns what it prints (empty when nothing).
        public string Execute(string line)
        {
            // A null line counts as empty; trimming keeps outer spaces out of the verb and
            // argument.
            line = (line ?? string.Empty).Trim();
            if (line.Length == 0)
            {
                return string.Empty;
            }

            // Splits at the first space, so "wait  1.5" gives verb "wait" and argument "1.5" after
            // the second trim. Verbs match case-sensitively, so "Tap" is an unknown command.
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();

            try
            {
                switch (verb)
                {
                    case "tap":
                        return Tap(arg);
                    case "left":
                        return Steer(-1f, arg);
                    case "right":
                        return Steer(1f, arg);
                    case "key":
                        return Key(arg);
                    case "wait":
                        return Wait(arg);
                    case "screen":
                        return arg.Length == 0 ? Screen() : Error("screen takes no argument");
                    case "world":
                        return arg.Length == 0 ? World() : Error("world takes no argument");
                    case "quit":
                        Quit = true;
                        return string.Empty;
                    default:
                        return Error("unknown command '" + verb + "'");
                }
            }
            catch (Exception e)
            {
                // The engine would log a script's exception and carry on with the next frame.
                Debug.LogException(e);
                // After a logged exception the command prints nothing, the same as a success.
                return string.Empty;
            }
        }

        /// <summary>
        /// Every error ends in a newline, like each line that Screen and World print.
        /// </summary>
        static string Error(string message)
        {
            return "error: " + message + "\n";
        }

        string Tap(string name)
        {
            if (name.Length == 0)
            {
                return Error("tap needs a name");
            }

            // Buttons are searched before toggles. The first match that is active, enabled and
            // interactable wins, so with duplicate names the result depends on the order
            // FindObjectsOfType returns.
            foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>())
            {
                if (button.gameObject.name == name && button.isActiveAndEnabled && button.interactable)
                {
                    Pointer.Click(() => button.onClick.Invoke());
                    return string.Empty;
                }
            }

            // A toggle is clicked the same way: it flips.
            foreach (var toggle in UnityEngine.Object.FindObjectsOfType<Toggle>())
            {
                if (toggle.gameObject.name == name && toggle.isActiveAndEnabled && toggle.interactable)
                {
                    Pointer.Click(() => toggle.isOn = !toggle.isOn);
                    return string.Empty;
                }
            }

            // A matching toggle also returns empty output, so this error means neither a button
            // nor a toggle matched.
            return Error("no active button named '" + name + "'");
        }

        /// <summary>
        /// Value is -1 for left and +1 for right; the axis is held for exactly one frame.
        /// </summary>
        string Steer(float value, string arg)
        {
            if (arg.Length != 0)
            {
                return Error("left/right take no argument");
            }
            Driver.SetAxis("Horizontal", value);
            // The finally block puts the axis back to 0 even if the frame throws, so steering is
            // not left held into the next command after Execute logs the exception.
            try
            {
                Driver.Frame();
            }
            finally
            {
                Driver.SetAxis("Horizontal", 0f);
            }
            return string.Empty;
        }

        string Key(string name)
        {
            KeyCode key;
            // Parsing ignores case, so "a" gives KeyCode.A. Enum.TryParse also accepts numeric
            // strings such as "9999", and IsDefined rejects those that name no key.
            if (name.Length == 0 || !Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
            {
                return Error("unknown key '" + name + "'");
            }
            // Down in one frame, up in the next, as on a device.
            Driver.PressKey(key);
            Driver.Frame();
            Driver.Frame();
            return string.Empty;
        }

        string Wait(string arg)
        {
            float seconds;
            // Invariant culture makes "0.5" parse whatever the machine's locale. An empty or
            // non-numeric argument, or a negative number, prints the error.
            if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
            {
                return Error("wait needs seconds");
            }
            Driver.Run(seconds);
            return string.Empty;
        }

        string Screen()
        {
            var output = new StringBuilder();
            // The first line is always the active scene, e.g. "scene: _GameScene".
            output.Append("scene: ").Append(SceneManager.GetActiveScene().name).Append('\n');

            // A submenu or popup is on screen while activated (its object stays active when its panel closes).
            foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                var submenu = behaviour as UISubmenu;
                var popup = behaviour as IPopup;
                // When a behaviour is a UISubmenu, its own flag decides and the IPopup flag is not
                // consulted.
                bool shown = submenu != null ? submenu.IsActivated : popup != null && popup.IsActivated;
                if (shown)
                {
                    output.Append('[').Append(behaviour.gameObject.name).Append("]\n");
                }
            }

            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
                {
                    // Carriage returns are dropped before newlines become spaces, so "\r\n" turns
                    // into one space and each label stays on one output line.
                    output.Append(text.gameObject.name).Append(": ")
                        .Append(text.text.Replace("\r", string.Empty).Replace('\n', ' ')).Append('\n');
                }
            }

            output.Append(PlayerLine()).Append('\n');
            return output.ToString();
        }

        static string PlayerLine()
        {
            var account = UnityEngine.Object.FindObjectOfType<PlayerAccount>();
            // Prints "-" for coins when the scene has no PlayerAccount.
            string coins = account != null ? account.CoinsTotal.Value.ToString(CultureInfo.InvariantCulture) : "-";

            PlayerCar car = CurrentPlayerCar();
            if (car == null)
            {
                // With no player car, every field except coins is "-".
                return "player: score=- coins=" + coins + " lives=- fuel=- lane=- alive=- perks=-";
            }

            // The lane is "-" when the car has no controller or the controller has no lane.
            var lane = car.CarController != null ? car.CarController.MovementLane : null;
            var perks = new List<string>();
            if (car.MagnetPerkController.IsPowerupActual) perks.Add("Magnet");
            if (car.TankPerkController.IsPowerupActual) perks.Add("Shield");
            if (car.DoubleCoinPerkController.IsPowerupActual) perks.Add("DoubleCoin");
            // Nitro and poison are read by reflection as collections; a perk counts as present
            // when its collection is non-empty, and a missing or non-collection member counts as
            // none.
            if (CountOf(car, "nitroPerks") > 0) perks.Add("Nitro");
            if (CountOf(car, "poisonPerks") > 0) perks.Add("Poison");

            // Example: "player: score=120 coins=35 lives=2 fuel=… lane=1 alive=true
            // perks=Magnet,Nitro". Lives come through Member, and Convert.ToString turns a null
            // there into an empty string.
            return "player: score=" + car.Score.ToString(CultureInfo.InvariantCulture)
                + " coins=" + coins
                + " lives=" + Convert.ToString(Member(car, "LivesCount"), CultureInfo.InvariantCulture)
                + " fuel=" + car.Benzin.ToString(CultureInfo.InvariantCulture)
                + " lane=" + (lane != null ? lane.id.ToString(CultureInfo.InvariantCulture) : "-")
                + " alive=" + (car.IsAlive ? "true" : "false")
                + " perks=" + (perks.Count > 0 ? string.Join(",", perks) : "none");
        }

        // The car the world manager drives; read without its lazy spawn.
        static PlayerCar CurrentPlayerCar()
        {
            // If the manager is missing or its field is null, falls back to any PlayerCar in the
            // scene.
            var world = UnityEngine.Object.FindObjectOfType<WorldManager>();
            if (world != null)
            {
                var car = Member(world, "_currentPlayerCar") as PlayerCar;
                if (car != null)
                {
                    return car;
                }
            }
            return UnityEngine.Object.FindObjectOfType<PlayerCar>();
        }

        /// <summary>
        /// Walks from the runtime type up through its base types, checking fields before properties
        /// at each level. DeclaredOnly is needed because a lookup on a derived type does not return
        /// private members declared in its bases. Returns null when nothing matches.
        /// </summary>
        static object Member(object target, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field.GetValue(target);
                }
                var property = type.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property.GetValue(target);
                }
            }
            return null;
        }

        static int CountOf(object target, string name)
        {
            // Anything that is not an ICollection, including null, counts as zero.
            var list = Member(target, name) as System.Collections.ICollection;
            return list != null ? list.Count : 0;
        }

        string World()
        {
            var player = CurrentPlayerCar();
            var rows = new List<string>();

            // Rows are grouped by kind (road blocks, then cars, then loot); inside a group they
            // follow the order FindObjectsOfType returns.
            foreach (var block in UnityEngine.Object.FindObjectsOfType<RoadBlock>())
            {
                rows.Add(Row("RoadBlock", block));
            }
            foreach (var car in UnityEngine.Object.FindObjectsOfType<Car>())
            {
                // Reference comparison with the car from CurrentPlayerCar; every other Car, cop
                // cars included, prints as "Car".
                rows.Add(Row(car == player ? "PlayerCar" : "Car", car));
            }
            foreach (var loot in UnityEngine.Object.FindObjectsOfType<LootItem>())
            {
                rows.Add(Row("LootItem", loot));
            }

            var output = new StringBuilder();
            foreach (var row in rows)
            {
                output.Append(row).Append('\n');
            }
            return output.ToString();
        }

        static string Row(string kind, Component item)
        {
            var position = item.transform.position;
            // Example: "Car Cop_1 1.50 -3.25". Only x and y are printed, each with two decimals
            // and a dot separator.
            return kind + " " + item.gameObject.name + " "
                + position.x.ToString("0.00", CultureInfo.InvariantCulture) + " "
                + position.y.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
