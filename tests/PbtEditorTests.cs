using UnityEngine;
using Xunit;

/// <summary>The behaviour-tree editor of an admin, with task types sent from the stand-in's console.</summary>
public class PbtEditorTests : World
{
    [Fact]
    public void AnAdminAddsATaskToATree()
    {
        Online("Spike", null, "admin");
        Say("/editpbt");
        server.Command("rpc Spike 210 b:61 s:npc s:\"<TaskTypes><Category Name='LeafTasks'><TaskType Name='Wait'>"
            + "<Parameter Name='Mode'><Value>Walk</Value><Value>Run</Value></Parameter></TaskType></Category></TaskTypes>\"");
        Host.Click("+");
        Wait(() => Shows("button: [Wait]"));
        Host.Click("Wait");
        Wait(() => Shows("label: <b>Wait</b>"));
        Assert.Contains("button: [Walk]", Host.Screen);
    }
}
