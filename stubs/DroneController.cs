// Stand-in for the drone controller asset (DroneController.Physics, .CameraMovement, .Propelers): a
// simulated drone that moves at the controller's rates, its camera, and the propeller script.
using System;
using UnityEngine;

namespace DroneController.Physics
{
    [Serializable]
    public class DroneMovementProfile
    {
        public float movementForwardSpeed = 750, sideMovementSpeed = 450;
    }

    /// <summary>
    /// Moves the transform each fixed step while a feed is non-zero: forward and back up to 29 m/s x
    /// movementForwardSpeed/750 reached at 95 m/s², sideways up to 18 m/s x sideMovementSpeed/450
    /// reached at 57 m/s², up 2.1 m/s, down 2.08 m/s, turning 150°/s about y. A zero feed stops it.
    /// </summary>
    public class DroneMovementScript : MonoBehaviour
    {
        public DroneMovementProfile[] profiles = { new DroneMovementProfile() };
        public int _profileIndex;
        public float customFeed_forward, customFeed_backward, customFeed_leftward, customFeed_rightward;
        public float customFeed_upward, customFeed_downward, customFeed_rotateLeft, customFeed_rotateRight;
        public bool FlightRecorderOverride;
        float forwardSpeed, sideSpeed;

        public virtual void Awake() { }

        static float Accelerate(float speed, float feed, float top, float acceleration, out float distance)
        {
            float next = feed == 0 ? 0 : Math.Clamp(speed + Math.Sign(feed) * acceleration * Time.deltaTime, -top, top);
            distance = feed == 0 ? 0 : (speed + next) / 2 * Time.deltaTime;
            return next;
        }

        protected void MovementForward()
        {
            forwardSpeed = Accelerate(forwardSpeed, customFeed_forward - customFeed_backward,
                29 * profiles[_profileIndex].movementForwardSpeed / 750, 95, out float d);
            transform.position += transform.forward * d;
        }

        protected void MovementLeftRight()
        {
            sideSpeed = Accelerate(sideSpeed, customFeed_rightward - customFeed_leftward,
                18 * profiles[_profileIndex].sideMovementSpeed / 450, 57, out float d);
            transform.position += transform.right * d;
        }

        protected void MovementUpDown() =>
            transform.position += Vector3.up * ((customFeed_upward * 2.1f - customFeed_downward * 2.08f) * Time.deltaTime);

        protected void Rotation() =>
            transform.Rotate(0, (customFeed_rotateRight - customFeed_rotateLeft) * 150 * Time.deltaTime, 0);

        protected void DroneSensorUpdate() { }
        protected void GetVelocity() { }
        protected void ClampingSpeedValues() { }
        protected void SettingControllerToInputSettings() { }
        protected void TakeOffCheck() { }
        protected void ReadyForLanding() { }
        protected void BasicDroneHoverAndRotation() { }
        protected void RotationUpdateLoop_TrickRotation() { }
        protected void Animations() { }
        protected void DroneSound() { }
        protected void CameraCorrectPickAndTranslatingInputToWSAD() { }
    }
}

namespace DroneController.CameraMovement
{
    /// <summary>
    /// While pickedMyDrone the camera keeps behind and above ourDrone; otherwise it turns to a newly
    /// given ourDrone once and is left free.
    /// </summary>
    public class CameraScript : MonoBehaviour
    {
        public GameObject ourDrone;
        public bool pickedMyDrone;
        GameObject aimedAt;

        public virtual void Awake() { }

        protected void FPVTPSCamera()
        {
            if (!ourDrone) { aimedAt = null; return; }
            Transform d = ourDrone.transform;
            if (pickedMyDrone) transform.position = d.position - d.forward * 6 + Vector3.up * 3;
            if (pickedMyDrone || aimedAt != ourDrone) transform.LookAt(d.position, Vector3.up);
            aimedAt = ourDrone;
        }

        protected void ScrollMath() { }
        protected void PickDroneToControl() { }
    }
}

namespace DroneController.Propelers
{
    /// <summary>The propeller animation; it draws nothing here.</summary>
    public class ElisaScript : MonoBehaviour
    {
        public virtual void Awake() { }
        protected void RotationInputs() { }
        protected void RotationDifferentials() { }
    }
}
