/*
 * Logging out through the Escape menu must make the server remove the web session of user demo.
 */
using UnityEngine;
using Xunit;

public class LogOutTests : Listening
{
    [Fact]
    public void LoggingOutEndsTheWebSession()
    {
        Join("Fluttershy");
        Host.Key(KeyCode.Escape);
        Host.RunFrames(2);
        Host.Click("Log Out");
        Wait(() => Heard("session of 'demo' removed"));
    }
}
