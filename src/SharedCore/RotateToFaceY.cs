/*
 * A timed action that turns a transform about Y from its current yaw to a target yaw over a fixed
 * duration, keeping its X and Z angles as they were at start.
 */
using UnityEngine;

namespace SharedCore
{
    public class RotateToFaceY : ActionBase
    {
        private Transform self;
        private Quaternion startingRotation;
        private float angle;
        private float duration;

        public RotateToFaceY(Transform self, float angleY, float duration)
        {
            this.self = self;
            this.angle = angleY;
            this.duration = duration;
        }

        public override void OnStart(Task t)
        {
            startingRotation = self.rotation;

            // Forces the turn to run toward increasing yaw. For example, a start of 350 and a
            // target of 10 gives a target of 370, which is a 20 degree turn.
            if(angle < startingRotation.eulerAngles.y)
            {
                angle += 360;
            }
        }

        public override bool Update(Task t, double dt)
        {
            // Mathf.Lerp clamps its fraction to 1, so once elapsed passes duration the yaw stays
            // at the target.
            self.rotation = Quaternion.Euler(startingRotation.eulerAngles.x, Mathf.Lerp(startingRotation.eulerAngles.y, angle, (float)t.elapsed() / duration), startingRotation.eulerAngles.z);
            return t.elapsed() >= duration;
        }
    }
}
