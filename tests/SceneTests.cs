using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneTests
{
    [Fact]
    public void TheHostStartsAtTheMovieSceneAndPlayStartsTheGame()
    {
        var host = new Host();
        Assert.Equal("MovieScene", SceneManager.GetActiveScene().name);
        host.Do("button Play", "wait 0.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Planet Health: 10", Game.Text("PlanetHealth"));
    }
}
