/*
 * Checks start-up: the registered scenes show a main menu with Login but no Local Login, with the
 * blank cutie mark already loaded, and single-player spawns a pony named LOCAL that has a model.
 */
using UnityEngine;
using Xunit;

public class StartTests : World
{
    [Fact]
    public void TheMainMenuOffersLoginAfterTheStartUpHooks()
    {
        Scenes.Register();
        Host.Start();
        Host.RunFrames(2);
        Assert.Contains("button: [Login]", Host.Screen);
        Assert.DoesNotContain("button: [Local Login]", Host.Screen);
        Assert.True(CutieMarkManager.cutieMarks.ContainsKey("blank.png"));
    }

    [Fact]
    public void ADevelopmentBuildWithoutLoginSpawnsTheLocalPony()
    {
        SinglePlayer();
        Assert.Equal("LOCAL", Player.local.name);
        Assert.Same(Player.local, Player.ByName["LOCAL"]);
        Assert.NotNull(Player.local.ncc.ModelObject);
    }
}
