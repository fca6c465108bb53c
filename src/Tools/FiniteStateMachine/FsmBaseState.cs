/*
 * Base for states run by FiniteStateMachine, with empty hooks to override and a GoTo that forwards
 * to the owning machine.
 */
using UnityEngine;

namespace Assets.Scripts.Tools.FiniteStateMachine
{
    public abstract class FsmBaseState
    {
        #region Fields

        public MonoBehaviour StateParams;
        public FiniteStateMachine Fsm;

        #endregion

        #region Methods

        public virtual void Initialize()
        {
        }

        public virtual void Enter()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void Exit()
        {
        }
        
        /// <summary>
        /// Works only after the machine has assigned Fsm during its own GoTo.
        /// </summary>
        public void GoTo<TStateType>() where TStateType : FsmBaseState, new ()
        {
            Fsm.GoTo<TStateType>();
        }

        #endregion
    }
}
