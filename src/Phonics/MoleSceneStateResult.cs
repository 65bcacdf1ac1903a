/*
 * Ends a round: the time scale returns to 1, the hammer is hidden and the BGM stops. After the
 * game-over sound and 3 seconds, the score is sent with RequestGameMoleEnd, and the result panel
 * is shown when INIT_GAME_MOLE_END_DONE arrives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Phonics
{
    public class MoleSceneStateResult : MoleSceneState
    {
        public override void Enter(Hashtable param)
        {
            base.Enter(param);

            Time.timeScale = 1f;
            DirectEvent.MoleHammerShow(false);

            SoundManager.instance.StopBGM();
        }

        protected override IEnumerator Sequence()
        {
            SoundManager.instance.OnEffectSoundPlay("game_over");

            yield return new WaitForSeconds(3f);

            EventMngr.StartListening(EventMngr.INIT_GAME_MOLE_END_DONE, OnMoleEndDone);
            CmdMngr.instance.RequestGameMoleEnd(App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId, App.Inst.dataMgr.crntBookSeq, MoleManager.Instance.CurrentScore);
        }

        public override void Leave()
        {
            // Unsubscribing on Leave keeps a later reply from showing results while another state
            // is active.
            EventMngr.StopListening(EventMngr.INIT_GAME_MOLE_END_DONE, OnMoleEndDone);

            base.Leave();
        }

        private void OnMoleEndDone()
        {
            DirectEvent.MoleShowResult(isShow: true);
        }
    }
}
