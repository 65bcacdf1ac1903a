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
        // The debug banner's test group holds the sample-lesson button (no code calls its handler).
        Engine.RegisterScene("App", typeof(App), s_root =>
        {
            App t_app = s_root.GetComponent<App>();
            GameObject t_btn = new GameObject("LearnWordTestBtn");
            t_btn.transform.SetParent(t_app.uiDebug.testBtnGrp.transform);
            t_btn.AddComponent<Button>().onClick.AddListener(t_app.OnClickLearnWordTestBtn);
        });
        Engine.RegisterScene("Login", typeof(LoginManager), t_ui);
        Engine.RegisterScene("Lobby", typeof(LobbyManager), t_ui);
        Engine.RegisterScene("UnitList", typeof(UnitListManager), t_ui);
        // Lessons: Cntt_<ctgr><step><sub>_<tp_name>, as SceneManagers names them from the bundled data.
        Engine.RegisterScene("Cntt_111_wordstudy", typeof(LearnWordstudyMngr), t_ui);
        // The quiz scenes' camera, which shakes itself on a wrong answer.
        Action t_shakenCam = () =>
        {
            GameObject t_cam = new GameObject("Main Camera");
            t_cam.SetActive(false);
            t_cam.transform.position = new Vector3(0f, 0f, -10f);
            t_cam.AddComponent<Camera>();
            t_cam.AddComponent<Util.CameraShaker>().targets = new[] { t_cam.transform };
            t_cam.SetActive(true);
        };
        // Answer blocks <name>0..n-1 side by side in a row, 300 apart, as the scenes place them.
        Action<Transform, string, int> t_row = (s_parent, s_name, s_cnt) =>
        {
            for (int i = 0; i < s_cnt; i++) s_parent.Find(s_name + i).localPosition = new Vector3((i - (s_cnt - 1) / 2f) * 300f, 0f, 0f);
        };
        Engine.RegisterScene("Cntt_121_objctvquiz", typeof(LearnObjctvQuizMngr), s_root =>
        {
            t_ui(s_root);
            t_shakenCam();
            // The timer rope has five segments.
            CsRope t_rope = s_root.GetComponent<LearnObjctvQuizMngr>().content.transform.Find("TimerUI").GetComponent<CsRope>();
            t_rope.m_aimgRope = new Image[5];
            for (int i = 0; i < t_rope.m_aimgRope.Length; i++)
            {
                t_rope.m_aimgRope[i] = new GameObject("Rope_" + i).AddComponent<Image>();
                t_rope.m_aimgRope[i].transform.SetParent(t_rope.transform, false);
            }
        });
        // The objective study's header shows the description toggle.
        Engine.RegisterScene("Cntt_141_objctvstudy", typeof(LearnObjctvstudyMngr), s_root => { t_ui(s_root); s_root.GetComponent<LearnObjctvstudyMngr>().isDefVwDscrptn = true; });
        Engine.RegisterScene("Cntt_211_sntncstudy", typeof(LearnSntncstudyMngr), t_ui);
        Engine.RegisterScene("Cntt_221_blocktouchstudy", typeof(LearnBlocktouchstudyMngr), t_ui);
        Engine.RegisterScene("Cntt_231_spellquiz", typeof(LearnSpellQuizMngr), s_root =>
        {
            t_ui(s_root);
            t_shakenCam();
            t_row(s_root.GetComponent<LearnSpellQuizMngr>().mainCanvas.transform.Find("Body").Find("AnswrBtn"), "spellAnswr_", 5);
        });
        Engine.RegisterScene("Cntt_331_cnvrquiz", typeof(LearnCnvrQuizMngr), t_ui);
        Engine.RegisterScene("Cntt_351_blockdragstudy", typeof(LearnBlockdragstudyMngr), t_ui);
        Engine.RegisterScene("Cntt_431_stepstudy", typeof(LearnStepstudyMngr), s_root =>
        {
            t_ui(s_root);
            t_row(s_root.GetComponent<LearnStepstudyMngr>().mainCanvas.transform.Find("Body").Find("AnswrBtn"), "BlockItm_", 3);
        });
        // The video player is not part of the game's scripts: an empty scene.
        Engine.RegisterScene("Cntt_511_vod", null);
        Engine.RegisterScene("Cntt_811_replaygame", typeof(MoleManager), t_ui);
        Engine.RegisterScene("Cntt_811_replaygame", typeof(UtilLogics));

        Engine.Start("App");
        CommandReader.Run(Console.In, Console.Out);
    }
}
