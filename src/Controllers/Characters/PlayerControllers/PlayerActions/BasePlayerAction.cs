/*
 * Base for timed player actions: each OnUpdate adds the frame's delta to the elapsed time, and
 * marks the action done once that reaches ActionTime.
 */
namespace Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions {
    public class BasePlayerAction {
        public bool IsDone { get; protected set; }

        protected float CurrentActionTime;
        protected float ActionTime;

        public virtual void Init() {
        }
        
        public virtual void OnUpdate(float deltaTime) {
            if (IsDone) return;
            CurrentActionTime += deltaTime;
            if (CurrentActionTime >= ActionTime) IsDone = true;
        }
    }
}
