/*
 * Opens a confirmation panel on a pause event and freezes the game by setting Time.timeScale to 0.
 * No resumes at the saved scale, and Yes stops the music and loads the UnitList scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class MolePauseUI : MonoBehaviour
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private Button _noButton;
        [SerializeField] private Button _yesButton;

        private float _oldTimeScale;

        private void Awake()
        {
            _noButton.onClick.AddListener(OnClickNoButton);
            _yesButton.onClick.AddListener(OnClickYesButton);

            DirectEvent.OnPause += OnPause;
        }

        private void OnDestroy()
        {
            DirectEvent.OnPause -= OnPause;
        }

        private void OnClickNoButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            _panel.SetActive(false);

            // A saved scale of 0 is replaced by 1 so resuming never leaves the game frozen, for
            // example when a second pause recorded the already paused scale.
            if (_oldTimeScale == 0f)
            {
                _oldTimeScale = 1f;
            }

            Time.timeScale = _oldTimeScale;
        }

        private void OnClickYesButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            SoundManager.instance.StopBGM();
            _panel.SetActive(false);

            Time.timeScale = 1f;
            DirectEvent.ChangeScene("UnitList");
        }

        private void OnPause(bool isPause)
        {
            // Unpause events are ignored here; the panel's buttons do the resuming.
            if (!isPause)
            {
                return;
            }

            _panel.SetActive(true);

            _oldTimeScale = Time.timeScale;
            Time.timeScale = 0f;
        }
    }
}
