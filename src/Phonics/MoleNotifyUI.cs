/*
 * Shows the ready and go banners in response to MoleNotifyUI events, playing each banner's tween
 * from the start along with its sound. The Enter scene state sends ready, go and hide in that
 * order.
 */
using DG.Tweening;
using UnityEngine;

namespace Phonics
{
    public class MoleNotifyUI : MonoBehaviour
    {
        public const string READY = "ready";
        public const string GO = "go";
        public const string HIDE = "hide";

        [SerializeField] private GameObject _readyGo;
        [SerializeField] private GameObject _go;

        private void Awake()
        {
            DirectEvent.OnMoleNotifyUI += OnMoleNotifyUI;
        }

        private void OnDestroy()
        {
            DirectEvent.OnMoleNotifyUI -= OnMoleNotifyUI;
        }

        /// <summary>
        /// Both banners are hidden first, so each message replaces the last one; hide, or any
        /// unrecognised message, leaves nothing visible.
        /// </summary>
        private void OnMoleNotifyUI(string message)
        {
            _readyGo.SetActive(false);
            _go.SetActive(false);

            if (string.Equals(message, HIDE))
            {
                return;
            }

            if (string.Equals(message, READY))
            {
                _readyGo.SetActive(true);

                DOTweenAnimation doTweenAnimation = _readyGo.GetComponent<DOTweenAnimation>();
                if (doTweenAnimation != null)
                {
                    // Rewinding before playing restarts the animation even if it already ran in an
                    // earlier round.
                    doTweenAnimation.DORewind();
                    doTweenAnimation.DOPlay();
                }

                SoundManager.instance.OnEffectSoundPlay("_ready");
            }
            else if (string.Equals(message, GO))
            {
                _go.SetActive(true);

                DOTweenAnimation doTweenAnimation = _go.GetComponent<DOTweenAnimation>();
                if (doTweenAnimation != null)
                {
                    doTweenAnimation.DORewind();
                    doTweenAnimation.DOPlay();
                }

                SoundManager.instance.OnEffectSoundPlay("_go");
            }
        }
    }
}
