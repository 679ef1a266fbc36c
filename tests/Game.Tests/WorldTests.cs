/*
 * Tests the world setup, camera and UI helpers. Each test builds its scene through LoadGame, a
 * Scene callback, or registered scenes loaded with SceneManager.LoadScene. It then drives mouse
 * and touch input through Input setters and time through Engine, and asserts on positions,
 * components and PlayerPrefs. Prefab supplies inactive templates that survive scene loads, and
 * StepReceiver counts animation event messages.
 */
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 30 to 42: the world, camera and UI helpers.</summary>
public class WorldTests : GameTest
{
    /// <summary>
    /// Sits on a child of the animated object. The animation event test expects an OnStep sent to
    /// the parent to reach it there.
    /// </summary>
    public class StepReceiver : MonoBehaviour
    {
        public int steps;

        void OnStep()
        {
            steps++;
        }
    }

    /// <summary>A prefab: an asset kept inactive, across scene loads.</summary>
    static GameObject Prefab(string name, params System.Type[] components)
    {
        // The inactive holder keeps the template from running, and DontDestroyOnLoad keeps it
        // alive through LoadScene. The returned child is active itself but inactive in the
        // hierarchy.
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        Object.DontDestroyOnLoad(holder);
        return Scenes.New(name, holder.transform, Vector3.zero, components);
    }

    [Fact]
    public void GamePrefabsRespawnADestroyedItemOnAFreePoint()
    {
        LoadGame();
        // The Deer item starts with one instance, placed on one of its spawn points.
        var item = GamePrefabs.Instance.items.First(i => i.name == "Deer");
        var deer = item.container.GetChild(0);
        var points = item.pointsContainer.Childs().Select(p => p.position).ToList();
        Assert.Single(item.container.Childs());
        Assert.Contains(deer.position, points);

        // After the deer is destroyed, a new one with Health appears within 0.1 s on a different
        // point.
        Object.Destroy(deer.gameObject);
        Engine.Run(0.1f);
        var respawned = Assert.Single(item.container.Childs());
        Assert.NotNull(respawned.GetComponent<Health>());
        Assert.Contains(respawned.position, points);
        Assert.NotEqual(deer.position, respawned.position);
        // Spawned items take their item's tag.
        Assert.Equal("food", Spawned("Berry").tag);
    }

    [Fact]
    public void GamePrefabsRespawnOnTheFreedPointWhenEveryPointIsUsed()
    {
        GamePrefabs.GameItem item = null;
        Scene(() =>
        {
            // The Rock item has a single spawn point at (0, 0, 1), so the first rock fills every
            // point there is.
            item = new GamePrefabs.GameItem { name = "Rock", tag = "", items = new[] { Prefab("Rock") }, keepCount = true };
            item.pointsContainer = Scenes.New("Points", null, Vector3.zero).transform;
            Scenes.New("Point", item.pointsContainer, Vector3.forward);
            Scenes.New("Game prefabs", null, Vector3.zero, typeof(GamePrefabs)).GetComponent<GamePrefabs>().items = new[] { item };
        });
        // Destroying that rock frees the point, and the replacement must appear on it.
        Object.Destroy(item.container.GetChild(0).gameObject);
        Engine.Run(0.1f);
        Assert.Equal(Vector3.forward, Assert.Single(item.container.Childs()).position);
    }

    [Fact]
    public void WorldInitCreatesItsPrefabsAndKeepsPersistentOnesOnce()
    {
        GameObject persistent = Prefab("Persistent"), plain = Prefab("Plain"), random = Prefab("Random");
        WorldInit init = null;
        Engine.AddScene("Menu", () => { });
        Engine.AddScene("World", () =>
        {
            init = new GameObject("World", typeof(WorldInit)).GetComponent<WorldInit>();
            // The null entry checks that an empty slot in prefabs is skipped without error.
            init.prefabs = new[] { plain, null };
            init.dontDestroyOnLoadPrefabs = new[] { persistent };
            init.randomSpawn = new[] { random };
        });
        // Scene index 1 is "World", because "Menu" was added first.
        SceneManager.LoadScene(1);
        Engine.Frame(1 / 60f);
        // After one frame, WorldInit has destroyed itself, and all three kinds of prefab have been
        // instantiated.
        Assert.False(init);
        foreach (var name in new[] { "Persistent(Clone)", "Plain(Clone)", "Random(Clone)" })
        {
            Assert.NotNull(GameObject.Find(name));
        }

        var kept = GameObject.Find("Persistent(Clone)");
        // The survivor is renamed so the test can tell it apart from any new clone after the
        // reload.
        kept.name = "Kept";
        SceneManager.LoadScene(1);
        // On reload, the persistent object survives and is not instantiated again, while the plain
        // prefab is created anew.
        Assert.True(kept);
        Assert.Null(GameObject.Find("Persistent(Clone)"));
        Assert.NotNull(GameObject.Find("Plain(Clone)"));
    }

    [Fact]
    public void CameraFollowsThePlayer()
    {
        var player = LoadGame();
        var camera = Camera.main.transform;
        // Turning the player to a yaw of 90 gives the camera both a distance and an angle to catch
        // up on.
        player.transform.eulerAngles = new Vector3(0, 90, 0);
        float before = Vector3.Distance(camera.position, player.transform.position);
        Engine.Run(1);
        // Within a second the camera closes more than half its distance and turns to a yaw of 70
        // to 90.
        Assert.True(Vector3.Distance(camera.position, player.transform.position) < before / 2);
        Assert.InRange(camera.eulerAngles.y, 70, 90);
    }

    [Fact]
    public void RandomTextureAppliesOneOfItsMaterials()
    {
        RandomTexture texture = null;
        var materials = new[] { new Material(), new Material() };
        Scene(() =>
        {
            var go = new GameObject("Rock", typeof(Renderer));
            texture = go.AddComponent<RandomTexture>();
            texture.materials = materials;
        });
        // The chosen material must be one of the list, and the renderer must show it.
        Assert.Contains(texture.appliedMaterial, materials);
        Assert.Same(texture.appliedMaterial, texture.GetComponent<Renderer>().material);
    }

    [Fact]
    public void RagdollsTakeTheModelsPoseAndAreReleased()
    {
        var ragdoll = Prefab("Ragdoll");
        // The ragdoll template is hips with a joint and a head 1 unit above. The model's own hips
        // and head sit at heights 1 and 1.5 above x 5.
        var hips = Scenes.New("Hips", ragdoll.transform, Vector3.zero, typeof(Rigidbody), typeof(CharacterJoint));
        Scenes.New("Head", hips.transform, Vector3.up, typeof(Rigidbody));
        RagdollLoader loader = null;
        Scene(() =>
        {
            loader = Scenes.New("Model", null, new Vector3(5, 0, 0), typeof(RagdollLoader)).GetComponent<RagdollLoader>();
            loader.ragdoll = ragdoll;
            Scenes.New("Head", Scenes.New("Hips", loader.transform, new Vector3(0, 1, 0)).transform, new Vector3(0, 0.5f, 0));
        });

        // A punch with force 10 at (5, 1, −1) hides the model. It copies the model's pose onto the
        // ragdoll, putting the head at (5, 1.5, 0), and gives the hips a velocity of 10 along +z,
        // away from the hit point.
        loader.PunchLoad(new Vector3(5, 1, -1), 10);
        Assert.False(loader.gameObject.activeSelf);
        var bodies = loader.newModel.GetComponentsInChildren<Rigidbody>();
        Assert.Equal(new Vector3(5, 1.5f, 0), bodies[1].transform.position);
        Assert.Equal(new Vector3(0, 0, 10), bodies[0].velocity);

        var helper = new RagdollHelper(loader.newModel);
        // A new RagdollHelper leaves the bodies kinematic, with gravity off and constraints set.
        // TurnOn releases all three.
        Assert.True(bodies.All(b => b.isKinematic && !b.useGravity && b.constraints != RigidbodyConstraints.None));
        helper.TurnOn(new Vector3(5, 1, -1), 1000);
        Assert.True(bodies.All(b => !b.isKinematic && b.useGravity && b.constraints == RigidbodyConstraints.None));
        Assert.Equal(19.8f, bodies[0].velocity.z, 2);
        Engine.Run(0.1f);
        // After 0.1 s the hips are falling.
        Assert.True(bodies[0].velocity.y < 0);
        helper.TurnOn();
        var heights = bodies.Select(b => b.transform.position.y).ToArray();
        Engine.Run(0.5f);
        // Once turned on with no force, both bodies drop the same distance in 0.5 s.
        Assert.Equal(heights[0] - bodies[0].transform.position.y, heights[1] - bodies[1].transform.position.y, 3);

        loader.gameObject.SetActive(true);
        // An explosion at the model's foot pushes the hips upward instead of along z.
        loader.ExplosionLoad(new Vector3(5, 0, 0), 1000);
        Assert.Equal(19.8f, loader.newModel.GetComponentsInChildren<Rigidbody>()[0].velocity.y, 2);
    }

    [Fact]
    public void MecanimHelperResetsBoolsAndSendsEventsAfterTheirDelay()
    {
        Animator animator = null;
        StepReceiver receiver = null;
        Scene(() =>
        {
            animator = new GameObject("Deer", typeof(Animator)).GetComponent<Animator>();
            receiver = Scenes.New("Legs", animator.transform, Vector3.zero, typeof(StepReceiver)).GetComponent<StepReceiver>();
        });
        // "run" is set for a short time and cleared within 0.2 s. "idle" is set to false for 0.5 s
        // and then turns true.
        MecanimHelper.SetFinitAnimation(animator, "run");
        MecanimHelper.SetFinitAnimation(animator, "idle", false, 0.5f);
        // The OnStep event fires once between 0.2 and 0.6 s, matching its 0.3 s delay.
        MecanimHelper.SetAnimationEvent(new AnimationEvent { go = animator.gameObject, functionName = "OnStep", delay = 0.3f });
        Assert.True(animator.GetBool("run"));
        Assert.False(animator.GetBool("idle"));
        Engine.Run(0.2f);
        Assert.False(animator.GetBool("run"));
        Assert.Equal(0, receiver.steps);
        Engine.Run(0.4f);
        Assert.True(animator.GetBool("idle"));
        Assert.Equal(1, receiver.steps);
    }

    /// <summary>
    /// Each case gives the frame time, the expected grade, and the fixed step. Running at 20 frames
    /// per second raises the grade to 1 with a 0.03 s step, while 60 frames per second keeps grade
    /// 0 with 0.02.
    /// </summary>
    [Theory]
    [InlineData(1 / 20f, 1, 0.03f)]
    [InlineData(1 / 60f, 0, 0.02f)]
    public void PerformanceCheckerRaisesTheGradeOnASlowRun(float frame, int grade, float fixedDeltaTime)
    {
        Scene(() => new GameObject("Checker", typeof(PerfomanceChecker)));
        // The loop feeds 15 seconds of frames at the case's frame time.
        for (float t = 0; t < 15; t += frame)
        {
            Engine.Frame(frame);
        }
        Assert.Equal(grade, PerfomanceChecker.PerfomanceGrade);
        // The grade is also saved to PlayerPrefs.
        Assert.Equal(grade, PlayerPrefs.GetInt("PerfomanceGrade"));
        Assert.Equal(fixedDeltaTime, Time.fixedDeltaTime);
    }

    [Fact]
    public void MenuShowsTheSavedVolumes()
    {
        // Only the sound volume is saved, so the music slider shows its default of 1.
        PlayerPrefs.SetFloat("soundVolume", 0.3f);
        Scenes.Register();
        SceneManager.LoadScene(0);
        var settings = Object.FindObjectOfType<SettingsManager>();
        Assert.Same(settings, SettingsManager.Instance);
        Assert.Equal(0.3f, settings.soundSlider.value);
        Assert.Equal(1, settings.musicSlider.value);
    }

    [Fact]
    public void ScrollViewScrollsByItems()
    {
        ScrollViewHelper helper = null;
        Scene(() =>
        {
            var scroll = Scenes.Add<ScrollRect>("Scroll", null);
            scroll.content = Scenes.Add<RectTransform>("Content", scroll.transform);
            var items = Scenes.Add<RectTransform>("Items", scroll.content);
            // The strip holds 12 items for the helper to step through.
            for (int i = 0; i < 12; i++)
            {
                Scenes.Add<RectTransform>("Item", items);
            }
            helper = scroll.gameObject.AddComponent<ScrollViewHelper>();
        });
        Engine.Frame(1 / 60f);
        var scrollRect = helper.GetComponent<ScrollRect>();
        // One step right moves the position to about 0.25. Two steps left stop at 0 rather than
        // going past it.
        helper.ScrollRight();
        Engine.Run(0.1f);
        Assert.InRange(scrollRect.horizontalNormalizedPosition, 0.24f, 0.25f);
        helper.ScrollLeft();
        helper.ScrollLeft();
        Engine.Run(0.1f);
        Assert.InRange(scrollRect.horizontalNormalizedPosition, 0, 0.01f);
    }

    [Fact]
    public void PinchZoomScalesTheMapWithTwoTouches()
    {
        PinchZoom zoom = null;
        Scene(() =>
        {
            zoom = Scenes.Add<PinchZoom>("Map", null);
            zoom.scrollRect = zoom.gameObject.AddComponent<ScrollRect>();
            ((RectTransform)zoom.transform).anchoredPosition = new Vector2(100, 0);
        });
        // The fingers were at 554 and 726, 172 apart, and are now 280 apart, so the map scales up
        // to 1.0421875. The anchored x of 100 scales by the same factor, giving 104.21875, and
        // scrolling is disabled during the pinch.
        Input.SetTouches(new Touch { position = new Vector2(500, 360), deltaPosition = new Vector2(-54, 0) },
            new Touch { position = new Vector2(780, 360), deltaPosition = new Vector2(54, 0) });
        Engine.Frame(1 / 60f);
        Assert.Equal(1.0421875f, zoom.transform.localScale.x, 5);
        Assert.Equal(104.21875f, ((RectTransform)zoom.transform).anchoredPosition.x, 3);
        Assert.False(zoom.scrollRect.enabled);

        // Fingers moving closer scale down to minZoom and no further.
        Input.SetTouches(new Touch { position = new Vector2(500, 360), deltaPosition = new Vector2(100, 0) },
            new Touch { position = new Vector2(780, 360), deltaPosition = new Vector2(-100, 0) });
        Engine.Frame(1 / 60f);
        // These fingers were at 400 and 880 and are now 280 apart. The drop would take the scale
        // below 1, so it stays at 1.
        Assert.Equal(1, zoom.transform.localScale.x);

        // With no touches left, scrolling is enabled again.
        Input.SetTouches();
        Engine.Frame(1 / 60f);
        Assert.True(zoom.scrollRect.enabled);
    }

    [Fact]
    public void SwipeGivesThePointersDeltaAndDragsTheLevelsPanelWithinItsBorders()
    {
        Scenes.Register();
        // Scene 0 is the menu that contains the levels' swipe panel.
        SceneManager.LoadScene(0);
        var panel = Object.FindObjectOfType<SwipePanelLevel>();
        var swipe = new GameObject("Swipe", typeof(SimpleSwipe)).GetComponent<SimpleSwipe>();
        Input.mousePosition = new Vector3(640, 360, 0);
        Input.SetMouseButton(0, true);
        panel.SetActiveSwipe(true);
        Engine.Frame(0.1f);
        // The first pressed frame has no previous pointer, so dx is 0.
        Assert.Equal(0, swipe.dx);
        Input.mousePosition = new Vector3(340, 380, 0);
        Engine.Frame(0.1f);
        // A pointer move of −300, +20 pixels reads as dx −30 and dy 2.
        Assert.Equal(-30, swipe.dx, 4);
        Assert.Equal(2, swipe.dy, 4);
        Engine.Run(0.4f);
        Assert.InRange(panel.transform.position.x, -300, -100);

        // Releasing the button resets dx to 0 and clears isOn.
        Input.SetMouseButton(0, false);
        Engine.Frame(0.1f);
        Assert.Equal(0, swipe.dx);
        Assert.False(swipe.isOn);
        // Far pointer positions push the panel to its borders at x −640 and 640 and no further.
        Input.mousePosition = new Vector3(-2000, 360, 0);
        Engine.Run(1);
        Assert.Equal(-640, panel.transform.position.x);
        Input.mousePosition = new Vector3(4000, 360, 0);
        Engine.Run(2);
        Assert.Equal(640, panel.transform.position.x);
    }

    [Fact]
    public void DebugMoneyPanelRemovesItselfButItsCallsWork()
    {
        var player = LoadGame();
        var debug = new GameObject("Debug", typeof(NotFinalVersionAddMoney)).GetComponent<NotFinalVersionAddMoney>();
        debug.hasSlider = true;
        debug.slider = Scenes.Add<Slider>("Regen", debug.transform);
        debug.sliderValue = Scenes.Add<Text>("Regen value", debug.transform);
        debug.slider.value = 3;
        Engine.Frame(1 / 60f);
        // After one frame the panel has destroyed itself. Before that, it copied the slider's 3
        // into the regeneration rate and into the text.
        Assert.False(debug);
        Assert.Equal(3, player.GetAbility<Endurance>().regenRate);
        Assert.Equal("3", debug.sliderValue.text);

        // AddMoney and ClearPlayerPrefs still work on the destroyed component. Clearing resets
        // "scores" and leaves Player.Instance pointing at a different player.
        debug.AddMoney(40);
        Assert.Equal(40, PlayerPrefs.GetInt("scores"));
        debug.ClearPlayerPrefs();
        Assert.Equal(0, PlayerPrefs.GetInt("scores"));
        Assert.NotSame(player, Player.Instance);
    }

    [Fact]
    public void TrackPlacesItsObstaclesUnderItself()
    {
        LoadGame();
        // The track holds 4 obstacles, each parented directly to it.
        var obstacles = Track.Instance.GetComponentsInChildren<Obstacle>();
        Assert.Equal(4, obstacles.Length);
        var obstacle = obstacles[0];
        Assert.Same(Track.Instance.transform, obstacle.transform.parent);
        // The first is the log at (0, 2, 20). Its end point is its own child at (0, 0, 23), where
        // the overjump lands.
        Assert.Equal(new Vector3(0, 2, 20), obstacle.transform.position);
        Assert.Same(obstacle.transform, obstacle.endPos.parent);
        Assert.Equal(new Vector3(0, 0, 23), obstacle.endPos.position);
        Assert.True(Track.Instance.finishLine.activeSelf);
    }
}
