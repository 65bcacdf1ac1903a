/*
 * Base for the mole scene states; it broadcasts each state's type on enter and leave so UI can
 * react to state changes.
 */
using System.Collections;

namespace Phonics
{
    public class MoleSceneState : FsmStateBase
    {
        public override void Enter(Hashtable param)
        {
            base.Enter(param);

            DirectEvent.MoleChangeSceneStateEnter(GetType());
        }

        public override void Leave()
        {
            DirectEvent.MoleChangeSceneStateLeave(GetType());
            
            base.Leave();
        }
    }
}
