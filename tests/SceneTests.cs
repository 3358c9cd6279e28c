/*
 * Drives the game through a Host with scripted command strings (button, press, hold, release,
 * mouse, scroll, wait), applied in order, and checks scene flow, the intro video, camera orbit and
 * zoom, the pause menu and orbiting bodies. Do returns the host, so commands can be chained on the
 * constructor. Each new Host starts the game again. Scene, time scale and FMOD instances are read
 * through static APIs, so they reflect the host created most recently.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.Video;
using Xunit;

public class SceneTests
{
    [Fact]
    public void TheHostStartsAtTheMovieSceneAndPlayStartsTheGame()
    {
        var host = new Host();
        Assert.Equal("MovieScene", SceneManager.GetActiveScene().name);
        // The short wait lets the scene switch take effect before the build index is read.
        host.Do("button Play", "wait 0.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Planet Health: 10", Game.Text("PlanetHealth"));

        // A fresh host starts back at the movie scene, where the Quit button lives, and the log
        // must record the quit.
        Assert.Contains("QUIT", Game.Log(new Host(), "button Quit"));
        Assert.True(Application.quitting);
    }

    [Fact]
    public void TheFirstClickPlaysTheIntroAndItsEndOrASecondClickLoadsTheGame()
    {
        var host = new Host().Do("press Mouse0");
        var sound = RuntimeManager.instances.Single(i => i.description.path == "event:/Video");
        Assert.True(sound.playing);
        Assert.Equal("Main Camera", sound.follows.name);
        Assert.True(Game.Get<VideoPlayer>("Intro").isPlaying);
        // The intro ends between 2.9 and 3.1 seconds after the click; only then does the scene
        // change and the video sound stop.
        host.Do("wait 2.9");
        Assert.Equal("MovieScene", SceneManager.GetActiveScene().name);
        host.Do("wait 0.2");
        Assert.Equal("MainEport", SceneManager.GetActiveScene().name);
        Assert.False(sound.playing);

        // A second click skips the intro and loads the game at once, with no wait.
        new Host().Do("press Mouse0", "press Mouse0");
        Assert.Equal("MainEport", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheCameraOrbitsAndZoomsWithinItsLimitsAndTheSoundtrackFollows()
    {
        var host = new Host(1);
        var soundtrack = RuntimeManager.instances.Single(i => i.description.path == "event:/Emerald Rush");
        Assert.True(soundtrack.playing);
        Assert.Equal("Main Camera", soundtrack.follows.name);
        Transform cam = Camera.main.transform;

        // A 100 pixel drag with the right button held orbits the camera sideways while it stays
        // 100 units from the origin, and the origin still projects to pixel (400, 300) at depth
        // 100.
        host.Do("mouse 400 300", "hold Mouse1", "mouse 500 300", "release Mouse1");
        Assert.Equal(-38.3f, cam.position.x, 1);
        Assert.Equal(100f, cam.position.magnitude, 2);
        Assert.Equal(new Vector3(400, 300, 100), Camera.main.WorldToScreenPoint(Vector3.zero));

        // Each scroll step moves the camera by 10, so 1 step goes from 100 to 90, and the
        // soundtrack's Distance parameter follows it. Scrolling -20 would reach 290 but stops at
        // 200. Scrolling 30 would go below zero but stops at 80.
        host.Do("scroll 1");
        Assert.Equal(90f, cam.position.magnitude, 2);
        Assert.Equal(90f, soundtrack.parameters["Distance"]);
        host.Do("scroll -20");
        Assert.Equal(200f, cam.position.magnitude, 2);
        host.Do("scroll 30");
        Assert.Equal(80f, soundtrack.parameters["Distance"]);
        Assert.Equal(80f, cam.position.magnitude, 2);

        // Pressing Music restarts the soundtrack, so its start count goes from 1 to 2.
        host.Do("button Music");
        Assert.Equal(2, soundtrack.starts);
    }

    [Fact]
    public void EscapePausesAndThePauseMenuResumesRestartsLeavesOrQuits()
    {
        var host = new Host(1).Do("press Escape");
        var economy = Game.Get<GroundPlacementController>("GameMaster");
        int energy = economy.Energy;
        Assert.Equal(0f, Time.timeScale);
        // With the time scale at 0, two seconds of waiting must not change the energy.
        host.Do("wait 2");
        Assert.Equal(energy, economy.Energy);
        host.Do("press Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.Shown("PauseMenuPanel"));

        host.Do("press Escape", "button Resume");
        Assert.Equal(1f, Time.timeScale);
        // Restart reloads the scene, so GameMaster holds a new controller, and time runs again.
        host.Do("press Escape", "button Restart", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.NotSame(economy, Game.Get<GroundPlacementController>("GameMaster"));
        host.Do("press Escape", "button Menu");
        Assert.Equal("MovieScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        // Quit also works from the pause menu once a game is running again.
        host.Do("button Play", "press Escape", "button Quit");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void TheMoonAndTheSpawnPointOrbitThePlanet()
    {
        var host = new Host(1);
        Transform moon = GameObject.Find("Moon").transform, spawnpoint = GameObject.Find("Spawnpoint").transform;
        Vector3 moonStart = moon.position, spawnStart = spawnpoint.position;
        // Both bodies move more than 5 units in 3 seconds but keep their distance from the origin,
        // so they travel on circles around it, the spawn point at radius 60.
        host.Do("wait 3");
        Assert.True(Vector3.Distance(moonStart, moon.position) > 5f);
        Assert.Equal(moonStart.magnitude, moon.position.magnitude, 2);
        Assert.True(Vector3.Distance(spawnStart, spawnpoint.position) > 5f);
        Assert.Equal(60f, spawnpoint.position.magnitude, 2);
    }
}
