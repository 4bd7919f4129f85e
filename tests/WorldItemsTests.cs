using UnityEngine;
using Xunit;

/// <summary>Objects the server makes in the world (console's spawn): the NPC shop, pick-ups, drops; worn items.</summary>
public class WorldItemsTests : Listening
{
    /// <summary>Makes the prefab's view in front of the pony, sends it the server's lines and picks the option of its right-click menu.</summary>
    void Choose(string prefab, int view, string option, params string[] lines)
    {
        server.Command("spawn Applejack " + prefab + " " + view + " 0,0.5,3");
        foreach (var line in lines) server.Command(line);
        GameObject made = null;
        Wait(() => (made = GameObject.Find(prefab.Substring(prefab.IndexOf('/') + 1) + "(Clone)")) != null);
        Host.MousePosition(Camera.main.WorldToScreenPoint(made.transform.position));
        Host.Key(KeyCode.Mouse1);
        Wait(() => Shows("button: [" + option + "]"));
        Host.Click(option);
    }

    [Fact]
    public void AnAppleIsPickedUpFromItsMenu()
    {
        Join("Applejack");
        Choose("Items/Apple", 100, "Pick up");
        Wait(() => Heard("view RPC 2 of view 100 from Applejack"));
    }

    [Fact]
    public void ABagsItemIsTakenFromItsMenu()
    {
        Join("Applejack");
        Choose("Drops/Bag", 101, "Take Apple", "view Applejack 101 1 i:2 o:true i:2 i:1 o:true i:1 i:3");
        Wait(() => Heard("view RPC 2 of view 101 from Applejack"));
        Assert.Null(Object.FindObjectOfType<ItemDrop>().Items[1]);
    }
}
