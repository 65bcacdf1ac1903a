/*
 * Animator state behaviour that forwards state enter and exit callbacks to the assigned
 * BaseCnttMngr.
 */
using UnityEngine;

namespace Phonics
{
    public class BaseStateMachineBehaviour : StateMachineBehaviour {

        /// <summary>
        /// While unset, OnStateEnter only logs and OnStateExit does nothing.
        /// </summary>
        public BaseCnttMngr tarMb;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Debug.Log("BaseStateMachineBehaviour.OnStateEnter.0");
            if(tarMb != null)   tarMb.OnStateEnter(animator, stateInfo, layerIndex);
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if(tarMb != null)   tarMb.OnStateExit(animator, stateInfo, layerIndex);
        }

        override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
