/*
 * Gives life-form FSM states typed access to their behavior and life form. Initialize casts Fsm
 * with as, so a machine of another type leaves Behavior null and the GetLifeform call throws
 * NullReferenceException.
 */
using Assets.Scripts.Controllers.Characters;
using Assets.Scripts.Controllers.Characters.Behaviours;

namespace Assets.Scripts.Tools.FiniteStateMachine
{
    public class BaseStateOfLifeForm : FsmBaseState
    {
        protected BasicLifeForm Lifeform;
        protected BasicLifeFormBehavior Behavior;

        public override void Initialize()
        {
            Behavior = Fsm as BasicLifeFormBehavior;
            Lifeform = Behavior.GetLifeform();
        }
    }
}
