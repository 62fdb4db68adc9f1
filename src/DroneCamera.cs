/*
 * Moves a free camera from the keyboard when no drone is picked. Each physics step samples WASD to
 * translate the camera and IJKL to rotate it, then calls the inherited FPVTPSCamera and
 * ScrollMath. Update calls the inherited PickDroneToControl, which runs once per frame.
 */
using UnityEngine;
using DroneController.CameraMovement;
public class DroneCamera : CameraScript
{
    bool W, S, A, D; // Camera Movement Forward Backward Left Right
    bool I, J, K, L; // Camera Rotation Pitch Roll
    public override void Awake()
    {
        base.Awake();
    }

    private void FixedUpdate()
    {
        CamMV();
        FPVTPSCamera();
        ScrollMath();
    }

    private void Update()
    {
        PickDroneToControl();
    }

    /// <summary>
    /// Returns before reading any keys while pickedMyDrone is set. Otherwise it samples the keys
    /// once per step, so all three helpers act on the same snapshot.
    /// </summary>
    void CamMV() // 카메라 WASD movement & rotation 
    {
        if (pickedMyDrone) // 내가 잡은 드론이면 작동 x
        {
            return;
        }
        W = Input.GetKey(KeyCode.W); S = Input.GetKey(KeyCode.S);
        A = Input.GetKey(KeyCode.A); D = Input.GetKey(KeyCode.D);
        I = Input.GetKey(KeyCode.I); J = Input.GetKey(KeyCode.J); K = Input.GetKey(KeyCode.K); L = Input.GetKey(KeyCode.L);

        CamMVForward();
        CamMVSide();
        CamRT();
    }
    void CamRT()
    {
        if (I)
            transform.Rotate(-1, 0, 0);
        else if (K)
            transform.Rotate(1, 0, 0);
        else if (J)
            transform.Rotate(0, -1, 0, Space.World);
        else if (L)
            transform.Rotate(0, 1, 0, Space.World);
    }
    void CamMVSide()
    {
        // Translate with no Space argument moves in local space: one unit per step along the
        // camera's own X axis. A wins when A and D are both held.
        if (A)
            transform.Translate(-1, 0, 0);
        else if (D)
            transform.Translate(1, 0, 0);
    }
    void CamMVForward()
    {
        // Moves one unit per step along the camera's local Z axis. W wins when W and S are both
        // held.
        if (W)
            transform.Translate(0, 0, 1f);
        else if (S)
            transform.Translate(0, 0, -1f);
    }
}
