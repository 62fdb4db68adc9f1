/*
 * Turns block-editor commands into drone input. Each movement or rotation command sets one input
 * feed on its drone when executed, converts its value into a time through DroneManager, adds that
 * time to the drone's waitTime list and marks the drone busy. MultiCommand runs its children one
 * after another in the same call, so their feeds start together. Commands carries the name, type,
 * target index and value every command shares, and no command shown overrides Undo.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for every command. Constructors fill tgIdx and value, and both virtual methods are empty,
/// so a subclass without overrides does nothing.
/// </summary>
public class Commands
{
    public CmdName cN;
    public CmdType cT;
    public int tgIdx;
    public float value;
    public virtual void Execute(){}
    public virtual void Undo(){}
}

public class ForwardMoveCommand : Commands
{
    public DroneMovement D;
    public float Dist;
    public ForwardMoveCommand(DroneMovement d, float dst, int tix)
    {
        this.D = d;
        this.value = dst;
        this.tgIdx = tix;
        cN = CmdName.ForwardMove;
        cT = CmdType.Movement;
    }
    public override void Execute()
    {
        D.customFeed_forward = 1;
        // The second argument selects the conversion: 1 for forward and backward, 2 for left and
        // right, 3 up, 4 down, and 5 for both rotations. Sort keeps waitTime ascending because
        // tuples compare by time first and name second, so entries 2.0 and 0.5 become [0.5, 2.0]
        // with the earliest first.
        D.waitTime.Add((DroneManager.Instance.CalcDistForPressedTime(D, 1, value), cN)); D.waitTime.Sort();
        D.isCommandDoing = true;
    }
}

public class BackwardMoveCommand : Commands
{
    public DroneMovement D;
    public float Dist;
    public BackwardMoveCommand(DroneMovement d, float dst, int tix)
    {
        this.D = d;
        this.value = dst;
        this.tgIdx = tix;
        cN = CmdName.BackwardMove;
        cT = CmdType.Movement;
    }
    public override void Execute()
    {
        // Same as forward except for the feed; both share conversion code 1.
        D.customFeed_backward = 1;
        D.waitTime.Add((DroneManager.Instance.CalcDistForPressedTime(D, 1, value), cN)); D.waitTime.Sort();
        D.isCommandDoing = true;
    }
}
public class LeftMoveCommand : Commands
{
    public DroneMovement D;
    public float Dist;
    public LeftMoveCommand(DroneMovement d, float dst, int tix)
    {
        this.D = d;
        this.value = dst;
        this.tgIdx = tix;
        cN = CmdName.LeftMove;
        cT = CmdType.Movement;
    }
    public override void Execute()
    {
        D.customFeed_leftward = 1;
        D.waitTime.Add((DroneManager.Instance.CalcDistForPressedTime(D, 2, value), cN)); D.waitTime.Sort();
        D.isCommandDoing = true;
    }
}
public class RightMoveCommand : Commands
{
    public DroneMovement D;
    public float Dist;
    public RightMoveCommand(DroneMovement d, float dst, int tix)
    {
        this.D = d;
        this.value = dst;
        this.tgIdx = tix;
        cN = CmdName.RightMove;
        cT = CmdType.Movement;
    }
    public override void Execute()
    {
        D.customFeed_rightward = 1;
        D.waitTime.Add((DroneManager.Instance.CalcDistForPressedTime(D, 2, value), cN)); D.waitTime.Sort();
        D.isCommandDoing = true;
    }
}
public class UpMoveCommand : Commands
{
    public DroneMovement D;
    public float Dist;
    public UpMoveCommand(DroneMovement d, float dst, int tix)
    {
        this.D = d;
        this.value = dst;
        this.tgIdx = tix;
        cN = CmdName.UpMove;
        cT = CmdType.Movement;
    }
    public override void Execute()
    {
        D.customFeed_upward = 1;
        D.waitTime.Add((DroneManager.Instance.CalcDistForPressedTime(D, 3, value), cN)); D.waitTime.Sort();
        D.isCommandDoing = true;
    }
}
public class DownMoveCommand : Commands
{
    public DroneMovement D;
    public float Dist;
    public DownMoveCommand(DroneMovement d, float dst, int tix)
    {
        this.D = d;
        this.value = dst;
        this.tgIdx = tix;
        cN = CmdName.DownMove;
        cT = CmdType.Movement;
    }
    public override void Execute()
    {
        D.customFeed_downward = 1;
        D.waitTime.Add((DroneManager.Instance.CalcDistForPressedTime(D, 4, value), cN)); D.waitTime.Sort();
        D.isCommandDoing = true;
    }
}
public class LeftRotateCommand : Commands
{
    public DroneMovement D;
    public float Deg;
    public LeftRotateCommand(DroneMovement d, float deg, int tix)
    {
        this.D = d;
        this.value = deg;
        this.tgIdx = tix;
        cN = CmdName.LeftRotate;
        cT = CmdType.Rotate;
    }
    public override void Execute()
    {
        D.customFeed_rotateLeft = 1;
        D.waitTime.Add((DroneManager.Instance.CalcDistForPressedTime(D, 5, value), cN)); D.waitTime.Sort();
        D.isCommandDoing = true;
    }
}
public class RightRotateCommand : Commands
{
    public DroneMovement D;
    public float Deg;
    public RightRotateCommand(DroneMovement d, float deg, int tix)
    {
        this.D = d;
        this.value = deg;
        this.tgIdx = tix;
        cN = CmdName.RightRotate;
        cT = CmdType.Rotate;
    }
    public override void Execute()
    {
        D.customFeed_rotateRight = 1;
        D.waitTime.Add((DroneManager.Instance.CalcDistForPressedTime(D, 5, value), cN)); D.waitTime.Sort();
        D.isCommandDoing = true;
    }
}

public class TakeOffCommand : Commands
{
    public DroneMovement D;
    public float Dist;
    public override void Execute()
    {
        // Only sets the upward feed; unlike the movement commands it adds no waitTime entry and
        // does not set isCommandDoing.
        D.customFeed_upward = 1;
    }
}
public class LandingCommand : Commands
{
    public override void Execute()
    {
    }
}

public class MultiCommand : Commands
{
    public List<Commands> cmds;
    /// <summary>
    /// The list is stored as given rather than copied, so later changes to it show up here.
    /// </summary>
    public MultiCommand(List<Commands> m)
    {
        this.cmds = m;
        cN = CmdName.Multi;
        cT = CmdType.Multi;
    }
    public override void Execute()
    {
        Debug.Log(cmds.Count);
        // Children run in list order, so two movement children set both feeds and add two waitTime
        // entries in one call.
        for (int i = 0; i < cmds.Count; i++)
        {
            cmds[i].Execute();
        }
    }
}

public class WaitCommand : Commands
{
    public DroneMovement D;
    public float Dist;
    public WaitCommand(DroneMovement d, float time, int tix)
    {
        this.D = d;
        // The value is used directly as the wait time, with no DroneManager conversion, so 0.5
        // adds (0.5, Wait).
        this.value = time;
        this.tgIdx = tix;
        cN = CmdName.Wait;
        cT = CmdType.Wait;
    }
    public override void Execute()
    {
        D.waitTime.Add((value, cN)); D.waitTime.Sort();
        D.isCommandDoing = true;
    }
}
