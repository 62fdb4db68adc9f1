/*
 * Checks how adding, deleting, renaming and grouping drones spreads through the scene: drone
 * positions, ID tags, info panels, group dropdowns, block target dropdowns and the camera. Choices
 * reads a Dropdown's option texts in order and Tag reads the ID label of the drone at a given
 * index under Drones. Each test starts from the single drone D1 and the first group that
 * SceneTest's fresh scene provides, and changes them only through Do actions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DroneAndGroupTests : SceneTest
{
    static string[] Choices(string path) => Get<Dropdown>(path).options.Select(o => o.text).ToArray();
    static string Tag(int drone) => Get<Text>($"Drones/{drone}/Canvas/IDLabel/Text").text;

    [Fact]
    public void AddedDronesStandFiveApartAndJoinEveryChoice()
    {
        // Two clicks on top of the starting drone make three; the short wait gives the camera time
        // to turn to the newest drone, as the last assertion checks.
        Do("click Canvas/ObjectPanel/AddDroneBtn", "click Canvas/ObjectPanel/AddDroneBtn", "wait 0.1");
        // Drones are spaced 5 apart on x, so indices 0, 1 and 2 stand at 0, 5 and 10.
        Assert.Equal(new[] { 0f, 5, 10 }, Dm.droneList.Select(d => d.transform.position.x));
        Assert.Equal("DRONE 3", Get<InputField>(Panels + "/2/InfoPanel/Name").text);
        Assert.Equal("D3", Tag(2));
        Assert.Equal(new[] { "D1", "D2", "D3" }, Choices(Palette + "/0/OBJInput"));
        // A group dropdown starts with Add drone, followed only by drones not yet in that group.
        Assert.Equal(new[] { "Add drone", "D1", "D2", "D3" }, Choices(Groups + "/0/Panel/Dropdown"));
        Transform cam = Camera.main.transform;
        Assert.Equal((Dm.droneList[2].transform.position - cam.position).normalized, cam.forward);
    }

    [Fact]
    public void DeletingADroneRenumbersTheLaterOnesInTagsGroupsAndBlocks()
    {
        // D3 is put into G1 before D2 is deleted, so the group, its list and the block choices
        // must all follow the renumbering.
        Do("click Canvas/ObjectPanel/AddDroneBtn", "click Canvas/ObjectPanel/AddDroneBtn", "pick " + Groups + "/0/Panel/Dropdown D3");
        Do("click " + Panels + "/1/InfoPanel/DelBtn");
        // The remaining drones keep their places, and the one at x 10, formerly D3, becomes D2.
        Assert.Equal(new[] { 0f, 10 }, Dm.droneList.Select(d => d.transform.position.x));
        Assert.Equal(new[] { "D1", "D2" }, new[] { Tag(0), Tag(1) });
        Assert.Equal(new[] { "D2" }, Get<GroupUI>(Groups + "/0/Panel/Dropdown").dList);
        Assert.Equal("D2", Get<Text>(Groups + "/0/GroupList/0/Text").text);
        Assert.Equal(new[] { "Add drone", "D1" }, Choices(Groups + "/0/Panel/Dropdown"));
        // G1 still holds the renumbered D2, so it stays among the block target choices after the
        // drones.
        Assert.Equal(new[] { "D1", "D2", "G1" }, Choices(Palette + "/4/OBJInput"));
    }

    [Fact]
    public void DroneOnesAndGroupOnesDeleteButtonsAreLocked()
    {
        // The first drone's delete button must do nothing, leaving two drones in the list and
        // under Drones.
        Do("click Canvas/ObjectPanel/AddDroneBtn", "click " + Panels + "/0/InfoPanel/DelBtn");
        Assert.Equal(2, Dm.droneList.Count);
        Assert.Equal(2, Find("Drones").transform.childCount);
        // Likewise the first group's delete button leaves G1 next to the newly added G2.
        Do("click " + Groups + "/AddGroupBtn", "click " + Groups + "/0/Panel/Button");
        Assert.Equal(new[] { "G1", "G2" }, new[] { 0, 1 }.Select(i => Get<Text>(Groups + "/" + i + "/Panel/Text").text));
    }

    [Fact]
    public void NameAndMassGoToTheDroneAndMassSetsItsSpeeds()
    {
        // Mass feeds the speeds: the default mass 10 gives 750 forward, as the reset test shows,
        // and mass 20 here gives 375 forward and 225 sideways.
        Do("click Canvas/ObjectPanel/AddDroneBtn", "type " + Panels + "/1/InfoPanel/Name Scout", "type " + Panels + "/1/InfoPanel/MassField 20");
        DroneInfo info = Dm.droneList[1].GetComponent<DroneInfo>();
        DroneMovement move = Dm.droneList[1].GetComponent<DroneMovement>();
        Assert.Equal(("Scout", 20f), (info.name, info.mass));
        Assert.Equal((375f, 225f), (move.profiles[0].movementForwardSpeed, move.profiles[0].sideMovementSpeed));

        // Text that is not a number logs a FormatException to the captured console and leaves the
        // mass at 10, while a later name change on the same panel still applies.
        Do("type " + Panels + "/0/InfoPanel/MassField heavy", "type " + Panels + "/0/InfoPanel/Name Lead");
        Assert.Contains("FormatException", output.ToString());
        Assert.Equal(("Lead", 10f), (Dm.droneList[0].GetComponent<DroneInfo>().name, Dm.droneList[0].GetComponent<DroneInfo>().mass));
    }

    [Fact]
    public void CameraAimsAtAPickedDroneFollowsItOnAutoCamAndMovesFreely()
    {
        Transform cam = Camera.main.transform;
        // Clicking a drone's panel aims the camera at it; drone 0 stands at the origin, so forward
        // points along minus the camera position.
        Do("click Canvas/ObjectPanel/AddDroneBtn", "click " + Panels + "/0", "wait 0.1");
        Assert.Equal((-cam.position).normalized, cam.forward);

        Do("click Canvas/CamToggle/CamBtn", "wait 0.1");
        Assert.Equal("AutoCam", Get<Text>("Canvas/CamToggle/Text").text);
        // AutoCam places the camera at the fixed point (0, 3, -6) behind the drone at the origin.
        Assert.Equal(new Vector3(0, 3, -6), cam.position);

        // A second click switches to FreeCam, and holding W for one second must carry the camera
        // more than 40 units forward from z -6.
        Do("click Canvas/CamToggle/CamBtn", "key W 1");
        Assert.Equal("FreeCam", Get<Text>("Canvas/CamToggle/Text").text);
        Assert.True(cam.position.z > -6 + 40);
        float heading = cam.rotation.eulerAngles.y;
        Do("key L 1");
        // Holding L for one second turns the heading by 45 to 55 degrees.
        Assert.InRange(cam.rotation.eulerAngles.y - heading, 45, 55);
    }

    [Fact]
    public void GroupsTakeMembersFromTheirDropdownAndRenumberWhenOneIsDeleted()
    {
        // Two AddGroupBtn clicks create G2 and G3 next to G1.
        Do("click Canvas/ObjectPanel/AddDroneBtn", "click " + Groups + "/AddGroupBtn", "click " + Groups + "/AddGroupBtn");
        Assert.Equal("G3", Get<Text>(Groups + "/2/Panel/Text").text);

        // Picking a drone moves it from the dropdown's options into dList, and a first member
        // makes G1 a block target choice.
        Do("pick " + Groups + "/0/Panel/Dropdown D2");
        Assert.Equal(new[] { "D2" }, Get<GroupUI>(Groups + "/0/Panel/Dropdown").dList);
        Assert.Equal(new[] { "Add drone", "D1" }, Choices(Groups + "/0/Panel/Dropdown"));
        Assert.Equal(new[] { "D1", "D2", "G1" }, Choices(Palette + "/0/OBJInput"));

        // Removing the only member restores D2 to the options and takes G1 off the block choices.
        Do("click " + Groups + "/0/GroupList/0/Button");
        Assert.Empty(Get<GroupUI>(Groups + "/0/Panel/Dropdown").dList);
        Assert.Equal(new[] { "Add drone", "D1", "D2" }, Choices(Groups + "/0/Panel/Dropdown"));
        Assert.Equal(new[] { "D1", "D2" }, Choices(Palette + "/0/OBJInput"));

        // G3 gains D1 and becomes the palette block's target before G2 is deleted, so G3 must be
        // renamed G2 everywhere, including the target stored in the block.
        Do("pick " + Groups + "/2/Panel/Dropdown D1", "pick " + Palette + "/0/OBJInput G3", "click " + Groups + "/1/Panel/Button");
        // The count of 3 includes AddGroupBtn, which sits beside the group sets under the same
        // parent.
        Assert.Equal(3, Find(Groups).transform.childCount);
        Assert.Equal("G2", Get<Text>(Groups + "/1/Panel/Text").text);
        Assert.Equal("G2", Get<CommandUI>(Palette + "/0").GetTargetObj());
        Assert.Equal(new[] { "D1", "D2", "G2" }, Choices(Palette + "/0/OBJInput"));
    }

    [Fact]
    public void OnlyAGroupsFirstMemberAddsItToTheBlocksAndOnlyItsLastTakesItOut()
    {
        // With G1 holding D1 and D2, removing the first listed member leaves G1 among the choices;
        // only removing the last one takes it out.
        Do("click Canvas/ObjectPanel/AddDroneBtn", "pick " + Groups + "/0/Panel/Dropdown D1", "pick " + Groups + "/0/Panel/Dropdown D2");
        Assert.Equal(new[] { "D1", "D2", "G1" }, Choices(Palette + "/0/OBJInput"));
        Do("click " + Groups + "/0/GroupList/0/Button");
        Assert.Equal(new[] { "D2" }, Get<GroupUI>(Groups + "/0/Panel/Dropdown").dList);
        Assert.Equal(new[] { "D1", "D2", "G1" }, Choices(Palette + "/0/OBJInput"));
        Do("click " + Groups + "/0/GroupList/0/Button");
        Assert.Equal(new[] { "D1", "D2" }, Choices(Palette + "/0/OBJInput"));
    }

    [Fact]
    public void TabsBringTheirPanelToTheFrontAndSwapColours()
    {
        // The chosen tab's panel moves to sibling index 1, and its button turns #F9F7F7 while the
        // other tab's button turns #112D4E.
        Do("click Canvas/GroupSetBtn");
        Assert.Equal(1, Find(Groups).transform.GetSiblingIndex());
        Assert.Equal("#F9F7F7", Get<Image>("Canvas/GroupSetBtn").color.ToString());
        Assert.Equal("#112D4E", Get<Image>("Canvas/CmdSetBtn").color.ToString());
        Do("click Canvas/CmdSetBtn");
        Assert.Equal(1, Find(Palette).transform.GetSiblingIndex());
        Assert.Equal("#F9F7F7", Get<Image>("Canvas/CmdSetBtn").color.ToString());
    }
}
