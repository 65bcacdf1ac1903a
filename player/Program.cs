// The start: the host's part of Unity's player, and no more. It tells the engine stand-in which root
// script each scene holds (there are no scene files), loads the first scene, the one holding App, and
// hands standard input to the stand-in's command reader.
using System;
using System.Reflection;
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
        // The hidden debug panel: LoginManager.Start makes it only in debug mode, so the Login scene makes it
        // (once, by the same call) whatever the mode, before Login starts.
        Engine.RegisterScene("Login", typeof(LoginManager), s_root => { t_ui(s_root); DebugUIMngr.InitUI(); });
        Engine.RegisterScene("Lobby", typeof(LobbyManager), t_ui);
        // The unit list scrolls its content in the "Scroll View".
        Engine.RegisterScene("UnitList", typeof(UnitListManager), s_root =>
        {
            t_ui(s_root);
            UnitListManager t_mngr = s_root.GetComponent<UnitListManager>();
            t_mngr.mainCanvas.transform.Find("Body").Find("Scroll View").GetComponent<ScrollRect>().content = t_mngr.content.GetComponent<RectTransform>();
        });
        // The mole settings' order and random toggles are one choice.
        Transform t_moleOrder = ((GameObject)Resources.Load("prefeb/Popup/PopupMoleSettingVw")).transform.Find("Panel").Find("GameOrder");
        ToggleGroup t_moleOrderGrp = t_moleOrder.gameObject.AddComponent<ToggleGroup>();
        foreach (string t_name in new[] { "OrderToggle", "RandomToggle" }) t_moleOrder.Find(t_name).GetComponent<CL.CLIENT.ToggleWithText>().group = t_moleOrderGrp;
        // Lessons: Cntt_<ctgr><step><sub>_<tp_name>, as SceneManagers names them from the bundled data.
        // The recording scenes' wave lines and their cameras, which SoundData looks up by name.
        Action t_lines = () =>
        {
            new GameObject("LineRendererUser").AddComponent<LineRenderer>();
            new GameObject("LineRendererNavi").AddComponent<LineRenderer>();
            new GameObject("LineCameraUser").AddComponent<Camera>();
            new GameObject("LineCameraNavi").AddComponent<Camera>();
        };
        Engine.RegisterScene("Cntt_111_wordstudy", typeof(LearnWordstudyMngr), s_root =>
        {
            t_ui(s_root);
            t_lines();
            LearnWordstudyMngr t_mngr = s_root.GetComponent<LearnWordstudyMngr>();
            // A word card shows its word in its child "Text" (DrawQuiz, ChangeDescriptionOfQuiz).
            GameObject t_cardText = new GameObject("Text");
            t_cardText.AddComponent<Text>();
            t_cardText.transform.SetParent(t_mngr.squareQzPrefeb.transform, false);
            // The mic toggle starts on and calls MicCheck.ClickBtn; its on and off sprites.
            MicCheck t_micChk = t_mngr.micBtn.GetComponent<MicCheck>();
            t_micChk.listMicSprite.Add(Sprite.Create(new Texture2D(1, 1) { name = "mic_on" }, new Rect(0f, 0f, 1f, 1f), Vector2.zero));
            t_micChk.listMicSprite.Add(Sprite.Create(new Texture2D(1, 1) { name = "mic_off" }, new Rect(0f, 0f, 1f, 1f), Vector2.zero));
            Toggle t_micTgl = t_mngr.micBtn.GetComponent<Toggle>();
            t_micTgl.isOn = true;
            t_micTgl.onValueChanged.AddListener(s_isOn => t_micChk.ClickBtn());
        });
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
        // The lessons that hit-test blocks scale them by their canvas's reference resolution, the 1920x1080
        // the game is laid out for.
        Action<GameObject> t_blocks = s_root =>
        {
            t_ui(s_root);
            s_root.GetComponent<BaseCnttMngr>().mainCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
        };
        Engine.RegisterScene("Cntt_221_blocktouchstudy", typeof(LearnBlocktouchstudyMngr), t_blocks);
        // The spelling quiz and its two variants: the whole phrase blank (131), and the sub-step after the
        // block-touch study, its voice replaying (222).
        Action<GameObject> t_spell = s_root =>
        {
            t_blocks(s_root);
            t_shakenCam();
            t_row(s_root.GetComponent<LearnSpellQuizMngr>().mainCanvas.transform.Find("Body").Find("AnswrBtn"), "spellAnswr_", 5);
        };
        Engine.RegisterScene("Cntt_131_spellquiz", typeof(Learn131SpellQuizMngr), t_spell);
        Engine.RegisterScene("Cntt_222_spellquiz", typeof(Learn222SpellQuizMngr), t_spell);
        Engine.RegisterScene("Cntt_231_spellquiz", typeof(LearnSpellQuizMngr), t_spell);
        Engine.RegisterScene("Cntt_331_cnvrquiz", typeof(LearnCnvrQuizMngr), t_recorder);
        Engine.RegisterScene("Cntt_351_blockdragstudy", typeof(LearnBlockdragstudyMngr), t_blocks);
        Engine.RegisterScene("Cntt_431_stepstudy", typeof(LearnStepstudyMngr), s_root =>
        {
            t_blocks(s_root);
            t_row(s_root.GetComponent<LearnStepstudyMngr>().mainCanvas.transform.Find("Body").Find("AnswrBtn"), "BlockItm_", 3);
        });
        // The video player is not part of the game's scripts: an empty scene.
        Engine.RegisterScene("Cntt_511_vod", null);
        // The mole game. Its UI wakes before MoleManager, whose Awake enters the first state and tells
        // them so; the hammer wakes after it, as its Awake reads MoleManager.Instance.
        Engine.RegisterScene("Cntt_811_replaygame", typeof(UtilLogics));
        Engine.RegisterScene("Cntt_811_replaygame", typeof(MoleNotifyUI));
        Engine.RegisterScene("Cntt_811_replaygame", typeof(MoleQuestionBoardUI));
        // The time bar's four sprites (one per quarter of the time); the three hammers are one choice, hammer 1 on.
        Engine.RegisterScene("Cntt_811_replaygame", typeof(MoleTopStatusUI), s_root =>
        {
            SetField(s_root.GetComponent<MoleTopStatusUI>(), "_timeSliderSprite", new Sprite[4]);
            ToggleGroup t_hammers = s_root.AddComponent<ToggleGroup>();
            foreach (string t_name in new[] { "_bbongHammerToggle", "_ironHammerToggle", "_treeHammerToggle" })
                s_root.transform.Find(t_name).GetComponent<Toggle>().group = t_hammers;
            s_root.transform.Find("_bbongHammerToggle").GetComponent<Toggle>().isOn = true;
        });
        // The pause and result panels start hidden and hold their buttons and numbers.
        Engine.RegisterScene("Cntt_811_replaygame", typeof(MolePauseUI), s_root => InPanel(s_root, "_noButton", "_yesButton"));
        Engine.RegisterScene("Cntt_811_replaygame", typeof(MoleResultUI), s_root => InPanel(s_root, "_oldTopScoreNumber",
            "_newTopScoreNumber", "_playScoreNumber", "_coinNumber", "_totalCoinNumber", "_retryButton", "_closeButton"));
        Engine.RegisterScene("Cntt_811_replaygame", typeof(MoleManager), s_root =>
        {
            t_ui(s_root);
            MoleManager t_mngr = s_root.GetComponent<MoleManager>();
            // The game's canvas renders through the main camera; the hammer maps the pointer through it.
            t_mngr.Canvas.worldCamera = Camera.main;
            // Four holes in a row (levels 4 to 6 keep 3 to 4 moles out at once), 300 apart.
            Transform[] t_holes = new Transform[4];
            for (int i = 0; i < t_holes.Length; i++)
            {
                t_holes[i] = t_mngr.MoleStage.transform.Find("Hole" + (i + 1));
                t_holes[i].localPosition = new Vector3(-450f + 300f * i, -200f, 0f);
            }
            SetField(t_mngr.MoleStage, "_molePositionList", t_holes);
            // The mole prefab: a sprite a colour (Blue, Red, Yellow, Purple), named by it, for body, hand and
            // hole stand, the stand and its front card, and the word inside the box that shows it.
            GameObject t_prefab = (GameObject)Resources.Load(MoleStage.MOLE_CHARACTER_PREFAB);
            MoleCharacter t_mole = t_prefab.GetComponent<MoleCharacter>();
            Sprite[] t_colours = Array.ConvertAll(new[] { "Blue", "Red", "Yellow", "Purple" },
                s_colour => Sprite.Create(new Texture2D(1, 1) { name = s_colour }, new Rect(0f, 0f, 1f, 1f), Vector2.zero));
            foreach (string t_sprites in new[] { "_moleBodySprite", "_moleHandSprite", "_holeStandSprite", "_holeStandFrontSprite" })
                SetField(t_mole, t_sprites, t_colours);
            SetField(t_mole, "_holeStand", new[] { t_prefab.transform.Find("HoleStand").gameObject, t_prefab.transform.Find("HoleStandFront").gameObject });
            t_mole.Message.transform.SetParent(t_prefab.transform.Find("_messageParent"), false);
        });
        // Each hammer's head is part of it; only the hammer in hand shows.
        Engine.RegisterScene("Cntt_811_replaygame", typeof(MoleHammer), s_root =>
        {
            for (int i = 1; i <= 3; i++)
            {
                Transform t_hammer = s_root.transform.Find("_hammer" + i);
                s_root.transform.Find("_hammerHead" + i).SetParent(t_hammer, false);
                t_hammer.gameObject.SetActive(i == 1);
            }
        });

        Engine.Start("App");
        CommandReader.Run(Console.In, Console.Out);
    }

    /// <summary>A serialized field's value as the scene's editor would have set it.</summary>
    static void SetField(object s_owner, string s_name, object s_value)
    {
        s_owner.GetType().GetField(s_name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(s_owner, s_value);
    }

    /// <summary>Puts the named children of a root inside its "_panel", which starts hidden.</summary>
    static void InPanel(GameObject s_root, params string[] s_children)
    {
        Transform t_panel = s_root.transform.Find("_panel");
        foreach (string t_name in s_children) s_root.transform.Find(t_name).SetParent(t_panel, false);
        t_panel.gameObject.SetActive(false);
    }
}
