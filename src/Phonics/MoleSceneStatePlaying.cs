/*
 * Runs the timed part of a round. On enter it starts the BGM, shows the current question and
 * starts the moles. Its sequence drains MoleManager.PlayLeftTime every frame until it reaches 0,
 * then switches to MoleSceneStateResult. Along the way it drives a countdown loop sound and, when
 * auto speed is on, steps the play speed with the time left.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Phonics
{
    public class MoleSceneStatePlaying : MoleSceneState
    {
        /// <summary>
        /// Tracks whether the countdown loop is playing, so it is started once and stopped once,
        /// including on Leave.
        /// </summary>
        private bool _isPlayCountdownSound;

        public override void Enter(Hashtable param)
        {
            base.Enter(param);
            
            MoleManager.Instance.PlayBGM();
            DirectEvent.MoleShowNextQuestion(App.Inst.dataMgr.dataMoleOption.QuestionList[MoleManager.Instance.CurrentQuestionIndex]);
            MoleManager.Instance.MoleStage.StartMoleStandingAction();
        }

        public override void Leave()
        {
            MoleManager.Instance.MoleStage.EndMoleStaingAction();
            
            if (_isPlayCountdownSound)
            {
                SoundManager.instance.StopLoopEffectSound();
                _isPlayCountdownSound = false;
            }

            base.Leave();
        }

        protected override IEnumerator Sequence()
        {
            do
            {
                yield return null;

                // Time.deltaTime is scaled, so at a play speed of 2 the timer drains twice as fast
                // in real seconds.
                MoleManager.Instance.PlayLeftTime -= Time.deltaTime;
                if (MoleManager.Instance.PlayLeftTime <= 5f)
                {
                    if (!_isPlayCountdownSound)
                    {
                        SoundManager.instance.OnLoopEffectSoundPlay("countdown");
                        _isPlayCountdownSound = true;
                    }
                }
                else
                {
                    // Stops the loop again if time is added back above 5 seconds.
                    if (_isPlayCountdownSound)
                    {
                        SoundManager.instance.StopLoopEffectSound();
                        _isPlayCountdownSound = false;
                    }
                }

                if (App.Inst.dataMgr.dataMoleOption.IsAutoChangeSpeed)
                {
                    // Each quarter of the round maps to one PlaySpeedArray entry, so the array
                    // needs at least four. With PlayTime 60 and 40 seconds left, the ratio is 0.67
                    // and entry 1 is used. Speed and music change only when the scale differs, so
                    // the BGM is not restarted every frame.
                    float ratio = MoleManager.Instance.PlayLeftTime / MoleManager.Instance.PlayTime;
                    float playSpeed = 1;
                    if (ratio >= 0.75f)
                    {
                        playSpeed = App.Inst.dataMgr.dataMoleOption.PlaySpeedArray[0];
                    }
                    else if (ratio >= 0.50f)
                    {
                        playSpeed = App.Inst.dataMgr.dataMoleOption.PlaySpeedArray[1];
                    }
                    else if (ratio >= 0.25f)
                    {
                        playSpeed = App.Inst.dataMgr.dataMoleOption.PlaySpeedArray[2];
                    }
                    else
                    {
                        playSpeed = App.Inst.dataMgr.dataMoleOption.PlaySpeedArray[3];
                    }

                    if (Time.timeScale != playSpeed)
                    {
                        MoleManager.Instance.CurrentPlaySpeed = playSpeed;
                        Time.timeScale = playSpeed;
                        MoleManager.Instance.PlayBGM();
                    }
                }
            } while (MoleManager.Instance.PlayLeftTime > 0f);

            _corSequence = null;
            Fsm.ChangeState<MoleSceneStateResult>();
        }
    }
}
