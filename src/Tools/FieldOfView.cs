/*
 * Every 0.2 seconds checks each listed target against a view cone: within viewRadius and less than
 * half of viewAngle off the forward direction. Targets entering the cone are added once to
 * DetectedTargetsList and ones leaving it are dropped, so other code can read the list as the
 * current sightings.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.Behaviours;
using UnityEngine;

namespace Assets.Scripts.Tools
{
    public class FieldOfView : MonoBehaviour
    {
        public List<ImTarget> Targets;
        public float viewRadius;
        [Range(0, 360)] public float viewAngle;
        private Coroutine _findTarget;

        [HideInInspector] public List<Transform> DetectedTargetsList = new List<Transform>();


        private void Start()
        {
            // Started by name string, so the name must match FindTargetsWithDelay.
            _findTarget = StartCoroutine("FindTargetsWithDelay", .2f);
        }

        private IEnumerator FindTargetsWithDelay(float delay)
        {
            while (true)
            {
                // Waits before each scan, so the first check happens one delay after Start.
                yield return new WaitForSeconds(delay);
                FindVisibleTargets();
            }
        }

        private void FindVisibleTargets()
        {
            for (var i = 0; i < Targets.Count; i++)
            {
                var target = Targets[i].transform;
                if (TargetInView(target))
                {
                    if (!DetectedTargetsList.Contains(target))
                    {
                        DetectedTargetsList.Add(target);
                    }
                }
            }
            
            for (var i = 0; i < DetectedTargetsList.Count; i++)
            {
                
                var target = DetectedTargetsList[i].transform;
                if (!TargetInView(target))
                {
                    if (DetectedTargetsList.Contains(target))
                    {
                        DetectedTargetsList.Remove(target);
                    }
                }
            }
        }

        public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
        {
            if (!angleIsGlobal)
            {
                // Local angles are offset by the object's yaw; 0 gives (0,0,1) and 90 gives
                // (1,0,0) in world space.
                angleInDegrees += transform.eulerAngles.y;
            }

            return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
        }

        private bool TargetInView(Transform target)
        {
            var dirToTarget = (target.position - transform.position).normalized;
            
            // Angle test is strict and distance inclusive: with viewAngle 90 a target exactly 45
            // degrees off is outside.
            return Vector3.Angle(transform.forward, dirToTarget) < viewAngle / 2 &&
                   Vector3.Distance(transform.position, target.position) <= viewRadius;
        }

        private void OnDestroy()
        {
            if (_findTarget != null) StopCoroutine(_findTarget);
        }
    }    
}
