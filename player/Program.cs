// The start: the host's part of Unity's player, and no more. It tells the engine stand-in which root
// script each scene holds (there are no scene files), loads the first scene, the one holding App, and
// hands standard input to the stand-in's command reader.
using System;
using Phonics;
using UnityStandIn;

static class Program
{
    static void Main()
    {
        Engine.RegisterScene("App", typeof(App));
        Engine.RegisterScene("Login", typeof(LoginManager));
        Engine.RegisterScene("Lobby", typeof(LobbyManager));
        Engine.RegisterScene("UnitList", typeof(UnitListManager));

        Engine.Start("App");
        CommandReader.Run(Console.In, Console.Out);
    }
}
