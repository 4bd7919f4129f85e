using UnityEngine;
using Xunit;

/// <summary>Objects the server makes in the world (console's spawn): the NPC shop, pick-ups, drops; worn items.</summary>
public class WorldItemsTests : Listening
{
    /// <summary>Makes the prefab's view in front of the pony and right-clicks it.</summary>
    void SpawnAndRightClick(string prefab, int view)
    {
        server.Command("spawn Applejack " + prefab + " " + view + " 0,0.5,3");
        GameObject made = null;
        Wait(() => (made = GameObject.Find(prefab.Substring(prefab.IndexOf('/') + 1) + "(Clone)")) != null);
        Host.MousePosition(Camera.main.WorldToScreenPoint(made.transform.position));
        Host.Key(KeyCode.Mouse1);
        Host.RunFrames(3);
    }

    [Fact]
    public void AnAppleIsPickedUpFromItsMenu()
    {
        Join("Applejack");
        SpawnAndRightClick("Items/Apple", 100);
        Host.Click("Pick up");
        Wait(() => Heard("view RPC 2 of view 100 from Applejack"));
    }
}
