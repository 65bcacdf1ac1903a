/*
 * Defines the mole scene's state machine: it starts in MoleSceneStateEnter and registers the
 * Enter, Playing and Result states it can switch between.
 */
using System.Collections;

namespace Phonics
{
    public class MoleSceneFsm : FsmBase
    {
        protected override void GetEntryPointInfo(out System.Type entryPointType, out Hashtable entryPointParam)
        {
            entryPointType = typeof(MoleSceneStateEnter);
            entryPointParam = null;
        }

        protected override void RegisterStates()
        {
            _registeredStates.Add(new MoleSceneStateEnter());
            _registeredStates.Add(new MoleSceneStatePlaying());
            _registeredStates.Add(new MoleSceneStateResult());
        }
    }
}
