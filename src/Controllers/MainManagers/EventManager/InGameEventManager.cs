/*
 * Keeps a list of in-game events, ticks each one every frame through ManualUpdate, and starts
 * events by type or stops them all on request.
 */
using Assets.Scripts.Controllers.World.Base;
using System.Collections.Generic;
using UnityEngine;
namespace Assets.Scripts.Controllers.MainManagers.EventManager
{
  public class InGameEventManager : MonoBehaviour, IInitializable
  {
    public List<InGameEventBase> Events;
    

    private void Update()
    {
      if(Events == null) return;
      for (int i = 0; i < Events.Count; i++)
        Events[i].ManualUpdate();
    }

    public void Init(GameManager gameManager)
    {
      // Any list set before Init is replaced, so there are no events until something adds them.
      Events = new List<InGameEventBase>();
    }

    public void StartEvent(InGameEvents inGameEvent)
    {
      for (int i = 0; i < Events.Count; i++)
      {
        InGameEventBase currentEvent = Events[i];
        // Starts every matching event, not only the first, and skips any that is not Disabled, so
        // a running event is never restarted.
        if (currentEvent.EventType == inGameEvent && currentEvent.EventState == EventState.Disabled)
          currentEvent.StartEvent();
      }
    }

    public void StopAllEvents()
    {
      for (int i = 0; i < Events.Count; i++)
        Events[i].StopEvent();
    }
  }
}
