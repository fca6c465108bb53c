/*
 * Activating the door forwards the current ActivatedState to each leaf in DoorLeaves, so all
 * leaves change together.
 */
using UnityEngine;

namespace Assets.Scripts.Models.MovementObjects.Door
{
    public class Door : BaseActivatedObject
    {
        public DoorLeaf[] DoorLeaves;

        protected override void OnActivate()
        {
            foreach (var leaf in DoorLeaves)
                leaf.ChangeState(ActivatedState);
        }
    }
}
