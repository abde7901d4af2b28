/*
 * Drives the game from its title and play scenes, sending text commands (click, drag, press,
 * slide, wait) through Host.Run. Each test then checks scene objects, which are looked up by name.
 * Scores, volumes, pause and time scale are static state shared by every test, so test
 * parallelization is turned off. The constructor resets that state before each test. The helpers
 * turn part names into drag commands and work out which knife parts a fruit size needs.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scenes that play/ builds, with the player's commands.
public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this reset runs before each one. Tests that
    /// change a saved setting call Host.Start again so the new value is read at startup.
    /// </summary>
    public GameTests()
    {
        SettingsManager.highScore = SettingsManager.currentScore = 0;
        SettingsManager.musicVolume = SettingsManager.sfxVolume = 1;
        GameStateManager.GamePaused = false;
        Time.timeScale = 1;
        // A fixed seed makes the random pick-up pitch and conveyor spawns repeat from run to run.
        Random.InitState(7);
        Host.Start();
    }

    static void Run(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line);
    }

    /// <summary>
    /// Returns the first loaded object of type T whose name matches exactly, or null.
    /// FindObjectsOfType skips inactive objects, so Shown is true only for an active object;
    /// Unity's bool conversion treats null or destroyed objects as false.
    /// </summary>
    static T Find<T>(string name) where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault(o => o.name == name);
    static bool Shown(string name) => Find<GameObject>(name);
    /// <summary>
    /// Throws if no active text object has that name.
    /// </summary>
    static string Text(string name) => Find<TMP_Text>(name).text;
    static Transform Handle => Find<GameObject>("knife handle").transform;
    /// <summary>
    /// Reads a private instance field by reflection. The unboxing cast needs the field to be a
    /// float, and an unknown name throws.
    /// </summary>
    static float Field(object o, string name) => (float)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    /// <summary>
    /// Starts the drag at the part's current position. For example, part1 at (-6, 3) dropped at (0,
    /// -1) sends "drag -6 3 0 -1".
    /// </summary>
    static void Drag(string part, Vector3 to)
    {
        var from = Find<GameObject>(part).transform.position;
        // Invariant formatting keeps a dot as the decimal mark whatever the machine's culture.
        Run(FormattableString.Invariant($"drag {from.x} {from.y} {to.x} {to.y}"));
    }

    // Builds the knife for a fruit of size 2, 3 or 4 from part1 (size 1) and part3 (size 2).
    static void Fit(int size)
    {
        // Size 2 wants only part1, size 3 wants only part3, and size 4 wants both. A part is
        // dragged only when its connected state differs from what is wanted. Unwanted parts are
        // dropped at (4, 3), which sends a detached part home.
        foreach (var (part, wanted) in new[] { ("part1", size % 2 == 0), ("part3", size > 2) })
            if (Find<KnifePart>(part).connected != wanted) Drag(part, wanted ? Handle.position : new Vector3(4, 3));
    }

    /// <summary>
    /// The short wait lets the game scene load before the next command.
    /// </summary>
    static void Play() => Run("click play", "wait 0.1");

    [Fact]
    public void TitleComesUpWindowedWithOneKeptGameManagerAndItsMusic()
    {
        SettingsManager.musicVolume = 0.4f;
        Host.Start();
        Run("wait 0.1");
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        var manager = Assert.Single(GameObject.FindGameObjectsWithTag("Game Manager"));
        Assert.True(Find<AudioSource>("title music").isPlaying);
        Assert.Equal(0.4f, Find<AudioSource>("title music").volume);
        Play();
        Assert.True(Shown("Meta"));
        // After the scene change there is still exactly one Game Manager, and it is the same
        // object as on the title.
        Assert.Same(manager, Assert.Single(GameObject.FindGameObjectsWithTag("Game Manager")));
    }

    [Fact]
    public void MenuButtonsSwitchPanelsLoadTheGameAndQuit()
    {
        Run("click settings");
        Assert.True(Shown("music"));
        Assert.False(Shown("play"));
        Run("click back");
        Assert.True(Shown("play"));
        Assert.False(Shown("music"));
        bool quit = false;
        Action onQuit = () => quit = true;
        // The handler is removed right after the click so later tests don't keep it.
        Application.quitting += onQuit;
        Run("click quit");
        Application.quitting -= onQuit;
        Assert.True(quit);
        Play();
        Assert.True(Shown("Meta"));
    }

    [Fact]
    public void VolumeSlidersStartAtTheSavedVolumesAndSetThem()
    {
        SettingsManager.musicVolume = 0.3f;
        SettingsManager.sfxVolume = 0.6f;
        Host.Start();
        Run("wait 0.1", "click settings", "wait 0.1");
        Assert.Equal(0.3f, Find<Slider>("music").value);
        Assert.Equal(0.6f, Find<Slider>("sfx").value);
        Run("slide music 0.5", "slide sfx 0.2");
        Assert.Equal(0.5f, Find<AudioSource>("title music").volume);
        Run("click back", "click play", "wait 0.1", "drag -6 3 0 -1");
        var pickUp = Find<AudioSource>("pick up");
        Assert.Equal(0.2f, pickUp.volume);
        // The pick-up pitch is randomised within ±0.05 of 1, so it isn't exactly 1.
        Assert.InRange(pickUp.pitch, 0.95f, 1.05f);
        Assert.NotEqual(1f, pickUp.pitch);
        Run("press Escape");
        // The menu sound stays at full volume even though sfx was set to 0.2.
        Assert.Equal(1f, Find<AudioSource>("menu sound").volume);
    }

    [Fact]
    public void KnifeSizeSliderScalesThePictureWithXHeldAt2Point5()
    {
        Run("click settings", "slide knife 0.03");
        var scale = Find<Image>("knife picture").transform.localScale;
        Assert.Equal(2.5f, scale.x);
        Assert.Equal(4, scale.y, 3);
    }

    [Fact]
    public void PartsAttachAtTheTipAndADetachedOneIsRestackedOrGoesHome()
    {
        Play();
        var knife = Find<Knife>("knife handle");
        Drag("part1", Handle.position);
        Drag("part2", Find<GameObject>("part1").transform.position);
        Drag("part3", Find<GameObject>("part2").transform.position);
        Assert.Equal(5, knife.size);
        // Three stacked parts make size 5, and the top part sits 3.5 above the handle.
        Assert.Equal(3.5, Find<GameObject>("part3").transform.position.y - Handle.position.y, 3);

        // Pulling out the middle part drops the size to 4 and sends it home to x = -4. part1 stays
        // 1 above the handle, and part3 restacks down from 3.5 to 2.5.
        Drag("part2", new Vector3(4, 3));
        Assert.Equal(4, knife.size);
        Assert.False(Find<KnifePart>("part2").connected);
        Assert.Equal(-4, Find<GameObject>("part2").transform.position.x, 3);
        Assert.Equal(1, Find<GameObject>("part1").transform.position.y - Handle.position.y, 3);
        Assert.Equal(2.5, Find<GameObject>("part3").transform.position.y - Handle.position.y, 3);

        // Dropping an already detached part far away leaves it at home.
        Drag("part2", new Vector3(4, 3));
        Assert.False(Find<KnifePart>("part2").connected);
        Assert.Equal(-4, Find<GameObject>("part2").transform.position.x, 3);
    }

    [Fact]
    public void AConnectedPartDroppedNearItsPlaceStaysAndNothingMovesOnceTheGameEnds()
    {
        Play();
        Drag("part1", Handle.position);
        var part1 = Find<GameObject>("part1").transform;
        // A connected part dropped half a unit off its place stays connected and snaps back to 1
        // above the handle.
        Drag("part1", part1.position + new Vector3(0.5f, 0.5f));
        Assert.True(Find<KnifePart>("part1").connected);
        Assert.Equal(1, part1.position.y - Handle.position.y, 1);
        Drag("part3", Handle.position);
        // Once the game has ended, Escape no longer pauses and dragging part2 leaves it at home.
        Run("press Space", "wait 2.5", "press Escape", "drag -4 3 0 -1");
        Assert.False(Shown("pause screen"));
        Assert.Equal(-4, Find<GameObject>("part2").transform.position.x, 3);
    }

    [Fact]
    public void SpaceOnAMatchingFruitSplitsItScoresAndStartsTheGame()
    {
        Play();
        Drag("part1", Handle.position);
        Run("press Space", "wait 0.2");
        Assert.Equal(1, SettingsManager.currentScore);
        Assert.True(Shown("back"));
        Assert.True(Shown("slice(Clone)"));
        Assert.True(Find<AudioSource>("game music").isPlaying);
        Assert.False(Shown("begin"));

        // Pressing Space with nothing to slice still swings the knife, but the score doesn't
        // change and the game doesn't end.
        Run("wait 1");
        var resting = Handle.eulerAngles.z;
        Run("press Space", "wait 0.2");
        Assert.NotEqual(resting, Handle.eulerAngles.z);
        Assert.Equal(1, SettingsManager.currentScore);
        Assert.False(Find<Slicing>("knife handle").gameEnded);
    }

    [Fact]
    public void TheConveyorSpawnsAtTheStartLineMovesLeftAndSpeedsUp()
    {
        Play();
        Drag("part1", Handle.position);
        Run("press Space", "wait 0.1");
        // The rightmost fruit is the newest. It starts between 8.5 and 9 and is about two units
        // further left a second later.
        var fruit = Object.FindObjectsOfType<SliceObject>().OrderBy(f => f.transform.position.x).Last().transform;
        Assert.InRange(fruit.position.x, 8.5f, 9);
        Run("wait 1");
        Assert.InRange(fruit.position.x, 6.5f, 7);

        var line = Find<ObjectLine>("conveyor");
        // The loop runs 160 steps of 0.1 s, plus 1 s after each slice. A fitting knife is built
        // and swung whenever the conveyor reports a size above zero, so the game never ends while
        // speed and music pitch rise.
        for (int i = 0; i < 160; i++)
        {
            if (line.getNextObjSize() > 0)
            {
                Fit(line.getNextObjSize());
                Run("press Space", "wait 1");
            }
            Run("wait 0.1");
        }
        Assert.False(line.gameEnded);
        Assert.True(Field(line, "maxTimeBeforeNextObj") < 3);
        Assert.True(Field(line, "objSpeed") > 2);
        Assert.True(Find<AudioSource>("game music").pitch > 1);
    }

    [Fact]
    public void AKnifeTooSmallIsThrownAndOneTooBigBreaksTheBowl()
    {
        Play();
        // With no parts attached the knife is too small. A flash is visible by 2.2 s, and the end
        // screen comes up between 5.2 and 6.2 s, after the handle has been thrown above y = 10.
        Run("press Space", "wait 2.2");
        Assert.True(Find<SpriteRenderer>("flash").color.a > 0);
        Run("wait 3");
        Assert.False(Shown("end screen"));
        Run("wait 1");
        Assert.Equal("Your knife was too small!", Text("reasoning"));
        Assert.Equal("Score: 0", Text("score"));
        Assert.Equal("Best Score: 0", Text("best score"));
        Assert.True(Handle.position.y > 10);

        Run("click retry", "wait 0.1");
        // part3 alone is too big, and the bowl animator ends in the bowl_break state.
        Drag("part3", Handle.position);
        Run("press Space", "wait 6.5");
        Assert.Equal("Your knife was too big!", Text("reasoning"));
        Assert.Equal("bowl_break", Find<Animator>("bowl").state);

        Run("click retry");
        // With the object named Meta destroyed, a knife with no parts is still thrown.
        Object.Destroy(Find<GameObject>("Meta"));
        Run("wait 0.1", "press Space", "wait 6");
        Assert.True(Handle.position.y > 10);
    }

    [Fact]
    public void TwoFruitsAtTheFailLineEndTheGame()
    {
        Play();
        Drag("part1", Handle.position);
        // After the first slice, the fruit piles up between 9 and 15 seconds and ends the game.
        Run("press Space", "wait 9");
        Assert.False(Find<ObjectLine>("conveyor").gameEnded);
        Run("wait 6");
        Assert.Equal("The fruit piled up!", Text("reasoning"));
        Assert.Equal("Score: 1", Text("score"));

        Run("click retry", "wait 0.1");
        Object.Destroy(Find<GameObject>("Meta"));
        Drag("part1", Handle.position);
        Run("press Space", "wait 15");
        Assert.True(Find<ObjectLine>("conveyor").gameEnded);
    }

    [Fact]
    public void EscapePausesAndEscapeOrResumeGoesOn()
    {
        Play();
        // While paused, time stops, and neither Space nor dragging part1 has any effect.
        Run("press Escape", "press Space", "drag -6 3 0 -1");
        Assert.True(Shown("pause screen"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(Find<Slicing>("knife handle").gameEnded);
        Assert.False(Find<KnifePart>("part1").connected);
        Run("press Escape");
        Assert.False(Shown("pause screen"));
        // Escape and the resume button each unpause and restore a time scale of 1.
        Assert.Equal(1, Time.timeScale);
        Run("press Escape", "click resume");
        Assert.False(Shown("pause screen"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BestScoreIsKeptAcrossRetryWhenLowerAndRetryAndMenuLoadTheirScenes()
    {
        Play();
        Drag("part1", Handle.position);
        Run("press Space", "wait 1");
        Drag("part3", Handle.position);
        Drag("part2", Handle.position);
        // After one slice, the knife is rebuilt with all three parts and the next swing ends the
        // game, leaving a score and best score of 1.
        Run("wait 3", "press Space", "wait 7");
        Assert.Equal("Score: 1", Text("score"));
        Assert.Equal("Best Score: 1", Text("best score"));

        Run("click retry", "wait 0.1");
        Assert.True(Shown("begin"));
        // After a retry the score starts from 0, but the lower result keeps the best score at 1.
        Run("press Space", "wait 7");
        Assert.Equal("Score: 0", Text("score"));
        Assert.Equal("Best Score: 1", Text("best score"));
        Run("click menu", "wait 0.1");
        Assert.True(Shown("press"));
    }

    [Fact]
    public void TheTitleBobsAndThePressTextFlashes()
    {
        var title = Find<GameObject>("title").transform;
        var text = Find<TMP_Text>("press");
        var y = title.position.y;
        // By 1.6 s the title has moved and the press text is hidden. By 3.1 s the text is fully
        // visible again.
        Run("wait 1.6");
        Assert.NotEqual(y, title.position.y);
        Assert.Equal(0, text.color.a);
        Run("wait 1.5");
        Assert.Equal(1, text.color.a);
    }
}
