/*
 * Extends the base drone controller with a timed command queue. Each physics step runs the
 * inherited sensor, speed, input and take-off steps, then the manual flight steps unless
 * FlightRecorderOverride is set. While isCommandDoing is true, a timer is compared with the first
 * (time, command) pair in waitTime. When that time is reached, the matching customFeed input is
 * zeroed and the pair is dropped. After the last pair, DoneCmd reports completion to DroneManager.
 * Update runs animations and sound and writes the drone's position into its info panel.
 */
using System.Collections.Generic;
using UnityEngine;
using DroneController.Physics;
using UnityEngine.UI;

public enum CmdName
{
    ForwardMove,
    BackwardMove,
    LeftMove,
    RightMove,
    UpMove,
    DownMove,
    LeftRotate,
    RightRotate,
    Multi,
    Wait
};

public enum CmdType
{
    Movement,
    Rotate,
    Wait,
    Multi
};

public class DroneMovement : DroneMovementScript
{
    DroneManager dm;

    /// <summary>
    /// movedDistance and rotatedDegree are zeroed by DoneCmd after each finished command.
    /// </summary>
    float movedDistance;     // Command로 움직인 거리를 담는 변수
    float pressedTime;       // 버튼 누르는 시간을 세는 변수
    float rotatedDegree;     // Command로 돌아간 각도를 담는 변수
    /// <summary>
    /// Seconds since the current command sequence began. It only advances in FixedUpdate while a
    /// command runs, and returns to 0 when the last pair expires.
    /// </summary>
    float timer;

    public bool isRight = true;
    public bool isCommandDoing;
    public float targetDistance;
    public float targetDegree;
    public float preDegree;

    public Vector3 srtPos;

    /// <summary>
    /// Times are not relative to the previous pair, because timer keeps running across removals.
    /// For example, [(1, ForwardMove), (2, UpMove)] stops forward input at 1 s and upward input at
    /// 2 s after the start.
    /// </summary>
    public List<(float, CmdName)> waitTime = new List<(float, CmdName)>();

    /// <summary>
    /// Must run once when a command ends so DroneManager's cmdDoneCnt advances; it also clears the
    /// per-command distance and angle counters.
    /// </summary>
    public void DoneCmd()
    {
        dm.cmdDoneCnt++;    // 커맨드 동작 끝났을 때 무조건 실행 시켜줘야함.
        movedDistance = 0.0f;
        rotatedDegree = 0.0f;
    }
    public override void Awake()
    {
        base.Awake();
        dm = DroneManager.Instance;
    }

    private void FixedUpdate()
    {
        DroneSensorUpdate();
        GetVelocity();
        ClampingSpeedValues();
        SettingControllerToInputSettings();
        TakeOffCheck();

        if (FlightRecorderOverride == false)
        {
            ReadyForLanding();
            MovementUpDown();
            MovementLeftRight();
            Rotation();
            MovementForward();
            BasicDroneHoverAndRotation();
        }

        if(isCommandDoing == true)
        {
            // Only index 0 is tested, so at most one pair expires per step. Pairs whose times have
            // already passed expire on successive steps.
            if (timer >= waitTime[0].Item1)
            {
                // Multi and Wait have no case here, so their expiry only advances the queue.
                switch (waitTime[0].Item2)
                {
                    case CmdName.ForwardMove:
                        customFeed_forward = 0.0f;
                        break;
                    case CmdName.BackwardMove:
                        customFeed_backward = 0.0f;
                        break;
                    case CmdName.LeftMove:
                        customFeed_leftward = 0.0f;
                        break;
                    case CmdName.RightMove:
                        customFeed_rightward = 0.0f;
                        break;
                    case CmdName.UpMove:
                        customFeed_upward = 0.0f;
                        break;
                    case CmdName.DownMove:
                        customFeed_downward = 0.0f;
                        break;
                    case CmdName.LeftRotate:
                        customFeed_rotateLeft = 0.0f;
                        break;
                    case CmdName.RightRotate:
                        customFeed_rotateRight = 0.0f;
                        break;
                }

                // The last pair ends the whole command: the flag and timer are reset, DoneCmd
                // runs, and the list is emptied.
                if (waitTime.Count == 1)
                {
                    isCommandDoing = false;
                    timer = 0.0f;

                    DoneCmd();

                    waitTime.Clear();
                }
                else
                {
                    waitTime.RemoveAt(0);
                }
            }
            // Inside FixedUpdate, Time.deltaTime returns the fixed step. A finished command's reset
            // timer is not counted, so the next command starts from 0.
            if (isCommandDoing) timer += Time.deltaTime;
        }
    }
    private void Update()
    {
        RotationUpdateLoop_TrickRotation();
        Animations();
        DroneSound();
        CameraCorrectPickAndTranslatingInputToWSAD();

        // The panel is found by this drone's sibling index among objectPanelUI's children, so
        // drone order and panel order must match. The "0.##" format keeps up to two decimals:
        // 3.14159 shows as 3.14, and 2.0 shows as 2.
        dm.objectPanelUI.transform.GetChild(transform.GetSiblingIndex()).Find("InfoPanel/X").GetComponent<Text>().text = "X: " + transform.position.x.ToString("0.##");
        dm.objectPanelUI.transform.GetChild(transform.GetSiblingIndex()).Find("InfoPanel/Y").GetComponent<Text>().text = "Y: " +  transform.position.y.ToString("0.##");
        dm.objectPanelUI.transform.GetChild(transform.GetSiblingIndex()).Find("InfoPanel/Z").GetComponent<Text>().text = "Z: " + transform.position.z.ToString("0.##");
    }
}
