/*
 * Checks the player's and animals' abilities by sending text commands through Program.Run,
 * advancing time with Engine.Run or Engine.Frame, and then asserting on transforms, animator
 * parameters, ability flags and saved PlayerPrefs. Most tests start from LoadGame, which returns
 * the scene's Player. Others build a small scene by hand inside a Scene callback using Scenes.New.
 * Abilities are reached through GetAbility and tuned through their public fields before the
 * command that uses them runs. Axes and NearLog are the shared setup: one feeds movement input,
 * the other places the player facing the track's log.
 */
using System.Linq;
using LANRIDOR;
using UnityEngine;
using Xunit;

/// <summary>Jobs 15 to 29: the player's and the animals' abilities, in the host's Game scene.</summary>
public class PlayerTests : GameTest
{
    static void Axes(float x, float y)
    {
        // Formatting with the invariant culture writes a value such as 0.5 as "0.5", not "0,5", so
        // the command text does not depend on the host machine's culture.
        Program.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "axes {0} {1}", x, y));
    }

    /// <summary>The player before the log obstacle on the track, facing it.</summary>
    static Player NearLog(float yaw = 0)
    {
        var player = LoadGame();
        // At z 17.5 the player stands 2.5 units short of the obstacle, which WorldTests finds at z
        // 20 with its end point at z 23.
        player.transform.position = new Vector3(0, 0, 17.5f);
        player.transform.eulerAngles = new Vector3(0, yaw, 0);
        // Runs 0.05 seconds so the new pose has been through a frame before the test acts on it.
        Engine.Run(0.05f);
        return player;
    }

    /// <summary>
    /// Each case gives the x and y axes and the distance expected over about one second. Forward
    /// input covers 3 units and backward covers 0.9. Diagonal input covers 2.12, which is 3 divided
    /// by the square root of 2.
    /// </summary>
    [Theory]
    [InlineData(0, 1, 3)]
    [InlineData(0, -1, 0.9)]
    [InlineData(1, 1, 2.12)]
    public void InputAxesWalkAndTurnThePlayer(float x, float y, float distance)
    {
        var player = LoadGame();
        var model = player.animator.transform;
        Axes(x, y);
        float walked = 0;
        var last = player.transform.position;
        // 61 frames of 1/60 s add up to just over one second. Summing each frame's step counts the
        // full path length even while the player turns.
        for (int i = 0; i < 61; i++)
        {
            Engine.Frame(1 / 60f);
            walked += Vector3.Distance(last, player.transform.position);
            last = player.transform.position;
        }

        // The range allows the walk to fall 10% short, for speeding up at the start, and to run 1%
        // over.
        Assert.InRange(walked, distance * 0.9f, distance * 1.01f);
        // The expected yaw is x·90 divided by the input's length. For (1,1) that is 90 / 1.414 ≈
        // 63.6 degrees, and for x of 0 it is 0. The player may lag up to 10 degrees behind but may
        // not pass the target by more than 1.
        Assert.InRange(player.transform.eulerAngles.y, x * 90 / Mathf.Sqrt(x * x + y * y) - 10, x * 90 / Mathf.Sqrt(x * x + y * y) + 1);
        // The "rotate" parameter is the normalised x input: 0.707 for (1,1) and 0 for straight
        // input.
        Assert.Equal(x / Mathf.Sqrt(x * x + y * y), player.animator.GetFloat("rotate"), 3);
        Assert.Equal(y > 0, player.animator.GetFloat("moveForward") > 0);
        // Only sideways input moves the animated model off its local x of 0.
        Assert.Equal(x != 0, model.localPosition.x != 0);
    }

    [Fact]
    public void TiltedPlayerTurnsUprightOnTheGroundAndClimbsSlopesSlower()
    {
        var player = LoadGame();
        // A body tilted 20 degrees in x and 30 in z must end fully upright within one second.
        player.transform.eulerAngles = new Vector3(20, 0, 30);
        Engine.Run(1);
        Assert.InRange(player.transform.eulerAngles.x, 0, 0.1f);
        Assert.Equal(0, player.transform.eulerAngles.z);

        var move = player.GetAbility<MoveAbility>();
        // With rotateToGround off and a kinematic body, the −45 degree pitch is kept. Forward
        // input then climbs along it and covers 1.5 units in 1.01 s, half of the 3 units of a flat
        // walk.
        move.rotateToGround = false;
        player.rb.isKinematic = true;
        player.transform.eulerAngles = new Vector3(-45, 0, 0);
        Axes(0, 1);
        Engine.Run(1.01f);
        Assert.InRange(Vector3.Distance(Vector3.zero, player.transform.position), 1.49f, 1.51f);
    }

    [Fact]
    public void TopDownPlayerMovesRelativeToTheCameraThatFollowsTheTrack()
    {
        Player player = null;
        Transform camera = null;
        // Builds by hand a camera yawed 90 degrees and a track along +x from 0 to 10. The track's
        // camera points sit at x −5 and 5, and the player has gravity off and a TopDownMoveAbility
        // with speed 3.
        Scene(() =>
        {
            camera = Scenes.New("Camera", null, Vector3.zero, typeof(Camera), typeof(TopDownCamera)).transform;
            camera.tag = "MainCamera";
            camera.eulerAngles = new Vector3(60, 90, 0);
            var track = Scenes.New("Track", null, Vector3.zero, typeof(Track)).GetComponent<Track>();
            track.startPoint = Scenes.New("Start", track.transform, Vector3.zero).transform;
            track.endPoint = Scenes.New("End", track.transform, new Vector3(10, 0, 0)).transform;
            track.cameraStartPoint = Scenes.New("Camera start", track.transform, new Vector3(-5, 10, 0)).transform;
            track.cameraEndPoint = Scenes.New("Camera end", track.transform, new Vector3(5, 10, 0)).transform;
            track.cameraStartPoint.eulerAngles = track.cameraEndPoint.eulerAngles = new Vector3(60, 90, 0);
            track.finishLine = Scenes.New("Finish", track.transform, Vector3.zero);
            player = Scenes.New("Player", null, Vector3.zero, typeof(Player), typeof(Rigidbody), typeof(Animator)).GetComponent<Player>();
            player.rb = player.GetComponent<Rigidbody>();
            player.rb.useGravity = false;
            player.animator = player.GetComponent<Animator>();
            Scenes.New("Move", player.transform, Vector3.zero, typeof(TopDownMoveAbility)).GetComponent<TopDownMoveAbility>().moveSpeed = 3;
        });
        // With the camera yawed 90 degrees, forward input sends the player along +x: about 3 units
        // in one second, with z unchanged. The camera is expected between x −4 and −2, on the
        // track's camera line from −5 to 5 rather than at its own start of 0.
        Axes(0, 1);
        Engine.Run(1);

        Assert.InRange(player.transform.position.x, 2.6f, 3.1f);
        Assert.InRange(player.transform.position.z, -0.01f, 0.01f);
        Assert.InRange(Vector3.Angle(player.transform.forward, Vector3.right), 0, 1);
        Assert.InRange(camera.position.x, -4, -2);
        Assert.InRange(camera.eulerAngles.y, 80, 90.1f);
    }

    [Fact]
    public void SprintSpeedsUpAndDrainsEnduranceUntilItRunsOut()
    {
        var player = LoadGame();
        var move = player.GetAbility<MoveAbility>();
        var sprint = player.GetAbility<SprintAbility>();
        var endurance = player.GetAbility<Endurance>();
        // With regeneration off, every endurance change below comes only from sprinting.
        endurance.regenRate = 0;
        Program.Run("sprint on");
        // Sprinting alone multiplies speed by 1.5. One second of it takes endurance from 100 to
        // 80.
        Assert.Equal(1.5f, move.speedMultiplyer);
        Engine.Run(1.01f);
        Assert.Equal(80, endurance.Value, 1);

        endurance.Value = 4.7f;
        // At 4.7 endurance the multiplier is 0.75, which is the sprint's 1.5 times the
        // low-endurance 0.5.
        Assert.Equal(0.75f, move.speedMultiplyer);
        Engine.Run(1.01f);
        // Once endurance runs out, sprint switches itself off and disables its button, leaving
        // only the low-endurance 0.5. A later "sprint off" changes nothing.
        Assert.False(sprint.active);
        Assert.False(sprint.button.interactable);
        Assert.Equal(0.5f, move.speedMultiplyer);
        Program.Run("sprint off");
        Assert.Equal(0.5f, move.speedMultiplyer);
    }

    [Fact]
    public void EnduranceRegeneratesAndHalvesSpeedBelowItsLowValue()
    {
        var player = LoadGame();
        var move = player.GetAbility<MoveAbility>();
        var endurance = player.GetAbility<Endurance>();
        // Endurance goes from 10 to 5, and at 5 the multiplier is already halved.
        endurance.Value = 10;
        endurance.Value = 5;
        Assert.Equal(0.5f, move.speedMultiplyer);
        // Regeneration takes 5 to 6 within 0.105 s.
        Engine.Run(0.105f);
        Assert.Equal(6, endurance.Value, 1);

        // Values are clamped to the range 0 to 100: 300 is stored as 100 with a full bar, and −5
        // is stored as 0 with an empty bar.
        endurance.Value = 300;
        Assert.Equal(100, endurance.Value);
        Assert.Equal(1, move.speedMultiplyer);
        Assert.Equal(1, endurance.statBar.FillAmount);
        endurance.Value = -5;
        Assert.Equal(0, endurance.Value);
        Assert.Equal(0, endurance.statBar.FillAmount);
    }

    [Fact]
    public void JumpFollowsTheCurvesWhileWalkingWaits()
    {
        var player = LoadGame();
        var move = player.GetAbility<MoveAbility>();
        Program.Run("jump");
        // A jump costs 10 endurance from the full 100.
        Assert.Equal(90, player.GetAbility<Endurance>().Value);
        Assert.True(player.animator.GetBool("jump"));
        // Half a second in, walking is off and the player is between 1 and 1.5 units up, following
        // the jump's height curve.
        Engine.Run(0.5f);
        Assert.False(move.active);
        Assert.InRange(player.transform.position.y, 1, 1.5f);

        // By 1.2 s the jump has landed 3 to 3.6 units ahead, back at height 0, and walking is
        // active again.
        Engine.Run(0.7f);
        Assert.True(move.active);
        Assert.InRange(player.transform.position.z, 3, 3.6f);
        Assert.InRange(player.transform.position.y, -0.01f, 0.01f);
        Engine.Run(1);
        // With no input, the position must not drift at all after landing.
        var still = player.transform.position;
        Engine.Run(1);
        Assert.Equal(still, player.transform.position);
    }

    /// <summary>
    /// Each case names the climb's animator bool and its length in seconds.
    /// </summary>
    [Theory]
    [InlineData("climb", 3)]
    [InlineData("sprintClimb", 1)]
    [InlineData("walkUp", 1)]
    public void ClimbsOntoTheObstacleInTheTrigger(string animation, float duration)
    {
        var player = NearLog();
        var climb = player.GetAbility<ClimbAbility>();
        // Picks the ClimbAbility entry point whose name matches the case's animation.
        System.Action act = animation == "climb" ? climb.Act : animation == "sprintClimb" ? (System.Action)climb.SprintAct : climb.WalkUpAct;
        act();
        // Half a frame, so that the climb's last frame comes a little short of its end, as in play.
        Engine.Frame(1 / 120f);

        Assert.True(player.animator.GetBool(animation));
        // Halfway through the climb, the body is kinematic and walking is paused.
        Engine.Run(duration / 2);
        Assert.False(player.GetAbility<MoveAbility>().active);
        Assert.True(player.rb.isKinematic);
        // After the full length plus 0.1 s, the player is at the obstacle's z of 20, with walking
        // and physics restored.
        Engine.Run(duration / 2 + 0.1f);
        Assert.Equal(20, player.transform.position.z, 1);
        Assert.True(player.GetAbility<MoveAbility>().active);
        Assert.False(player.rb.isKinematic);
        Engine.Run(1);
        // A second later the player rests at height 2, the obstacle's top.
        Assert.Equal(2, player.transform.position.y, 2);

        // A second climb while one runs takes over, and the body is free again at its end.
        act();
        act();
        // One full length plus 0.1 s after the second call is enough for everything to be
        // released.
        Engine.Run(duration + 0.1f);
        Assert.False(player.rb.isKinematic);
        Assert.True(player.GetAbility<MoveAbility>().active);
    }

    [Fact]
    public void OverjumpsOntoTheObstacleAndOnToItsEnd()
    {
        var player = NearLog();
        // Calling Act twice in a row must still give a single overjump that finishes on schedule.
        player.GetAbility<OverjumpAbility>().Act();
        player.GetAbility<OverjumpAbility>().Act();
        Assert.True(player.animator.GetBool("overjump"));
        Engine.Run(0.25f);
        // At 0.25 s the player is 1 unit up and at z 18.75, halfway from 17.5 to the log at 20.
        Assert.Equal(new Vector3(0, 1, 18.75f), player.transform.position);
        Engine.Run(0.9f);
        // By 1.15 s the player stands at the obstacle's end point (0, 0, 23), with walking and
        // physics back.
        Assert.Equal(new Vector3(0, 0, 23), player.transform.position);
        Assert.True(player.GetAbility<MoveAbility>().active);
        Assert.False(player.rb.isKinematic);
    }

    /// <summary>
    /// Each case gives the parkour type, the player's yaw, the forward axis, and the animator bool
    /// expected. A Climb with forward input becomes sprintClimb. A Climb at yaw 70 falls back to a
    /// plain jump, while an Overjump still works at yaw 50.
    /// </summary>
    [Theory]
    [InlineData(ActionParkour.Type.Climb, 0, 0, "climb")]
    [InlineData(ActionParkour.Type.Climb, 0, 1, "sprintClimb")]
    [InlineData(ActionParkour.Type.Jump, 0, 0, "jump")]
    [InlineData(ActionParkour.Type.Overjump, 50, 0, "overjump")]
    [InlineData(ActionParkour.Type.WalkUp, 0, 0, "walkUp")]
    [InlineData(ActionParkour.Type.Climb, 70, 0, "jump")]
    public void ActionButtonPicksTheParkourByItsTypeAndTheFacing(ActionParkour.Type type, float yaw, float forward, string animation)
    {
        var player = NearLog(yaw);
        // The scene has a single ActionParkour, so retyping it lets every case reuse the same log.
        Object.FindObjectOfType<ActionParkour>().type = type;
        Axes(0, forward);
        // One frame passes so the forward axis has been read before the action button is pressed.
        Engine.Frame(1 / 60f);
        Program.Run("action");
        Assert.True(player.animator.GetBool(animation));
        // Every parkour choice must leave endurance between 60 and 70.
        Assert.InRange(player.GetAbility<Endurance>().Value, 60, 70);
    }

    [Fact]
    public void ActionButtonJumpsWithoutParkourAndNeedsEndurance()
    {
        var player = LoadGame();
        var action = player.GetAbility<ActionAbility>();
        var endurance = player.GetAbility<Endurance>();
        Program.Run("action");
        Assert.True(player.animator.GetBool("jump"));
        // With no parkour in reach, the action button jumps, and that jump takes endurance from
        // 100 to 60.
        Assert.Equal(60, endurance.Value);

        Engine.Run(1.2f);
        endurance.regenRate = 0;
        // At 29, below the 40 the jump took, the button is disabled within a frame.
        endurance.Value = 29;
        Engine.Frame(1 / 60f);
        Assert.False(action.buttons[0].interactable);
        // The bool is cleared by hand so that a refused Act shows up as "jump" staying false.
        player.animator.SetBool("jump", false);
        action.Act();
        Assert.False(player.animator.GetBool("jump"));
        // A refused action leaves endurance untouched.
        Assert.Equal(29, endurance.Value);
    }

    [Fact]
    public void ActionIsFreeForAnAnimalWithoutEndurance()
    {
        ActionAbility action = null;
        Scene(() =>
        {
            // The animal has no Endurance component, and the button starts disabled.
            var animal = Scenes.New("Animal", null, Vector3.zero, typeof(Animal), typeof(Rigidbody), typeof(Animator)).GetComponent<Animal>();
            animal.rb = animal.GetComponent<Rigidbody>();
            animal.rb.useGravity = false;
            animal.animator = animal.GetComponent<Animator>();
            Scenes.New("Move", animal.transform, Vector3.zero, typeof(MoveAbility));
            var jump = Scenes.New("Jump", animal.transform, Vector3.zero, typeof(JumpAbility)).GetComponent<JumpAbility>();
            // Single-key curves hold a constant value of 1 for the whole jump.
            jump.heightCurve = jump.lengthCurve = new AnimationCurve(new Keyframe(0, 1));
            action = Scenes.New("Action", animal.transform, Vector3.zero, typeof(ActionAbility)).GetComponent<ActionAbility>();
            action.trigger = Scenes.New("Trigger", animal.transform, Vector3.zero, typeof(PlayerTriggerCollider)).GetComponent<PlayerTriggerCollider>();
            action.buttons = new[] { Scenes.Add<UnityEngine.UI.Button>("Action", null) };
            action.buttons[0].interactable = false;
        });
        Engine.Frame(1 / 60f);
        // Without endurance, the button is enabled after one frame.
        Assert.True(action.buttons[0].interactable);
        action.Act();
        Assert.True(action.animal.animator.GetBool("jump"));
    }

    /// <summary>
    /// Each case gives the enemy prefab, the score it pays, and the matching kill task.
    /// </summary>
    [Theory]
    [InlineData("Deer", 25, TaskType.KillPeacefulAnimal)]
    [InlineData("Wolf", 50, TaskType.KillPredator)]
    [InlineData("Bear", 100, TaskType.KillBoss)]
    public void AttackKillsTheEnemyAndPaysByItsKind(string prefab, int reward, TaskType task)
    {
        var player = LoadGame();
        // The first mission task is replaced with this enemy's kill task, so the kill moves
        // currentTask to 1.
        Mission.Instance.tasks[0] = new Task(task, 0);
        Mission.Instance.tasks[0].Activate();
        var attack = player.GetAbility<AttackAbility>();
        var enemy = Spawned(prefab).GetComponent<Health>();
        var endurance = player.GetAbility<Endurance>();
        StepTo(player, enemy);
        // The cost is set after stepping up to the enemy. The first hit then removes 10 health,
        // sets a 0.3 s move delay, shows the enemy's health bar, and takes endurance from 100 to
        // 92.
        attack.enduranceCost = 8;
        Program.Run("attack");
        Assert.Equal(enemy.maxValue - 10, enemy.Value);
        Assert.True(attack.enemyHealthBar.gameObject.activeSelf);
        Assert.Equal(0.3f, player.GetAbility<MoveAbility>().delay, 3);
        Assert.Equal(92, endurance.Value);

        // Below the cost the attack is refused.
        endurance.Value = 7;
        Program.Run("attack");
        Assert.Equal(enemy.maxValue - 10, enemy.Value);
        Assert.Equal(7, endurance.Value);
        endurance.Value = 100;

        // A damage of 100 kills in one hit, which pays the reward into "scores" and advances the
        // mission.
        attack.damage = 100;
        Program.Run("attack");
        Assert.Equal(reward, PlayerPrefs.GetInt("scores"));
        Assert.Equal(1, Mission.Instance.currentTask);
        Engine.Frame(1 / 60f);
        // The enemy becomes null only after a frame passes, because Unity destroys objects at the
        // end of the frame.
        Assert.False(enemy);
        Engine.Run(3);
        // The enemy's health bar is hidden again within 3 s.
        Assert.False(attack.enemyHealthBar.gameObject.activeSelf);
    }

    [Fact]
    public void SuperAttackCostsEnduranceAndStartsTheCooldown()
    {
        var player = LoadGame();
        var super = player.GetAbility<SuperAttackAbility>();
        var bear = Spawned("Bear").GetComponent<Health>();
        // A destroyed animal stays in the trigger's list before the bear.
        StepTo(player, Spawned("Deer"));
        Object.Destroy(Spawned("Deer").gameObject);
        Engine.Frame(1 / 60f);
        StepTo(player, bear);
        // Standing next to the bear shows the super attack button.
        Assert.True(super.button.gameObject.activeSelf);
        super.level = 1;
        Program.Run("super");
        // At level 1 the super attack leaves the bear at 25 health and costs 25 endurance.
        Assert.Equal(25, bear.Value);
        Assert.Equal(75, player.GetAbility<Endurance>().Value, 0);
        Assert.False(super.button.interactable);
        Engine.Run(5);
        // Halfway through the cooldown the button's fill is about 0.5. The button is usable again
        // after about 10 s.
        Assert.InRange(super.button.GetComponentInChildren<UnityEngine.UI.Image>().fillAmount, 0.45f, 0.55f);
        Engine.Run(5.1f);
        Assert.True(super.button.interactable);

        // Deactivating the plain attack also switches the super attack off and hides its button
        // within a frame.
        player.GetAbility<AttackAbility>().AddDeactivator(player);
        Engine.Frame(1 / 60f);
        Assert.False(super.active);
        Assert.False(super.button.gameObject.activeSelf);
    }

    [Fact]
    public void EatingFinishesTheFoodRaisesStatsAndPaysForSpecialFood()
    {
        var player = LoadGame();
        var health = player.GetAbility<Health>();
        var satiety = player.GetAbility<Satiety>();
        // Health loses 50 and satiety starts at 10, so the meal's restoring effect is visible.
        health.ApplyDamage(50, false);
        satiety.Value = 10;
        var food = Spawned("Golden berry");
        StepTo(player, food);
        var eat = player.GetAbility<EatAbility>();
        Assert.True(eat.active);
        Program.Run("eat");
        // Eating takes about one second. At 0.5 s, progress is near 0.5, and the UI progress fill
        // shows the same value.
        Engine.Run(0.5f);
        Assert.InRange(eat.food.progress, 0.4f, 0.6f);
        Assert.Equal(eat.food.progress, UIController.Instance.progressFill.fillAmount);
        Assert.True(UIController.Instance.progressPanel.activeSelf);

        // By 1.1 s the golden berry is gone. It paid 200 points and advanced the mission, and it
        // raised health to 100 and satiety to between 99 and 100.
        Engine.Run(0.6f);
        Assert.False(food);
        Assert.Equal(200, PlayerPrefs.GetInt("scores"));
        Assert.Equal(1, Mission.Instance.currentTask);
        Assert.InRange(health.Value, 100, 100);
        Assert.InRange(satiety.Value, 99, 100);
        Assert.False(eat.active);
        Engine.Run(1);
        // The progress panel hides itself within a second after the meal.
        Assert.False(UIController.Instance.progressPanel.activeSelf);
    }

    [Fact]
    public void FlyingTurnsGravityOffFliesForwardAndFollowsTheGround()
    {
        var player = LoadGame();
        var fly = player.GetAbility<FlyAbility>();
        // The fly button appears after a short run once the game has loaded.
        Engine.Run(0.05f);
        Assert.True(fly.flyButton.activeSelf);
        // Flying turns gravity off, pauses walking and jumping, and swaps the fly button for the
        // controls and the land button.
        Program.Run("fly on");
        Assert.False(player.rb.useGravity);
        Assert.False(player.GetAbility<MoveAbility>().active);
        Assert.False(player.GetAbility<JumpAbility>().active);
        Assert.True(fly.controls.activeSelf);
        Assert.True(fly.landButton.activeSelf);
        Assert.False(fly.flyButton.activeSelf);

        // Holding "up" with forward input for one second reaches a height of 2.5 to 3.1 and hides
        // the land button.
        Program.Run("up on");
        Axes(0, 1);
        Engine.Run(1);
        Assert.True(player.transform.position.z > 0.5f);
        Assert.InRange(player.transform.position.y, 2.5f, 3.1f);
        Assert.False(fly.landButton.activeSelf);

        // Input of (1,−1) turns the player to a yaw of 75 to 90, and the land button shows again.
        Axes(1, -1);
        Engine.Run(0.95f);
        Assert.InRange(player.transform.eulerAngles.y, 75, 90);
        Assert.True(fly.landButton.activeSelf);
        // Landing restores gravity and walking and brings back the fly button.
        Program.Run("fly off");
        Assert.True(player.rb.useGravity);
        Assert.True(player.GetAbility<MoveAbility>().active);
        Assert.True(fly.flyButton.activeSelf);
    }

    [Fact]
    public void TheSavedModelIsShownAndAnimatesTheAnimal()
    {
        // The model choice is saved before loading so the game reads it at startup.
        PlayerPrefs.SetInt("CustomizeModelAbilitySelected", 1);
        var player = LoadGame();
        var models = player.GetAbility<CustomizeModelAbility>().animators;
        Assert.False(models[0].gameObject.activeSelf);
        Assert.True(models[1].gameObject.activeSelf);
        // The chosen model's Animator becomes the player's animator.
        Assert.Same(models[1], player.animator);
    }

    [Fact]
    public void SatietyFallsEachTickAndBarsShowTheirFill()
    {
        var satiety = LoadGame().GetAbility<Satiety>();
        // Satiety loses 1 per second from 100, and its bar fill is value divided by 100.
        Engine.Run(1.01f);
        Assert.Equal(99, satiety.Value, 1);
        Assert.Equal(0.99f, satiety.statBar.FillAmount, 2);
    }

    [Fact]
    public void TiledBarScalesItsTilesByTheFill()
    {
        Bar bar = null;
        Scene(() =>
        {
            bar = Scenes.Add<Bar>("Bar", null);
            bar.type = Bar.Type.Tiled;
            bar.onTiles = Scenes.Add<UnityEngine.UI.Image>("Tiles", bar.transform);
            bar.onTiles.rectTransform.sizeDelta = new Vector2(200, 20);
        });
        // A fill of 3 on a tiled image that is 200 by 20 leaves it 60 wide.
        bar.Fill = 3;
        Assert.Equal(60, bar.onTiles.rectTransform.sizeDelta.x);
    }

    [Fact]
    public void TheTriggerPassesEntersAndExitsToTheAbilities()
    {
        var player = LoadGame();
        var trigger = Object.FindObjectOfType<PlayerTriggerCollider>();
        var food = Spawned("Berry");
        StepTo(player, food);
        // Entering the trigger adds the food to the collider list and hands it to EatAbility.
        Assert.Contains(food.gameObject, trigger.collidedObjects);
        Assert.Same(food.GetComponent<Food>(), player.GetAbility<EatAbility>().food);

        // Stepping back 5 units leaves the trigger, which drops the food and switches eating off.
        player.transform.position -= Vector3.forward * 5;
        Engine.Run(0.05f);
        Assert.DoesNotContain(food.gameObject, trigger.collidedObjects);
        Assert.False(player.GetAbility<EatAbility>().active);
    }

    /// <summary>
    /// Builds a bare ActiveAbility on an Animal, with a loose GameObject to use as an activator and
    /// deactivator.
    /// </summary>
    [Fact]
    public void OneDeactivatorOutweighsActivatorsAndDestroyedActivatorsDrop()
    {
        ActiveAbility ability = null;
        GameObject item = null;
        Scene(() =>
        {
            var animal = Scenes.New("Animal", null, Vector3.zero, typeof(Animal));
            ability = Scenes.New("Ability", animal.transform, Vector3.zero, typeof(ActiveAbility)).GetComponent<ActiveAbility>();
            item = new GameObject("Item");
        });
        Engine.Frame(1 / 60f);
        // With no activators, the ability starts inactive.
        Assert.False(ability.active);
        ability.AddActivator(item);
        ability.AddActivator(ability);
        Assert.True(ability.active);
        // A single deactivator outweighs two activators.
        ability.AddDeactivator(item);
        Assert.False(ability.active);
        ability.RemoveDeactivator(item);
        ability.RemoveActivator(ability);
        Assert.True(ability.active);

        // Destroying the last activator removes it from the count once time passes, which leaves
        // the ability inactive.
        Object.Destroy(item);
        Engine.Run(0.05f);
        Assert.False(ability.active);
    }
}
