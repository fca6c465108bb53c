/*
 * Runs a single current state and replaces it on each GoTo with a new instance of the requested
 * type. The machine starts in an empty ZeroState, so the first GoTo's Exit does nothing. Each
 * transition calls the old state's Exit, wires the new state to the shared MonoBehaviour and to
 * this machine, calls Initialize, raises OnStateChanged and finally calls Enter.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Tools.FiniteStateMachine
{
    public class FiniteStateMachine
    {
        #region Fields

        protected System.Action<FiniteStateMachine> OnStateChanged;

        private FsmBaseState _state = new ZeroState();

        #endregion

        #region Constructors

        public FiniteStateMachine(MonoBehaviour mainObject)
        {
            StateParams = mainObject;
        }

        #endregion

        #region Properties

        public FsmBaseState CurrentState
        {
            get { return _state; }
        }

        protected MonoBehaviour StateParams { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Each GoTo constructs a fresh state object, so no data stored in a state survives a
        /// transition; a GoTo made inside Enter starts only after this transition has finished its
        /// setup.
        /// </summary>
        public void GoTo<TStateType>() where TStateType : FsmBaseState, new()
        {
            var state = new TStateType();
            _state.Exit();
            _state = state;
            _state.StateParams = StateParams;
            _state.Fsm = this;
            _state.Initialize();
            if (OnStateChanged != null)
                OnStateChanged(this);
            _state.Enter();
        }

        public Type CurrentStateType
        {
            get { return _state.GetType(); }
        }

        #endregion

        #region Utility classes

        public class ZeroState : FsmBaseState
        {
            #region Methods

            public override void Enter()
            {
            }

            public override void Exit()
            {
            }

            #endregion
        }

        #endregion
    }
}
