using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job as a player runs it, through the scenes and commands of the example.
/// </summary>
public class JobTests
{
    static string Run(string command) => Host.Run(command);

    static string Show(string kind) => Host.Run("show").Split('\n').First(line => line.StartsWith(kind));

    /// <summary>
    /// Starts a game and waits until the ship's humans have landed.
    /// </summary>
    static void Play(SceneValues values = null, string button = "Start")
    {
        Host.Start(values);
        Run("wait 4");
        Run("press " + button);
        Run("wait 3.5");
    }

    static void Click(Component target)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
        Run(FormattableString.Invariant($"click {point.x} {point.y}"));
    }

    static T[] Active<T>() where T : Component => Object.FindObjectsOfType<T>().Where(c => c.tag != "Ship").ToArray();

    /// <summary>
    /// Runs frames until the condition holds, for the seconds given at most.
    /// </summary>
    static bool Until(Func<bool> condition, float seconds)
    {
        for (int frame = 0; frame < seconds * 50 && !condition(); frame++)
        {
            Run("wait 0.02");
        }
        return condition();
    }

    /// <summary>
    /// Destroys a building with the earthquake, up to five times, until what it releases touches
    /// something; whatever of the tags clearly touches a T at the end of a frame (a T's Start may
    /// still move it a little) is gone at the end of the next one. Returns the first T released.
    /// </summary>
    static T Release<T>(int most, params string[] tags) where T : Component
    {
        Run("press Earthquake");
        T first = null;
        bool touched = false;
        for (int attempt = 0; attempt < 5 && !touched; attempt++)
        {
            Run("wait 2");
            Until(() => Active<BuildingScript>().Length > 0, 10);
            Click(Active<BuildingScript>()[0]);
            Until(() => Active<T>().Length > 0, 1);
            first ??= Active<T>().FirstOrDefault();
            for (int frame = 0; frame < 100; frame++)
            {
                GameObject[] near = Object.FindObjectsOfType<GameObject>().Where(g => tags.Contains(g.tag) && Active<T>().Any(t => Vector3.Distance(t.transform.position, g.transform.position)
                    < t.GetComponent<Collider>().radius + g.GetComponent<Collider>().radius - 0.1f)).ToArray();
                touched |= near.Length > 0;
                Assert.InRange(Active<T>().Length, 0, most);
                Run("wait 0.02");
                Assert.DoesNotContain(near, g => g.activeInHierarchy);
            }
        }
        Assert.True(touched);
        return first;
    }

    [Fact]
    public void SplashPlaysBothClipsThenLoadsTheMenuWithItsMusic()
    {
        Host.Start();
        Assert.Equal("sounds: Jingle, Studio name", Show("sounds"));
        Run("wait 2.5");
        Assert.Equal("panels: ", Show("panels"));
        Run("wait 1");
        Assert.Equal("panels: Menu [Start, Endless, Credits, Quit]", Show("panels"));
        Assert.Equal("sounds: Menu music", Show("sounds"));
    }

    [Fact]
    public void MenuShowsTheCreditsGoesBackAndQuits()
    {
        Host.Start();
        Run("wait 4");
        Assert.Equal("no button Back is on screen\n", Run("press Back"));
        Run("press Credits");
        Assert.Equal("panels: Credits [Back]", Show("panels"));
        Assert.Contains("A small planet", Show("texts"));
        Run("press Back");
        Assert.StartsWith("panels: Menu", Show("panels"));
        Assert.Equal("the game has quit\n", Run("press Quit"));
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void StartLandsTheShipsHumansAndCountsThem()
    {
        Host.Start(new SceneValues { shipHumans = 1 });
        Run("wait 4");
        string ship = Show("ship");
        Run("press Start");
        Assert.Equal("panels: ", Show("panels"));
        Assert.Equal("sounds: Click, Game music", Show("sounds"));
        Run("wait 1");
        Assert.Equal("panels: InGame [Earthquake]", Show("panels"));
        Assert.NotEqual(ship, Show("ship"));
        Run("wait 2.5");
        Assert.StartsWith("humans (1)", Show("humans"));
        // The label shows the game's first change too.
        Assert.Equal("texts: Population : 1 human", Show("texts"));
        Assert.StartsWith("planet: RGB(0.98, 0.98, 0.98)", Show("planet"));
    }

    [Fact]
    public void HumansWalkAndRaiseBuildingsThatSpawnHumans()
    {
        // A pool of one hands out returned buildings at once; equal chances vary their roles.
        Play(new SceneValues { poolSize = 1, chanceToNothing = 1, earthRotationSpeed = 0 });
        string humans = Show("humans");
        Run("wait 2");
        Assert.NotEqual(humans, Show("humans"));
        // Nothing else kills here: a building that goes is one of two that overlapped.
        bool returned = false;
        for (int frame = 0; frame < 1250; frame++)
        {
            BuildingScript[] before = Active<BuildingScript>();
            Run("wait 0.02");
            returned |= before.Any(b => !b.gameObject.activeInHierarchy);
        }
        Assert.True(returned);
        Assert.True(Active<HumanScript>().Length > 3);
        BuildingScript[] buildings = Active<BuildingScript>();
        // Each building shows the one model of its role.
        Assert.Matches(@"^buildings \(\d+\):( (Nothing|Radio|Cthulu|Scientist) \(\d+,\d+\))+$", Show("buildings"));
        // Of two overlapping buildings, the later one went back to the pool.
        Assert.DoesNotContain(buildings, a => a.getSpawnTime() < Time.time && buildings.Any(b => b.getSpawnTime() < a.getSpawnTime()
            && Vector3.Distance(a.transform.position, b.transform.position) < 1));
    }

    [Fact]
    public void ThePopulationReachingItsCapLoses()
    {
        Play();
        Run("wait 80");
        Assert.Equal("texts: You lose", Show("texts"));
        Assert.Equal("panels: End [Restart, Quit]", Show("panels"));
        Assert.True(int.Parse(Regex.Match(Show("humans"), @"\d+").Value) >= 40);
        Assert.Equal("time scale: 0", Show("time scale"));
    }

    [Fact]
    public void EarthquakeKillsWhatItTouchesShakesTheCameraAndCoolsDown()
    {
        // Roles without effects; of the humans facing the camera, the one farthest from the others
        // dies alone.
        Play(new SceneValues { shockwaveRadius = 1, chanceToCthulu = 0, chanceToRadio = 0, chanceToScientist = 0 });
        Run("wait 10");
        HumanScript[] humans = Active<HumanScript>();
        HumanScript human = humans.Where(h => h.transform.position.z < -4).OrderBy(h => -humans.Sum(other => Vector3.Distance(other.transform.position, h.transform.position))).First();
        Click(human);
        Assert.Equal("shockwaves (0): ", Show("shockwaves"));
        Run("press Earthquake");
        Click(human);
        Earthquake earthquake = Object.FindObjectsOfType<Earthquake>()[0];
        Assert.True(earthquake.getRatio() < 0.05f);
        Assert.NotEqual(new Vector3(0, 0, -20), Camera.main.transform.position);
        Assert.Equal("Earth", Active<EarthquakeDestruction>()[0].transform.parent.tag);
        Assert.Contains("Earthquake", Show("sounds"));
        Run("wait 2");
        Assert.Equal("shockwaves (0): ", Show("shockwaves"));
        Assert.Equal("Pool", human.transform.parent.tag);
        Assert.Equal(new Vector3(0, 0, -20), Camera.main.transform.position);
        Run("wait 1.5");
        Assert.True(earthquake.getRatio() >= 1, earthquake.getRatio() + Host.Run("show"));
    }

    [Fact]
    public void ADestroyedBuildingReleasesAMonsterThatWalksAndKillsWhatItTouches()
    {
        // More humans, spread wider, and short-lived monsters leave some alive.
        Play(new SceneValues { chanceToRadio = 0, chanceToScientist = 0, chanceToNothing = 0, shockwaveRadius = 1, shipHumans = 6, humanSpeed = 2, cthulhuLifeTime = 3, cthulhuRadius = 2 });
        Run("wait 4");
        Assert.Contains("Cthulu", Show("buildings"));
        // One at a time outside endless mode, gone after its lifetime.
        CthulhuScript monster = Release<CthulhuScript>(1, "Human", "Building");
        Assert.True(Until(() => monster == null, 3));
    }

    [Fact]
    public void ADestroyedBuildingReleasesAGasCloudThatDestroysBuildings()
    {
        Play(new SceneValues { chanceToCthulu = 0, chanceToRadio = 0, shockwaveRadius = 1, gazRadius = 3 }, "Endless");
        Run("wait 4");
        Assert.Contains("Scientist", Show("buildings"));
        GazScript cloud = Release<GazScript>(int.MaxValue, "Building");
        Run("wait 5");
        Assert.True(cloud == null);
    }

    [Fact]
    public void ADestroyedBuildingReleasesASaucerThatPullsUpAHumanAndFliesOff()
    {
        // Fast walkers spread over the planet, where long-lived saucers roam high; large human
        // colliders make a saucer's ray find one soon.
        Play(new SceneValues { chanceToCthulu = 0, chanceToScientist = 0, humanSpeed = 3, humanRadius = 3, ufoDistance = 10, ufoLifeTime = 60,
            spawnTimeMin = 15, spawnTimeMax = 25, numberOfHumansMax = 100, poolSize = 60 }, "Endless");
        Run("press Earthquake");
        HumanScript[] lifted = new HumanScript[0];
        UFOScript[] saucers = new UFOScript[0];
        for (int frame = 0; frame < 6000 && !(lifted.Any(h => !h.gameObject.activeInHierarchy) && saucers.Any(saucer => saucer == null)); frame++)
        {
            if (frame % 500 == 100 && Active<BuildingScript>().Length > 0)
            {
                Click(Active<BuildingScript>()[0]);
            }
            Run("wait 0.02");
            saucers = saucers.Union(Active<UFOScript>()).ToArray();
            lifted = lifted.Union(Active<HumanScript>().Where(h => h.transform.position.magnitude > 5.5f)).ToArray();
        }
        Assert.Contains("Radio", Show("buildings"));
        // A human pulled up died on reaching its saucer, and a saucer has flown off.
        Assert.Contains(lifted, human => !human.gameObject.activeInHierarchy);
        Assert.Contains(saucers, saucer => saucer == null);
    }

    [Fact]
    public void EmptyingThePlanetWins()
    {
        Play();
        Run("press Earthquake");
        Click(Active<HumanScript>()[0]);
        Run("wait 1");
        Assert.Equal("texts: You win", Show("texts"));
        Assert.Equal("time scale: 0", Show("time scale"));
    }

    [Fact]
    public void RestartPlaysANewGame()
    {
        Play();
        Run("press Earthquake");
        Click(Active<HumanScript>()[0]);
        Run("wait 1");
        Run("press Restart");
        Assert.Equal("panels: Menu [Start, Endless, Credits, Quit]", Show("panels"));
        Run("press Start");
        Run("wait 3.5");
        Assert.Equal("texts: Population : 3 humans", Show("texts"));
        Assert.Equal("time scale: 1", Show("time scale"));
    }

    [Fact]
    public void EndlessGivesEveryoneARoleAndGoesOnWhenThePlanetEmpties()
    {
        Play(new SceneValues { chanceToRadio = 0, chanceToScientist = 0, shockwaveRadius = 4 }, "Endless");
        Assert.Matches(@"^humans \(3\): Cthulu.* Cthulu.* Cthulu", Show("humans"));
        Assert.Contains("Endless intro", Show("sounds"));
        Run("press Earthquake");
        Click(Active<HumanScript>()[0]);
        Run("wait 1");
        Assert.Empty(Active<HumanScript>());
        Assert.Equal("panels: InGame [Earthquake]", Show("panels"));
        Run("wait 6");
        Assert.Contains("Endless loop", Show("sounds"));
        // The landed ship spawns humans, who raise buildings.
        Assert.True(Until(() => Active<BuildingScript>().Length > 2, 30));
        // Monsters may be several.
        for (int attempt = 0; attempt < 10 && !Until(() => Active<CthulhuScript>().Length > 1, 2); attempt++)
        {
            if (Until(() => Active<BuildingScript>().Length > 0, 20))
            {
                Click(Active<BuildingScript>()[0]);
            }
        }
        Assert.True(Active<CthulhuScript>().Length > 1);
    }

    [Fact]
    public void SceneryTurnsScrollsAndFacesThePlanet()
    {
        Host.Start();
        Run("wait 4");
        string before = Show("scenery");
        Run("wait 2");
        string after = Show("scenery");
        Assert.Equal("planet: RGB(1.00, 1.00, 1.00), centre at (400,300)", Show("planet"));
        Assert.Contains("coloured RGB(1.00, 0.85, 0.30)", after);
        string[] a = Regex.Matches(before, @"\d+(\.\d+)?").Select(m => m.Value).ToArray();
        string[] b = Regex.Matches(after, @"\d+(\.\d+)?").Select(m => m.Value).ToArray();
        Assert.NotEqual(a[0], b[0]);
        Assert.NotEqual(a[1], b[1]);
        Assert.NotEqual(a[^1], b[^1]);
    }

    [Fact]
    public void RandomRangesStayWithinTheirBounds()
    {
        for (int i = 0; i < 1000; i++)
        {
            Assert.InRange(RandomManager.getIntRandom(0, 360), 0, 359);
            float value = RandomManager.getFloatRandom(3);
            Assert.True(value >= 0 && value < 3);
        }
    }
}
