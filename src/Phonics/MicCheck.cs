/*
 * Keeps a microphone toggle matched to device availability and switches its icon on click.
 * StateApply makes the toggle non-interactive when Microphone.devices is empty. ClickBtn flips
 * isOn and isOnProcess together and shows sprite 1 for off or 0 for on. OnChangedMicStateListener
 * clears isOnProcess, unsubscribes itself and runs the device check again.
 */
namespace Phonics
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class MicCheck : MonoBehaviour
    {
        bool isOnProcess;

        Toggle toggle;
        Image Image;

        /// <summary>
        /// Needs at least two sprites: index 0 for on and index 1 for off.
        /// </summary>
        public List<Sprite> listMicSprite;
        public bool isOn;
        public bool enableMic;

        private void Awake()
        {
            Image = gameObject.transform.Find("Image").GetComponent<Image>();
            toggle = gameObject.GetComponent<Toggle>();
            // Starts on without setting a sprite, so the scene's starting image should be the on
            // icon.
            isOn = true;
            StateApply();
        }
        //마이크 스위치 버튼 클릭시
        public void ClickBtn()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1);

            Debug.Log("MicCheck.ClickBtn.0" + "  isOnProcess: " + isOnProcess + "  DataMgrinstance.isMicEnable: " + GameManager.Instance.isMicEnable);
            if (isOn == true) //이미 사용중이면 끄기
            {
                isOnProcess = false;
                isOn = false;
                Image.sprite = listMicSprite[1];
            }
            else //사용중이 아니면 사용하기
            {
                isOnProcess = true;
                isOn = true;
                Image.sprite = listMicSprite[0];
            }

            Debug.Log("MicCheck.ClickBtn.1");
        }

        void OnChangedMicStateListener()
        {
            isOnProcess = false;
            Debug.Log("MicCheck.OnChangedMicStateListener.0" + "  isOnProcess: " + isOnProcess);
            EventMngr.StopListening(EventMngr.ONCHANGED_MIC_STATE, OnChangedMicStateListener);
            StateApply();
        }

        void StateApply()
        {
            if(Microphone.devices.Length == 0) //현재 사용가능한 마이크가 없으면
            {
                enableMic = false;
            }
            else
            {
                enableMic = true;
            }

            if (enableMic)
            {
                toggle.interactable = true;
            }
            else
            {
                toggle.interactable = false;
            }
        }
    }
}
