using System;
using System.Globalization;
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: starts at scene 0 as the engine does, then turns one typed command a line into the
/// input or the button press that the on-screen control gives, and prints the game's status.
/// </summary>
public static class Program
{
    public const string Help = "commands: axes X Y | wait SECONDS | attack | super | eat | jump | action | sprint on|off | fly on|off | up on|off | pause on|off | shop on|off | map on|off | tab N | upgrade | skin N | restart | next | menu | play | resurrect | reset | url TEXT | sound NAME | set NAME N | look | screen | status | help | quit";

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame(1 / 60f);
        Console.WriteLine(Help);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (!Run(line))
            {
                Console.WriteLine(Help);
            }
            Console.WriteLine(Status());
        }
    }

    /// <summary>Runs one command; false for an unknown command or a wrong argument.</summary>
    public static bool Run(string line)
    {
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        var numbers = new float[Math.Max(words.Length - 1, 0)];
        bool numeric = words.Length > 1;
        for (int i = 1; i < words.Length; i++)
        {
            numeric &= float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i - 1]);
        }
        bool on = words.Length == 2 && words[1] == "on";
        bool onOff = on || words.Length == 2 && words[1] == "off";
        // The command with the form of its arguments: "wait N", "axes N N", "fly on|off".
        string form = words.Length == 0 ? "" : words[0] + (onOff ? " on|off" : numeric ? string.Concat(Enumerable.Repeat(" N", numbers.Length)) : words.Length > 1 ? " ?" : "");
        int index = numeric && numbers[0] == (int)numbers[0] ? (int)numbers[0] : -1;
        bool inGame = Application.loadedLevel == 1;
        var player = Player.Instance;
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
        switch (form)
        {
            case "axes N N":
                Input.SetAxis("Horizontal", numbers[0]);
                Input.SetAxis("Vertical", numbers[1]);
                return true;
            case "wait N":
                return numbers[0] >= 0 && Do(() => Engine.Run(numbers[0]));
            case "attack":
                return inGame && Press(player.GetAbility<AttackAbility>());
            case "super":
                return inGame && Press(player.GetAbility<SuperAttackAbility>());
            case "eat":
                return inGame && Press(player.GetAbility<EatAbility>());
            case "jump":
                return inGame && Press(player.GetAbility<JumpAbility>());
            case "action":
                return inGame && Press(player.GetAbility<ActionAbility>().buttons[0], player.GetAbility<ActionAbility>().Act);
            case "sprint on|off":
                // A hold button: pressing and releasing it reach the ability even while it is greyed.
                var sprint = player.GetAbility<SprintAbility>();
                return inGame && Do(on ? (Action)sprint.Enable : sprint.Disable);
            case "fly on|off":
                var fly = player.GetAbility<FlyAbility>();
                return inGame && Press((on ? fly.flyButton : fly.landButton).GetComponent<Button>(), on ? (Action)fly.Activate : fly.Deactivate);
            case "up on|off":
                return inGame && Do(() => player.GetAbility<FlyAbility>().Up(on));
            case "pause on|off":
                return inGame && Do(() => Scenes.gameManager.ButtonPause(on));
            case "shop on|off":
                return Do(() => Scenes.gameManager.ButtonShop(on));
            case "map on|off":
                return inGame && Do(() => Scenes.gameManager.ButtonMap(on));
            case "tab N":
                return index >= 0 && index < Scenes.shop.tabs.Length && Do(() => Scenes.shop.SelectTab(index));
            case "upgrade":
                return Do(Scenes.abilitiesShop.Buy);
            case "skin N":
                return index >= 0 && index < Scenes.skinsShop.prices.Length && Do(() => Scenes.skinsShop.Buy(index));
            case "restart":
                return inGame && Load(Scenes.gameManager.ButtonRestart);
            case "next":
                return inGame && Load(Scenes.gameManager.ButtonNextLevel);
            case "menu":
                return inGame && Load(Scenes.gameManager.ButtonMainMenu);
            case "play":
                // The menu's level button.
                return !inGame && Load(() => Application.LoadLevel("Game"));
            case "resurrect":
                return inGame && Do(Scenes.gameManager.Resurrect);
            case "reset":
                return Do(Scenes.gameManager.ResetProgress);
            case "url ?":
                return Do(() => Scenes.gameManager.OpenGameURL(rest));
            case "sound ?":
                return Do(() => { Scenes.gameManager.SoundPlay(rest); Console.WriteLine(rest + " plays."); });
            case "set ?":
                // The saved settings that the full game's menu writes, such as MissionsMode and difficulty.
                int value;
                return words.Length == 3 && int.TryParse(words[2], out value) && Do(() => PlayerPrefs.SetInt(words[1], value));
            case "look":
                return inGame && Do(Look);
            case "screen":
                Show(Scenes.gameManager.transform, "");
                return true;
            case "status":
            case "help":
                return true;
        }
        return false;
    }

    /// <summary>As the engine does, an exception thrown by a handler goes to the log and the game goes on.</summary>
    static bool Do(Action handler)
    {
        try
        {
            handler();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return true;
    }

    /// <summary>A handler that loads a scene, then one frame, as at the start, so that the started scene shows.</summary>
    static bool Load(Action handler)
    {
        Do(handler);
        Engine.Frame(1 / 60f);
        return true;
    }

    /// <summary>The live objects that GamePrefabs spawned and the track's obstacles, nearest first.</summary>
    static void Look()
    {
        var from = Player.Instance.transform.position;
        var seen = GamePrefabs.Instance.items.SelectMany(i => i.container.Childs()).Concat(Track.Instance.GetComponentsInChildren<Obstacle>().Select(o => o.transform));
        foreach (var t in seen.Where(t => t).OrderBy(t => Vector3.Distance(t.position, from)))
        {
            Console.WriteLine("{0} at {1}, {2} m away", t.name, t.position, Vector3.Distance(t.position, from).ToString("0.0", CultureInfo.InvariantCulture));
        }
    }

    /// <summary>The canvas's active objects: a Text's text while shown, an Image's or a Bar's fill, a greyed Button.</summary>
    static void Show(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        var line = indent + t.name;
        var text = t.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text) && text.color.a > 0)
        {
            line += " \"" + text.text + "\"";
        }
        var image = t.GetComponent<Image>();
        if (image != null)
        {
            line += " fill=" + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
        }
        var bar = t.GetComponent<Bar>();
        if (bar != null)
        {
            line += " fill=" + bar.Fill;
        }
        var button = t.GetComponent<Button>();
        if (button != null && !button.interactable)
        {
            line += " (greyed)";
        }
        Console.WriteLine(line);
        foreach (var child in t.Childs())
        {
            Show(child, indent + "  ");
        }
    }

    static bool Press(ActiveAbility ability)
    {
        return Press(ability.button, ability.Act);
    }

    /// <summary>A button on the screen can be pressed only while it is shown and interactable.</summary>
    static bool Press(Button button, Action handler)
    {
        if (button.gameObject.activeInHierarchy && button.interactable)
        {
            Do(handler);
        }
        else
        {
            Console.WriteLine("The " + button.name + " button is not available now.");
        }
        return true;
    }

    public static string Status()
    {
        var player = Player.Instance;
        var missions = MissionManager.Instance;
        Func<StatAbility, string> stat = s => s == null ? "-" : s.Value.ToString("0.#", CultureInfo.InvariantCulture);
        return string.Format("[{0}] state={1} time={2} money={3} mission=\"{4}\" health={5} endurance={6} satiety={7} position={8}",
            Application.loadedLevel == 0 ? "Menu" : "Game", Scenes.gameManager.state, missions == null ? "-" : missions.timer.text,
            Scenes.gameManager.scores, missions == null ? "-" : missions.missionName.text, stat(player.GetAbility<Health>()),
            stat(player.GetAbility<Endurance>()), stat(player.GetAbility<Satiety>()), player.transform.position);
    }
}
