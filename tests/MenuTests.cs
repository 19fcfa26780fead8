using Example;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuOpensWithTheDefaultDog()
    {
        using (var player = new Player())
        {
            Assert.Equal("Sharik", player.Text("DogName"));
            Assert.Equal("Start", player.Text("StartButtonText"));
        }
    }
}
