/*
 * Runs a repeating timed event as a state machine that its owner advances by calling ManualUpdate
 * once per frame. StartEvent moves it from Disabled to Starting. After StartTime seconds,
 * StartEventAction runs and the event is InProgress until EventTime elapses; then StopEventAction
 * runs and it sits in Wait until RepeatTime, counted from the last start, elapses and it starts
 * again. StopEvent returns it to Disabled, and the next update clears all timers. Both actions are
 * invoked without a null check, so a subclass must assign them before the event first starts.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Controllers.MainManagers.EventManager
{
    public class InGameEventBase
    {
        protected TimeSpan StartDurationTime;
        protected TimeSpan EventDurationTime;
        protected TimeSpan RepeatDurationTime;

        protected float StartTimer;
        protected float RepeatTimer;
        protected float EventTimer;

        protected float StartTime;
        protected float RepeatTime;
        protected float EventTime;

        protected Action StartEventAction; //delegate that indicate action when event starts
        protected Action StopEventAction; //delegate that indicates action when event stops

        /// <summary>
        /// An event longer than its repeat period is rejected, while equal durations are accepted.
        /// </summary>
        public InGameEventBase(TimeSpan startTime, TimeSpan eventDuration, TimeSpan repeatDuration)
        {
            if (eventDuration > repeatDuration)
                throw new ArgumentException("eventEventDuration must be less than repeatDuration");

            EventState = EventState.Disabled;
            StartDurationTime = startTime;
            EventDurationTime = eventDuration;
            RepeatDurationTime = repeatDuration;

            InitTimers();
        }
        #region public members
        public InGameEvents EventType { get; protected set; }
        public EventState EventState { get; protected set; }

        public virtual void StartEvent()
        {
            EventState = EventState.Starting;
        }

        /// <summary>
        /// Uses Time.deltaTime, so it must be called from a frame update to count real seconds.
        /// </summary>
        public virtual void ManualUpdate()
        {
            var deltaTime = Time.deltaTime;
            switch (EventState)
            {
                case EventState.Starting:

                    StartTimer += deltaTime;
                    if (StartTimer >= StartTime)
                    {
                        StartEventAction();
                        StartTimer = 0;
                        EventState = EventState.InProgress;
                    }
                    break;

                case EventState.InProgress:

                    // RepeatTimer also runs while active, so the period covers active plus waiting
                    // time: a 10 s event with a 60 s repeat is active for 10 s and waits for 50 s.
                    RepeatTimer += deltaTime;
                    EventTimer += deltaTime;

                    // When both timers elapse in the same frame, the event is stopped first and
                    // then restarted, which happens every cycle when event and repeat durations
                    // are equal.
                    if (EventTimer >= EventTime)
                        EventTimerOnElapsed();

                    if (RepeatTimer >= RepeatTime)
                        RepeatTimerOnElapsed();

                    break;
                case EventState.Wait:

                    RepeatTimer += deltaTime;
                    if (RepeatTimer >= RepeatTime)
                        RepeatTimerOnElapsed();
                    break;
                case EventState.Disabled:
                    StartTimer = 0;
                    EventTimer = 0;
                    RepeatTimer = 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// StopEventAction runs only if the event is active; stopping during Starting or Wait skips
        /// it.
        /// </summary>
        public virtual void StopEvent()
        {
            if (EventState == EventState.InProgress)
                StopEventAction();
            EventState = EventState.Disabled;
        }
        #endregion

        #region protected logic
        /// <summary>
        /// Restarts the cycle from either InProgress or Wait and counts the next period from zero.
        /// </summary>
        protected virtual void RepeatTimerOnElapsed()
        {
            RepeatTimer = 0f;
            EventState = EventState.InProgress;
            StartEventAction();
        }

        /// <summary>
        /// Leaves RepeatTimer running, so the wait lasts only for the rest of the period.
        /// </summary>
        protected virtual void EventTimerOnElapsed()
        {
            StopEventAction();
            EventState = EventState.Wait;
            EventTimer = 0f;
        }
        #endregion

        #region InitFun
        /// <summary>
        /// Called from the base constructor, so an override runs before the subclass constructor
        /// body has set any of its own fields.
        /// </summary>
        protected virtual void InitTimers()
        {
            StartTimer = 0f;
            StartTime = (float)StartDurationTime.TotalSeconds;

            EventTimer = 0f;
            EventTime = (float)EventDurationTime.TotalSeconds;

            RepeatTimer = 0f;
            RepeatTime = (float)RepeatDurationTime.TotalSeconds;
        }
        #endregion
    }
}
