// The start: the host's part of Unity's player, and no more. It tells the engine stand-in which root
// script each scene holds (there are no scene files), loads the first scene, the one holding App, and
// hands standard input to the stand-in's command reader.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Phonics;
using UnityStandIn;

static class Program
{
    static void Main()
    {
        // What every UI scene holds beside its root script: the "Canvas" that ChangeCanvasOption looks up
        // by name, and the "EventSystem" that SceneManagers and the lessons look up.
        Action<GameObject> t_ui = s_root =>
        {
            new GameObject("Canvas").AddComponent<CanvasScaler>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
        };
        Engine.RegisterScene("App", typeof(App));
        // The hidden debug panel: nothing creates it while debug mode is off, so the first scene holds it.
        Engine.RegisterScene("App", typeof(DebugUIMngr));
        Engine.RegisterScene("Login", typeof(LoginManager), t_ui);
        Engine.RegisterScene("Lobby", typeof(LobbyManager), t_ui);
        Engine.RegisterScene("UnitList", typeof(UnitListManager), t_ui);
        // Lessons: Cntt_<ctgr><step><sub>_<tp_name>, as SceneManagers names them from the bundled data.
        Engine.RegisterScene("Cntt_111_wordstudy", typeof(LearnWordstudyMngr), t_ui);
        Engine.RegisterScene("Cntt_121_objctvquiz", typeof(LearnObjctvQuizMngr), t_ui);
        Engine.RegisterScene("Cntt_141_objctvstudy", typeof(LearnObjctvstudyMngr), t_ui);
        Engine.RegisterScene("Cntt_211_sntncstudy", typeof(LearnSntncstudyMngr), t_ui);
        Engine.RegisterScene("Cntt_221_blocktouchstudy", typeof(LearnBlocktouchstudyMngr), t_ui);
        Engine.RegisterScene("Cntt_231_spellquiz", typeof(LearnSpellQuizMngr), t_ui);
        Engine.RegisterScene("Cntt_331_cnvrquiz", typeof(LearnCnvrQuizMngr), t_ui);
        Engine.RegisterScene("Cntt_351_blockdragstudy", typeof(LearnBlockdragstudyMngr), t_ui);
        Engine.RegisterScene("Cntt_431_stepstudy", typeof(LearnStepstudyMngr), t_ui);
        // The video player is not part of the game's scripts: an empty scene.
        Engine.RegisterScene("Cntt_511_vod", null);
        Engine.RegisterScene("Cntt_811_replaygame", typeof(MoleManager), t_ui);
        Engine.RegisterScene("Cntt_811_replaygame", typeof(UtilLogics));

        Engine.Start("App");
        CommandReader.Run(Console.In, Console.Out);
    }
}
