/*
 * Sets up a round and plays the ready and go countdown before handing over to
 * MoleSceneStatePlaying. The hammer is hidden, the first question and the stage are prepared, the
 * banners are shown one second apart, and then the hammer is shown again.
 */
using System.Collections;
using UnityEngine;

namespace Phonics
{
    public class MoleSceneStateEnter : MoleSceneState
    {
        protected override IEnumerator Sequence()
        {
            DirectEvent.MoleHammerShow(false);

            MoleManager.Instance.PrepareNextQuestion();

            MoleManager.Instance.MoleStage.PrepareStage();
            MoleManager.Instance.MoleStage.InitMoles();

            yield return new WaitForSeconds(0.5f);

            DirectEvent.MoleNotifyUI("ready");

            yield return new WaitForSeconds(1f);

            DirectEvent.MoleNotifyUI("go");

            yield return new WaitForSeconds(1f);

            DirectEvent.MoleNotifyUI("hide");

            DirectEvent.MoleHammerShow(true);

            yield return new WaitForSeconds(0.5f);

            _corSequence = null;
            Fsm.ChangeState<MoleSceneStatePlaying>();
            
            // The play speed is applied only after the switch, so the countdown runs at the
            // previous time scale.
            Time.timeScale = MoleManager.Instance.CurrentPlaySpeed;
        }
    }
}
