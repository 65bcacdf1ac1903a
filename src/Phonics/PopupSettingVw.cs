/*
 * Settings popup with three head buttons and a dimmed backdrop. OnCreate switches the popup canvas
 * to screen-space-camera rendering on the main camera, looks up each button under the panel's
 * "head" node and wires it to a coroutine. Every handler follows the same order: play the touch
 * sound, wait for the button's press motion to finish, do its own action, then send 0 through
 * outterEvent so the owner closes the popup. The two send buttons hand the log file or the
 * microphone recording to App.Inst.logMgr before closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Util;
using DG.Tweening;

/// <summary>
/// @brief  설정 팝업 뷰
/// </summary>

namespace Phonics
{
    public class PopupSettingVw : ModePopBase
    {

        GameObject _dimArea;
        GameObject _backBtn;

        GameObject _sendLogFileBtn;
        GameObject _sendVoiceLogFileBtn;

        //---------------------------------------------------------------------		
        /// <summary>
        /// @brief  초기화
        /// </summary>
        public override void OnCreate()
        {
            popupVw.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera; ;
            popupVw.GetComponent<Canvas>().worldCamera = Camera.main;

            _dimArea = popupVw.transform.Find("Dim").gameObject;
            // Tapping the dim area runs the same coroutine as the back button, so it also plays
            // the back button's press motion.
            _dimArea.GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnClickBackButton());
            });

            _backBtn = panelTransform.Find("head").transform.Find("BackBtn").gameObject;
            _backBtn.transform.localScale = Vector3.one;
            // Listeners are cleared first so that calling OnCreate again does not stack duplicate
            // handlers on the head buttons.
            _backBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            _backBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnClickBackButton());
            });

            _sendLogFileBtn = panelTransform.Find("head").transform.Find("SendLogFileBtn").gameObject;
            _sendLogFileBtn.transform.localScale = Vector3.one;
            _sendLogFileBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            _sendLogFileBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnClickSendLogFileButton());
            });

            _sendVoiceLogFileBtn = panelTransform.Find("head").transform.Find("SendVoiceLogFileBtn").gameObject;
            _sendVoiceLogFileBtn.transform.localScale = Vector3.one;
            _sendVoiceLogFileBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            _sendVoiceLogFileBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnClickSendVoiceLogFileButton());
            });


        }

        //---------------------------------------------------------------------
        /// <summary>
        /// @brief  뒤로가기..
        /// </summary>
        /// <returns>void</returns>
        IEnumerator OnClickBackButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            // Yielding on the motion coroutine delays the close until the press animation ends.
            yield return StartCoroutine(MotionEffect.MotionEffect_1(_backBtn, 1, 0.1f, 1.0f));

            // 팝업 비활성화 처리...
            outterEvent?.Invoke(0);

        }

        IEnumerator OnClickSendLogFileButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            yield return StartCoroutine(MotionEffect.MotionEffect_1(_sendLogFileBtn, 1, 0.1f, 1.0f));
            // The close event follows as soon as SendLogFile returns; nothing here checks its
            // outcome.
            App.Inst.logMgr.SendLogFile();

            // 팝업 비활성화 처리...
            outterEvent?.Invoke(0);
        }


        IEnumerator OnClickSendVoiceLogFileButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            yield return StartCoroutine(MotionEffect.MotionEffect_1(_sendVoiceLogFileBtn, 1, 0.1f, 1.0f));
            // Same flow as the log button, but it sends the microphone recording instead.
            App.Inst.logMgr.SendMicRecordFile();

            // 팝업 비활성화 처리...
            outterEvent?.Invoke(0);
        }


    }
}
