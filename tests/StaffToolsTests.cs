using UnityEngine;
using Xunit;

/// <summary>Staff tools against the server stand-in: the moderators' chat commands and the nav-mesh editor.</summary>
public class StaffToolsTests : Listening
{
    [Fact]
    public void AStaffCommandGoesOutOnlyFromAnAccountOfItsLevel()
    {
        // A fresh game has no staff commands; an earlier test's stay in the static list.
        CommandHandler.RemoveCommand("/kick");
        Join("Dusk");
        Say("/kick Trixie");
        Wait(() => ChatShows("command not found: /kick"));
        Host.Key(KeyCode.Escape);
        Host.RunFrames(2);
        Host.Click("Log Out");
        Wait(() => Application.loadedLevelName == "MainMenu");
        EnterServer("admin");
        Play("Spike");
        Say("/kick Trixie");
        // The name as typed: its length, then "Trixie" in UTF-8.
        Wait(() => Times("static RPC 200 from Spike", "(80 bits of arguments: 06 00 00 00 54 72 69 78 69 65)") == 1);
        Assert.Equal(1, Times("static RPC 200 from"));
    }

    [Fact]
    public void AVertexPickedInTheWorldIsMovedByItsIndex()
    {
        Join("Spike", "admin");
        Say("/editnav");
        // Util 55, the mesh's length in bytes, then the mesh: three vertices and one node over them.
        server.Command("rpc Spike 210 b:55 i:60 i:3 f:3 f:0 f:4 f:5 f:0 f:4 f:4 f:0 f:6 i:1 i:7 i:0 i:1 i:2");
        Wait(() => NavMeshScene.Instance.nav != null);
        // With no vertex picked the button sends nothing.
        Host.Click("move vertex");
        Host.RunFrames(2);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception: "));
        ClickAt(new Vector3(5, 0, 4));
        Host.Click("move vertex");
        // Operation 52, then vertex 1.
        Wait(() => Times("static RPC 210 from Spike", "(136 bits of arguments: 34 01 00 00 00 ") == 1);
    }
}
