/*
 * Drives a finite state machine whose states are plain objects registered by a subclass. Create
 * fills the state list through RegisterStates, binds each state to this component, then enters the
 * entry state the subclass names. ChangeState leaves the active state and enters the registered
 * state of the requested type. Delete leaves the active state, deletes every state and clears the
 * list.
 */
namespace Phonics
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;


	//=============================================================================
	public abstract class FsmBase : MonoBehaviour
	{
		//-------------------------------------------------------------------------
		public FsmStateBase ActivatedState { get; private set; }


		//-------------------------------------------------------------------------
		public virtual void Create()
		{
			this.RegisterStates();

			foreach( var state in this._registeredStates ) 
			{
				state.Create( this );
			}

			this.GetEntryPointInfo( out var type, out var param );
			// A null entry type leaves the machine with no active state after Create.
			if ( type != null )
			{
				this.ChangeState( type, param );
			}
		}

		public virtual void Delete()
		{
			if ( this.ActivatedState != null )
			{
				var state = this.ActivatedState;
				// Cleared before Leave runs, so code run from Leave sees no active state.
				this.ActivatedState = null;
				state.Leave();
			}

			foreach( var state in this._registeredStates )
			{
				state.Delete();
			}

			this.UnregisterStates();
		}

		//-------------------------------------------------------------------------
		public void ChangeState<T>( Hashtable param = null ) where T : FsmStateBase
		{
			this.ChangeState( typeof(T), param );
		}

		public void ChangeState( Type type, Hashtable param )
		{
			string preStateName = String.Empty;

			if ( this.ActivatedState != null )
			{
				var preState = this.ActivatedState;
				this.ActivatedState = null;

				preStateName = preState.GetType().Name;
				preState.OnNextState( type.Name );
				preState.Leave();
			}

			// Matches the exact runtime type; if none is registered, the machine is left with no
			// active state. Changing to the active type leaves and re-enters the same instance.
			var state = this._registeredStates.Find( x => x.GetType().Equals( type ) );
			if ( state != null )
			{
				this.ActivatedState = state;
				this.ActivatedState.OnPreState( preStateName );
				this.ActivatedState.Enter( param );
			}
		}

		protected abstract void GetEntryPointInfo( out Type entryPointType, out Hashtable entryPointParam );
		protected abstract void RegisterStates();

		protected virtual void UnregisterStates()
		{
			this._registeredStates.Clear();
		}

		//-------------------------------------------------------------------------
		protected List<FsmStateBase> _registeredStates	= new List<FsmStateBase>();
	}
}
