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
        Engine.RegisterScene("Login", typeof(LoginManager), t_ui);
        Engine.RegisterScene("Lobby", typeof(LobbyManager), t_ui);
        Engine.RegisterScene("UnitList", typeof(UnitListManager), t_ui);
        // Lessons: Cntt_<ctgr><step><sub>_<tp_name>, as SceneManagers names them from the bundled data.
        // The recording scenes' wave lines and their cameras, which SoundData looks up by name.
        Action t_lines = () =>
        {
            new GameObject("LineRendererUser").AddComponent<LineRenderer>();
            new GameObject("LineRendererNavi").AddComponent<LineRenderer>();
            new GameObject("LineCameraUser").AddComponent<Camera>();
            new GameObject("LineCameraNavi").AddComponent<Camera>();
        };
        // A word card shows its word in its child "Text" (DrawQuiz, ChangeDescriptionOfQuiz).
        Engine.RegisterScene("Cntt_111_wordstudy", typeof(LearnWordstudyMngr), s_root =>
        {
            t_ui(s_root);
            t_lines();
            LearnWordstudyMngr t_mngr = s_root.GetComponent<LearnWordstudyMngr>();
            t_mngr.squareQzPrefeb.transform.Find("Text").GetComponent<Text>();
            // The mic toggle starts on and calls MicCheck.ClickBtn; its on and off sprites.
            MicCheck t_micChk = t_mngr.micBtn.GetComponent<MicCheck>();
            t_micChk.listMicSprite.Add(Sprite.Create(new Texture2D(1, 1) { name = "mic_on" }, new Rect(0f, 0f, 1f, 1f), Vector2.zero));
            t_micChk.listMicSprite.Add(Sprite.Create(new Texture2D(1, 1) { name = "mic_off" }, new Rect(0f, 0f, 1f, 1f), Vector2.zero));
            Toggle t_micTgl = t_mngr.micBtn.GetComponent<Toggle>();
            t_micTgl.isOn = true;
            t_micTgl.onValueChanged.AddListener(s_isOn => t_micChk.ClickBtn());
        });
        Engine.RegisterScene("Cntt_121_objctvquiz", typeof(LearnObjctvQuizMngr), t_ui);
        Engine.RegisterScene("Cntt_141_objctvstudy", typeof(LearnObjctvstudyMngr), t_ui);
        // The sentence and conversation lessons look up their recorder by name.
        Action<GameObject> t_recorder = s_root =>
        {
            t_ui(s_root);
            t_lines();
            GameObject t_mic = new GameObject("MicRecord");
            t_mic.AddComponent<MicRecord>();
            t_mic.AddComponent<SoundData>();
        };
        Engine.RegisterScene("Cntt_211_sntncstudy", typeof(LearnSntncstudyMngr), t_recorder);
        Engine.RegisterScene("Cntt_221_blocktouchstudy", typeof(LearnBlocktouchstudyMngr), t_ui);
        Engine.RegisterScene("Cntt_231_spellquiz", typeof(LearnSpellQuizMngr), t_ui);
        Engine.RegisterScene("Cntt_331_cnvrquiz", typeof(LearnCnvrQuizMngr), t_recorder);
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
