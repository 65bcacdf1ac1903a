// The start: the host's part of Unity's player, and no more. It tells the engine stand-in which root
// script each scene holds (there are no scene files), loads the first scene, the one holding App, and
// hands standard input to the stand-in's command reader.
using System;
using UnityEngine;
using UnityEngine.UI;
using Phonics;
using UnityStandIn;

static class Program
{
    static void Main()
    {
        Engine.RegisterScene("App", typeof(App));
        // ChangeCanvasOption looks the scene's "Canvas" up by name.
        Action<GameObject> t_canvas = s_root => new GameObject("Canvas").AddComponent<CanvasScaler>();
        Engine.RegisterScene("Login", typeof(LoginManager), t_canvas);
        Engine.RegisterScene("Lobby", typeof(LobbyManager), t_canvas);
        Engine.RegisterScene("UnitList", typeof(UnitListManager), t_canvas);

        Engine.Start("App");
        CommandReader.Run(Console.In, Console.Out);
    }
}
