using System;
using System.Globalization;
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
    public const string Help = "commands: axes X Y | wait SECONDS | attack | super | eat | jump | action | sprint on|off | fly on|off | up on|off | pause on|off | shop on|off | map on|off | tab N | upgrade | skin N | restart | next | menu | play | resurrect | reset | status | help | quit";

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
        if (words.Length == 0)
        {
            return false;
        }
        string argument = words.Length > 1 ? words[1] : null;
        bool on = argument == "on";
        bool onOff = words.Length == 2 && (on || argument == "off");
        float x, y;
        int n;
        bool number = words.Length == 2 && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out x) && x >= 0;
        bool index = words.Length == 2 && int.TryParse(argument, out n) && n >= 0;
        var player = Player.Instance;
        bool inGame = Application.loadedLevel == 1;
        switch (words.Length == 1 ? words[0] : words[0] + " _")
        {
            case "axes _":
                if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    return false;
                }
                Input.SetAxis("Horizontal", x);
                Input.SetAxis("Vertical", y);
                return true;
            case "wait _":
                if (!number)
                {
                    return false;
                }
                Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                return true;
            case "attack":
                return inGame && Press(player.GetAbility<AttackAbility>().button, player.GetAbility<AttackAbility>().Act);
            case "super":
                return inGame && Press(player.GetAbility<SuperAttackAbility>().button, player.GetAbility<SuperAttackAbility>().Act);
            case "eat":
                return inGame && Press(player.GetAbility<EatAbility>().button, player.GetAbility<EatAbility>().Act);
            case "jump":
                return inGame && Press(player.GetAbility<JumpAbility>().button, player.GetAbility<JumpAbility>().Act);
            case "action":
                return inGame && Press(player.GetAbility<ActionAbility>().buttons[0], player.GetAbility<ActionAbility>().Act);
            case "sprint _":
                var sprint = player.GetAbility<SprintAbility>();
                // A hold button: pressing and releasing it reach the ability even while it is greyed.
                return inGame && onOff && Do(on ? (Action)sprint.Enable : sprint.Disable);
            case "fly _":
                var fly = player.GetAbility<FlyAbility>();
                return inGame && onOff && Press((on ? fly.flyButton : fly.landButton).GetComponent<Button>(), on ? (Action)fly.Activate : fly.Deactivate);
            case "up _":
                return inGame && onOff && Do(() => player.GetAbility<FlyAbility>().Up(on));
            case "pause _":
                return inGame && onOff && Do(() => Scenes.gameManager.ButtonPause(on));
            case "shop _":
                return onOff && Do(() => Scenes.gameManager.ButtonShop(on));
            case "map _":
                return inGame && onOff && Do(() => Scenes.gameManager.ButtonMap(on));
            case "tab _":
                return index && int.Parse(argument) < Scenes.shop.tabs.Length && Do(() => Scenes.shop.SelectTab(int.Parse(argument)));
            case "upgrade":
                return Do(Scenes.abilitiesShop.Buy);
            case "skin _":
                return index && int.Parse(argument) < Scenes.skinsShop.prices.Length && Do(() => Scenes.skinsShop.Buy(int.Parse(argument)));
            case "restart":
                return inGame && Do(Scenes.gameManager.ButtonRestart);
            case "next":
                return inGame && Do(Scenes.gameManager.ButtonNextLevel);
            case "menu":
                return inGame && Do(Scenes.gameManager.ButtonMainMenu);
            case "play":
                return !inGame && Do(() => Application.LoadLevel("Game"));
            case "resurrect":
                return inGame && Do(Scenes.gameManager.Resurrect);
            case "reset":
                return Do(Scenes.gameManager.ResetProgress);
            case "status":
            case "help":
                return true;
        }
        return false;
    }

    static bool Do(Action handler)
    {
        handler();
        return true;
    }

    /// <summary>A button on the screen can be pressed only while it is shown and interactable.</summary>
    static bool Press(Button button, Action handler)
    {
        if (button.gameObject.activeInHierarchy && button.interactable)
        {
            handler();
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
