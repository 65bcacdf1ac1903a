/*
 * Base for states run by FsmBase. Create binds the state to its machine, Enter stores the
 * parameters and starts Sequence as a coroutine on that machine, and Leave or Delete stop it.
 */
namespace Phonics
{
	using System.Collections;
	using UnityEngine;


	//=============================================================================
	public abstract class FsmStateBase
	{
		//-------------------------------------------------------------------------
		public FsmBase Fsm { get; private set; }
		public Hashtable Param { get; protected set; }


		//-------------------------------------------------------------------------
		public virtual void Create( FsmBase fsm )
		{
			this.Fsm = fsm;
		}

		public virtual void Delete()
		{
			if ( this._corSequence != null )
			{
				this.Fsm.StopCoroutine( this._corSequence );
				this._corSequence = null;
			}

			this.Param = null;
			this.Fsm = null;
		}


		public virtual void OnPreState( string preStateName )
		{
			
		}

		public virtual void OnNextState(string nextStateName)
		{
			
		}

		public virtual void Enter( Hashtable param )
		{
			this.Param = param;
			// Runs on Fsm because a state is not a MonoBehaviour and can't start coroutines
			// itself, so Create must come before Enter.
			this._corSequence = this.Fsm.StartCoroutine( this.Sequence() );
		}

		public virtual void Leave()
		{
			if ( this._corSequence != null )
			{
				this.Fsm.StopCoroutine( this._corSequence );
				this._corSequence = null;
			}

			this.Param = null;
		}

		protected virtual IEnumerator Sequence()
		{
			yield return null;

			// Cleared after the last step so that Leave and Delete don't stop a coroutine that has
			// already finished.
			this._corSequence = null;
		}

		//-------------------------------------------------------------------------
		protected Coroutine _corSequence;
	}
}
