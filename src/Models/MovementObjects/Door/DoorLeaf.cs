/*
 * Opening sends the leaf to its first linked waypoint, and closing sends it to its second.
 */
namespace Assets.Scripts.Models.MovementObjects.Door
{
    public class DoorLeaf : MovingObject
    {
        public void ChangeState(bool isOpened)
        {
            MoveTo(LinkedWayPoints[isOpened ? 0 : 1]);
        }

    }
}
