/*
 * Countdown for a timed action: Init sets the time and arms it, and each ManualUpdate subtracts
 * elapsed time. Once the time reaches zero or below, IsFinished latches.
 */
namespace Assets.Scripts.Models.Interactive
{
  public class BaseActionInteractive
  {
    public bool IsFinished { get; protected set; }
    protected float ActionTime;
    protected bool IsInitialized;

    public void Init(float actionTime)
    {
      ActionTime = actionTime;
      IsFinished = false;
      IsInitialized = true;
    }

    public virtual void ManualUpdate(float deltaTime)
    {
      // Updates that arrive before Init are ignored.
      if (IsFinished || !IsInitialized)
        return;

      // Вычитаем счётчик
      ActionTime -= deltaTime;
      // Если время вышло, действие завершено
      if (ActionTime <= 0)
        IsFinished = true;
    }
  }
}
