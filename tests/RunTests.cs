/*
 * Runs programs of blocks built in the editor and checks where the drones end up after simulated
 * time passes. Place drags a palette block either to the end of the top-level list or onto a
 * Multi, then finds the new block by its index and sets its target and value, so blocks must be
 * placed in program order. Locked lists the buttons that a running program turns off and that come
 * back once it ends. Position checks use ranges rather than exact values.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : SceneTest
{
    static readonly string[] Locked = { "Canvas/StartBtn", "Canvas/SaveBtn", "Canvas/LoadBtn", "Canvas/ResetBtn", "Canvas/PresetBtn", "Canvas/ObjectPanel/AddDroneBtn" };

    /// <summary>Places a palette block last in the editor, or in the editor's Multi at index multi, and sets it.</summary>
    static void Place(string block, string target, float value, int multi = -1)
    {
        // y 150 is low enough to fall below every placed block, so the block is appended; for a
        // Multi its current screen position is the drop point.
        Vector3 at = multi < 0 ? new Vector3(1350, 150) : Find(Editor + "/" + multi).transform.position;
        // Coordinates are written with the invariant culture so the action text always uses a dot
        // as the decimal separator.
        Do($"drag {Palette}/{block}CmdUI {at.x.ToString(CultureInfo.InvariantCulture)} {at.y.ToString(CultureInfo.InvariantCulture)}");
        Transform t = Find(Editor).transform;
        // The new block is the last child of the editor or of the Multi's Contents; a third inner
        // block of Multi 0, for example, gives Editor/0/Contents/2.
        string path = Editor + "/" + (multi < 0 ? t.childCount - 1 : multi + "/Contents/" + (t.GetChild(multi).Find("Contents").childCount - 1));
        Do($"pick {path}/OBJInput {target}", $"slide {path}/VALInput {value.ToString(CultureInfo.InvariantCulture)}");
    }

    static Vector3 Drone(int i) => Dm.droneList[i].transform.position;

    [Fact]
    public void StartRunsTheBlocksOnTheDronesWithTheButtonsLocked()
    {
        Place("ForwardMove", "D1", 10);
        Do("click Canvas/StartBtn", "wait 1");
        // After one second the run is still going, so every Locked button must be off.
        Assert.All(Locked, b => Assert.False(Get<Button>(b).interactable));
        Do("wait 5");
        Assert.InRange(Drone(0).z, 9.5f, 11);
        // Forward 10 ends between 9.5 and 11 on z, and the Z label shows that position with at
        // most two decimals.
        Assert.Equal("Z: " + Drone(0).z.ToString("0.##"), Get<Text>(Panels + "/0/InfoPanel/Z").text);
        Assert.All(Locked, b => Assert.True(Get<Button>(b).interactable));
    }

    [Fact]
    public void BlocksRunInOrderEachFromWhereTheLastLeftTheDroneAndAsFarAsAFirst()
    {
        // Up 5, a left turn of 90 and Forward 10 leave the drone near height 5, facing 270
        // degrees, and about 10.65 along minus x.
        Place("UpMove", "D1", 5);
        Place("LeftRotate", "D1", 90);
        Place("ForwardMove", "D1", 10);
        Do("click Canvas/StartBtn", "wait 10");
        Assert.InRange(Drone(0).y, 4.8f, 5.2f);
        Assert.Equal(270, Dm.droneList[0].transform.rotation.eulerAngles.y, 0.5f);
        Assert.Equal(-10.65f, Drone(0).x, 0.05f);
    }

    [Fact]
    public void AWaitBlockHoldsBackTheNextBlock()
    {
        Place("UpMove", "D1", 5);
        Place("Wait", "D1", 1);
        Place("UpMove", "D1", 5);
        // At 3.9 seconds the Wait still holds the second Up back, so the drone stays near 5; six
        // seconds later it has risen to about 10.
        Do("click Canvas/StartBtn", "wait 3.9");
        Assert.InRange(Drone(0).y, 4.8f, 5.2f);
        Do("wait 6");
        Assert.InRange(Drone(0).y, 9.6f, 10.4f);
    }

    [Fact]
    public void AGroupTargetMovesItsDronesTogetherAndTheNextBlockWaitsForBoth()
    {
        Do("click Canvas/ObjectPanel/AddDroneBtn", "pick " + Groups + "/0/Panel/Dropdown D1", "pick " + Groups + "/0/Panel/Dropdown D2");
        // G1 holds both drones, so Forward on G1 moves two drones at once and the Up on D1 must
        // wait for both.
        Place("ForwardMove", "G1", 10);
        Place("UpMove", "D1", 5);
        Do("click Canvas/StartBtn", "wait 0.8");
        Assert.Equal(2, Dm.cmdDroneCnt);
        Assert.Equal(Drone(0).z, Drone(1).z);
        Assert.True(Drone(0).z > 2);
        Do("wait 5");
        Assert.InRange(Drone(1).z, 9.5f, 11);
        Assert.InRange(Drone(0).y, 4.8f, 5.2f);
        // D2 never receives the Up, so its height stays exactly 0.
        Assert.Equal(0, Drone(1).y);
    }

    [Fact]
    public void AMultiBlockMovesItsDronesAtOnceAndWaitsForEachDroneOnce()
    {
        Do("click Canvas/ObjectPanel/AddDroneBtn");
        Place("Multi", "D1", 0);
        Place("ForwardMove", "D1", 10, 0);
        Place("UpMove", "D1", 5, 0);
        Place("UpMove", "D2", 5, 0);
        Do("click Canvas/StartBtn", "wait 1");
        // Three inner blocks act on two drones, and cmdDroneCnt counts 2, one per drone.
        Assert.Equal(2, Dm.cmdDroneCnt);
        Assert.True(Drone(0).z > 2 && Drone(0).y > 0.5f && Drone(1).y > 0.5f);
        Do("wait 6");
        Assert.InRange(Drone(0).z, 9.5f, 11);
        Assert.InRange(Drone(0).y, 4.8f, 5.2f);
        Assert.InRange(Drone(1).y, 4.8f, 5.2f);
        Assert.True(Get<Button>("Canvas/StartBtn").interactable);
    }

    [Fact]
    public void AMultiBlocksInnerBlockOnAGroupEmptiedByADroneDeleteRunsNothingAndUnlocks()
    {
        // G1 holds only D2, so deleting D2 empties it and leaves the Multi's inner block with no
        // drone to move.
        Do("click Canvas/ObjectPanel/AddDroneBtn", "pick " + Groups + "/0/Panel/Dropdown D2");
        Place("Multi", "D1", 0);
        Place("ForwardMove", "G1", 10, 0);
        Do("click " + Panels + "/1/InfoPanel/DelBtn", "click Canvas/StartBtn", "wait 4");
        // D1 stays at the origin, and the run must still end and unlock the buttons.
        Assert.Equal(Vector3.zero, Drone(0));
        Assert.All(Locked, b => Assert.True(Get<Button>(b).interactable));
    }

    [Fact]
    public void AHeavierDroneGoesAnotherDistanceOnTheSameBlock()
    {
        Do("type " + Panels + "/0/InfoPanel/MassField 20");
        Place("ForwardMove", "D1", 10);
        Do("click Canvas/StartBtn", "wait 6");
        // At mass 20 the same Forward 10 carries the drone past 11.2, beyond the range reached at
        // mass 10.
        Assert.True(Drone(0).z > 11.2f);
    }

    [Fact]
    public void AnEmptyEditorRunsNothingAndLeavesTheButtonsUnlocked()
    {
        Do("click Canvas/StartBtn", "wait 1");
        Assert.All(Locked, b => Assert.True(Get<Button>(b).interactable));
        Assert.Empty(Dm.commandList);
        Assert.Equal(Vector3.zero, Drone(0));
    }

    [Fact]
    public void HoldTimesFromCalcDistForPressedTimeMoveTheSimulatedDroneTheValue()
    {
        DroneMovement d = Dm.droneList[0].GetComponent<DroneMovement>();
        // Commands are executed directly on the DroneMovement without the editor, and each of the
        // three must count as done in cmdDoneCnt.
        new RightMoveCommand(d, 10, 1).Execute();
        Do("wait 2");
        Assert.InRange(Drone(0).x, 9.5f, 10.9f);
        new DownMoveCommand(d, 5, 1).Execute();
        Do("wait 3");
        // Down 5 from height 0 ends near -5.
        Assert.InRange(Drone(0).y, -5.2f, -4.8f);
        new RightRotateCommand(d, 90, 1).Execute();
        Do("wait 1");
        Assert.InRange(d.transform.rotation.eulerAngles.y, 85, 95);
        Assert.Equal(3, Dm.cmdDoneCnt);
    }
}
