/*
 * Each test seeds PlayerPrefs before LoadGame, so the scene starts from those saved values. It
 * then advances play time with Engine.Frame or Engine.Run and presses controls by name through
 * Program.Run. Finally it checks the state, time scale, panels, saved keys and texts that
 * GameManager and MissionManager expose. Log captures what a call writes, so ad and URL calls are
 * checked only by their messages. Shown finds a panel by the printed name of its GameState.
 */
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1 to 14: the game flow through the host's Game scene and its controls.</summary>
public class GameFlowTests : GameTest
{
    static GameManager Manager { get { return GameManager.Instance; } }

    /// <summary>
    /// Reports whether the first object of the panel with that state name is active. First throws
    /// if no panel's state prints as the given name, so the name must match a GameState member
    /// exactly.
    /// </summary>
    static bool Shown(string panel)
    {
        return Manager.panels.First(p => p.state.ToString() == panel).gameObjects[0].activeSelf;
    }

    [Fact]
    public void StartsTheSavedLevelClampedAndTurnsTheOthersOff()
    {
        // A saved index of 5 is past the last level. The asserts expect it to be clamped to index
        // 1, which the log and the mission UI then call Level 2.
        PlayerPrefs.SetInt("levelCurrent", 5);
        Player player = null;
        string log = Log(() => player = LoadGame());
        // The expected timer text 01:01 is the 61 s of play so far, written as minutes and
        // seconds.
        Engine.Frame(61);

        var levels = MissionManager.Instance.levels;
        Assert.Equal(1, MissionManager.Instance.currentLevel);
        Assert.False(levels[0].gameObject.activeSelf);
        Assert.True(levels[1].gameObject.activeSelf);
        // The search includes inactive children, so the switched-off level's track must have lost
        // every collider and animator, not just the active ones.
        Assert.Empty(levels[0].track.GetComponentsInChildren<Collider>(true));
        Assert.Empty(levels[0].track.GetComponentsInChildren<Animator>(true));
        Assert.Equal(new Vector3(50, 0, 0), player.transform.position);
        Assert.Equal(levels[1].tasks[0].name, MissionManager.Instance.missionName.text);
        Assert.Equal("01:01", MissionManager.Instance.timer.text);
        Assert.Contains("Start Level 2", log);
    }

    [Fact]
    public void EatingKillingAndTheFinishCompleteTheTasksInTurn()
    {
        var player = LoadGame();
        var banner = MissionManager.Instance.missionName;
        Assert.Equal("Eat 1 times", banner.text);

        // Tasks complete in the order they are listed: the banner moves to killing only after the
        // eat, and to the finish only after the attack.
        StepTo(player, Spawned("Berry"));
        Assert.True(Program.Run("eat"));
        // The banner is read only after 1.2 s of play here, whereas after the attack below it is
        // checked at once.
        Engine.Run(1.2f);
        Assert.Equal("Kill 1 peaceful animals", banner.text);

        StepTo(player, Spawned("Deer"));
        Program.Run("attack");
        Assert.Equal("Reach the finish", banner.text);

        // The player is placed one unit past the end point, and the win is checked only after one
        // 1/60 s frame has run.
        player.transform.position = Track.Instance.endPoint.position + Vector3.forward;
        Engine.Frame(1 / 60f);
        Assert.Equal(GameManager.GameState.Win, Manager.state);
    }

    [Theory]
    [InlineData(50, 0, 3, 300, 3)]
    [InlineData(80, 0, 2, 150, 2)]
    [InlineData(110, 2, 1, 100, 2)]
    public void WinGivesStarsAndPointsByTheTime(float seconds, int bestBefore, int stars, int points, int bestAfter)
    {
        // In the 80 s row, the saved 10 points plus 150 give 160 and Buy(10) leaves 150. With no
        // saved best, 2 stars become the best. The 110 s row earns 1 star but keeps the saved 2,
        // so the best is the higher of the two.
        PlayerPrefs.SetInt("scores", 10);
        PlayerPrefs.SetInt("levelStars0", bestBefore);
        LoadGame();
        Engine.Frame(seconds);
        // All three task types are completed at once to reach the win without playing. The log of
        // this call is where the ad message must appear.
        string log = Log(() =>
        {
            Mission.Progress(TaskType.Eat, 1);
            Mission.Progress(TaskType.KillPeacefulAnimal, 1);
            Mission.Progress(TaskType.CompleteTrack, 1);
        });

        Assert.Equal(GameManager.GameState.Win, Manager.state);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("no ad shown for \"win\"", log);
        Assert.Equal(10 + points, PlayerPrefs.GetInt("scores"));
        Assert.Equal((10 + points).ToString(), UIController.Instance.moneyText.text);
        Assert.True(Manager.Buy(10));
        Assert.Equal(points, PlayerPrefs.GetInt("scores"));
        Assert.Equal(bestAfter, PlayerPrefs.GetInt("levelStars0"));
        Assert.Equal(stars, Manager.starsEnabled.Count(s => s.activeSelf));
        Assert.Equal(3 - stars, Manager.starsDisabled.Count(s => s.activeSelf));
        var missionStats = Object.FindObjectOfType<MissionStats>();
        Assert.Equal(points.ToString(), missionStats.gainedText.text);
        // For 80 s the time text must start with 00:01:20, and StartsWith lets anything follow it.
        Assert.StartsWith("00:0" + (int)(seconds / 60) + ":" + (int)(seconds % 60), missionStats.timeText.text);
    }

    [Fact]
    public void TimeUpLosesAndStopsTime()
    {
        LoadGame();
        // The first level is lost exactly at 120 s: after 119 s it is still in play, and one more
        // second loses it.
        Engine.Frame(119);
        Assert.Equal(GameManager.GameState.Game, Manager.state);
        Engine.Frame(1);
        Assert.Equal(GameManager.GameState.Lose, Manager.state);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("Lose"));
    }

    [Fact]
    public void GeneratedMissionHasOneAvailableTaskSizedByDifficulty()
    {
        PlayerPrefs.SetInt("levelCurrent", 1);
        // A saved difficulty of 9 is expected to give a single task of difficulty 3 whose goal is
        // 1 or 2.
        PlayerPrefs.SetInt("difficulty", 9);
        LoadGame();

        var task = Assert.Single(Mission.Instance.tasks);
        Assert.Contains(task.type, MissionManager.Instance.availableTasks);
        Assert.Equal(3, task.difficulty);
        Assert.InRange(task.neededProgress, 1, 2);
        Assert.Equal(task.name, MissionManager.Instance.missionName.text);
    }

    [Fact]
    public void FreePlayCountsNoProgress()
    {
        // MissionsMode 0 turns missions off, so progress is refused and the task index stays at 0.
        PlayerPrefs.SetInt("MissionsMode", 0);
        LoadGame();

        Assert.Equal("Free play", MissionManager.Instance.pauseMissionName.text);
        Assert.False(Mission.Progress(TaskType.Eat, 1));
        Assert.Equal(0, Mission.Instance.currentTask);
    }

    [Fact]
    public void PanelButtonsSetTheStateTimeAndPanels()
    {
        LoadGame();
        string log = Log(() => Program.Run("pause on"));
        Assert.Contains("no ad shown for \"pause\"", log);
        Assert.Equal(GameManager.GameState.Pause, Manager.state);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("Pause"));
        Assert.False(Shown("Game"));

        // Closing the shop or the map after pausing goes back to the Game panel with time running,
        // not back to Pause.
        foreach (var button in new[] { "shop", "map" })
        {
            Program.Run(button + " on");
            Assert.Equal(0, Time.timeScale);
            Assert.True(Shown(button == "shop" ? "Shop" : "Map"));
            Program.Run(button + " off");
            Assert.Equal(1, Time.timeScale);
            Assert.True(Shown("Game"));
        }

        Manager.SetGameState(GameManager.GameState.Tutorial);
        // Time is stopped by hand so the test shows that leaving the tutorial restores it to 1.
        Time.timeScale = 0;
        Manager.ExitTutorial();
        Assert.Equal(GameManager.GameState.Game, Manager.state);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SceneButtonsLoadTheLevelsAndTheMenu()
    {
        LoadGame();
        Program.Run("pause on");
        // Next from the first level saves index 1, loads it as Level 2, and resumes the time that
        // the pause stopped.
        Program.Run("next");
        Assert.Equal(1, PlayerPrefs.GetInt("levelCurrent"));
        Assert.Equal("Level 2", Mission.Instance.name);
        Assert.Equal(1, Time.timeScale);

        string log = Log(() => Program.Run("restart"));
        Assert.Contains("Replay Level 2", log);
        Assert.Equal("Level 2", Mission.Instance.name);

        Program.Run("menu");
        // The menu scene load takes effect only after a frame, and that load is what turns the
        // manager off.
        Engine.Frame(1 / 60f);
        Assert.Equal(0, Application.loadedLevel);
        Assert.False(Manager.enabled);
    }

    [Fact]
    public void MoneyIsSavedAndShownAndBuyingPastTheBalanceChangesNothing()
    {
        LoadGame();
        // The 100 added and the 50 rewarded are both saved to scores, 150 in all, so buying 120
        // leaves 30.
        Manager.AddMoney(100);
        Manager.Reward(50);
        Assert.Equal(150, PlayerPrefs.GetInt("scores"));
        Assert.True(Manager.Buy(120));
        Assert.Equal("30", UIController.Instance.moneyText.text);

        // 31 is one past the balance of 30, so the purchase fails, nothing is taken and the
        // no-money panel opens.
        Assert.False(Manager.Buy(31));
        Assert.Equal(30, PlayerPrefs.GetInt("scores"));
        Assert.True(Manager.noMoneyPanel.activeSelf);
    }

    [Fact]
    public void ResetProgressRestartsTheMissionAndMakeChild()
    {
        var player = LoadGame();
        player.GetAbility<MakeChildAbility>().SetLevel(2);
        Mission.Progress(TaskType.Eat, 1);
        // Progress is saved under a key built from the mission's name, here Level 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Mission_Level 1_progress"));

        Program.Run("reset");
        Assert.Equal(0, PlayerPrefs.GetInt("Mission_Level 1_progress"));
        Assert.Equal(0, player.GetAbility<MakeChildAbility>().level);

        Mission.Progress(TaskType.KillPeacefulAnimal, 1);
        MissionManager.Instance.Reset();
        Assert.Equal(1, Mission.Instance.currentTask);
        Assert.Equal("Kill 1 peaceful animals", MissionManager.Instance.missionName.text);
    }

    [Fact]
    public void DeathLosesAndResurrectBringsTheGameBack()
    {
        var health = LoadGame().GetAbility<Health>();
        // The asserts expect 100 damage to be reported as true, and the death alone to switch the
        // state to Lose.
        Assert.True(health.ApplyDamage(100, true));
        Assert.Equal(GameManager.GameState.Lose, Manager.state);

        Program.Run("resurrect");
        Assert.Equal(GameManager.GameState.Game, Manager.state);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(health.maxValue, health.Value);
    }

    [Fact]
    public void MessagesFadeOutOverASecondAfterThree()
    {
        LoadGame();
        Manager.ShowInfo("Hello");
        Assert.Equal("Hello", Manager.infoText.text);
        // Messages hold for 3 s and then fade over 1 s. So at 3.5 s both texts are near half
        // alpha, and by 4.1 s the info text is almost gone while the banner is exactly 0.
        Engine.Run(3.5f);
        Assert.InRange(Manager.infoText.color.a, 0.3f, 0.7f);
        Assert.InRange(MissionManager.Instance.missionName.color.a, 0.3f, 0.7f);
        Engine.Run(0.6f);
        Assert.True(Manager.infoText.color.a < 0.05f);
        Assert.Equal(0, MissionManager.Instance.missionName.color.a);
    }

    [Fact]
    public void OpensTheUrlAndPlaysTheSound()
    {
        LoadGame();
        // Opening the URL is checked only through the log, which must contain the address.
        Assert.Contains("https://example.com/game", Log(() => Manager.OpenGameURL("https://example.com/game")));
        Manager.SoundPlay("Sound effects");
        Assert.True(Manager.soundEffects.isPlaying);
    }

    [Fact]
    public void ShopTabsAndBuyingALevelAndASkin()
    {
        var player = LoadGame();
        Manager.AddMoney(1000);
        Program.Run("shop on");
        var shop = Scenes.shop;
        Assert.True(shop.tabs[0].panel.activeSelf);
        Program.Run("tab 1");
        Assert.False(shop.tabs[0].panel.activeSelf);
        Assert.Same(shop.activeTabSprite, shop.tabs[1].button.sprite);

        // One attack upgrade is expected to raise damage to 20 and light the first of the three
        // bar segments.
        Program.Run("upgrade");
        var attack = player.GetAbility<AttackAbility>();
        Assert.Equal(1, attack.level);
        Assert.Equal(20, attack.damage);
        Assert.Equal(new[] { true, false, false }, Scenes.abilitiesShop.bar.childsBgs.Select(c => c.activeSelf));

        Program.Run("skin 1");
        // From 1000, the upgrade and the skin together cost 600. Buying skin 1 again after
        // switching back to skin 0 leaves 400, so a skin already owned is only selected, not paid
        // for again.
        Assert.Equal(400, PlayerPrefs.GetInt("scores"));
        Assert.True(Scenes.skinsShop.marks[1].activeSelf);
        Assert.Same(player.GetAbility<CustomizeModelAbility>().animators[1], player.animator);
        Program.Run("skin 0");
        Program.Run("skin 1");
        Assert.Equal(400, PlayerPrefs.GetInt("scores"));
    }
}
