/*
 * Starts the sibling MovingObject when activated and stops it otherwise. OnInit fetches that
 * component, so OnActivate depends on OnInit having run first.
 */
using UnityEngine;

namespace Assets.Scripts.Models.MovementObjects
{
    /// <summary>
    /// RequireComponent makes Unity add a MovingObject, so the GetComponent call in OnInit finds
    /// one.
    /// </summary>
    [RequireComponent(typeof(MovingObject))]
    public class Platform : BaseActivatedObject
    {
        private MovingObject _movingObject;

        protected override void OnActivate()
        {
            if (ActivatedState)
                _movingObject.StartMoving();
            else
                _movingObject.StopMoving();
        }

        protected override void OnInit()
        {
            _movingObject = GetComponent<MovingObject>();
        }
    }
}
