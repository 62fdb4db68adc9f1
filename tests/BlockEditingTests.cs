/*
 * Drives the block editor with Player actions and checks the child order of the palette and editor
 * transforms. Names reads a container's children in hierarchy order, so each assertion on it
 * checks both which blocks are there and where they sit. Height reads a block's RectTransform
 * height, which shows whether a Multi has grown to hold an inner block. Drops at x 1350 land in
 * the editor, while the x values 700 and 400 used here fall left of it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class BlockEditingTests : SceneTest
{
    /// <summary>
    /// Returns an empty array when the container has no children, which the Assert.Empty checks
    /// rely on.
    /// </summary>
    static string[] Names(string path) => Enumerable.Range(0, Find(path).transform.childCount).Select(i => Find(path).transform.GetChild(i).name).ToArray();
    static float Height(string path) => ((RectTransform)Find(path).transform).sizeDelta.y;

    [Fact]
    public void APaletteBlockDraggedIntoTheEditorIsPlacedAndTakesItsTargetAndValue()
    {
        Do("click Canvas/ObjectPanel/AddDroneBtn", "drag " + Palette + "/ForwardMoveCmdUI 1350 900");
        Assert.Equal(new[] { "ForwardMoveCmdUI" }, Names(Editor));
        // The palette must still list every block in cmdUIList, so dragging from it leaves the
        // palette whole while the editor receives its own block.
        Assert.Equal(Dm.cmdUIList.Select(b => b.name), Names(Palette));

        Do("pick " + Editor + "/0/OBJInput D2", "slide " + Editor + "/0/VALInput 20");
        CommandUI block = Get<CommandUI>(Editor + "/0");
        Assert.Equal(("D2", 20f), (block.GetTargetObj(), block.GetTargetVal()));
        // Setting the placed block to D2 and 20 must not touch the palette block it came from,
        // which keeps D1 and 10.
        Assert.Equal(("D1", 10f), (Get<CommandUI>(Palette + "/0").GetTargetObj(), Get<CommandUI>(Palette + "/0").GetTargetVal()));
    }

    [Fact]
    public void APaletteBlockDroppedLeftOfTheEditorPlacesNothing()
    {
        Do("drag " + Palette + "/WaitCmdUI 700 500");
        Assert.Empty(Names(Editor));
        Assert.Equal(Dm.cmdUIList.Select(b => b.name), Names(Palette));
    }

    [Fact]
    public void ABlockDroppedOnAMultiGoesInsideAndLeavesItAboveOrBelow()
    {
        Do("drag " + Palette + "/ForwardMoveCmdUI 1350 900", "drag " + Palette + "/MultiCmdUI 1350 800");
        Vector3 multi = Find(Editor + "/1").transform.position;
        // A drop on the Multi's own position puts the block into its Contents, and the Multi grows
        // from 60 to 120 high.
        Do($"drag {Palette}/UpMoveCmdUI {multi.x} {multi.y}");
        Assert.Equal(new[] { "UpMoveCmdUI" }, Names(Editor + "/1/Contents"));
        Assert.Equal(120, Height(Editor + "/1"));

        // Dragging the inner block out to y 1050 puts it at index 1, between ForwardMove and the
        // Multi, and the emptied Multi shrinks back to 60.
        Do("drag " + Editor + "/1/Contents/0 1350 1050");
        Assert.Equal(new[] { "ForwardMoveCmdUI", "UpMoveCmdUI", "MultiCmdUI" }, Names(Editor));
        Assert.Equal(60, Height(Editor + "/2"));

        multi = Find(Editor + "/2").transform.position;
        // UpMove goes back into the Multi, now at index 2, and a drop low at y 300 then places it
        // last.
        Do($"drag {Editor}/1 {multi.x} {multi.y}", "drag " + Editor + "/1/Contents/0 1350 300");
        Assert.Equal(new[] { "ForwardMoveCmdUI", "MultiCmdUI", "UpMoveCmdUI" }, Names(Editor));
        Assert.Equal(60, Height(Editor + "/1"));
    }

    [Fact]
    public void APlacedBlockDroppedHigherOrLowerIsReordered()
    {
        Do("drag " + Palette + "/ForwardMoveCmdUI 1350 900", "drag " + Palette + "/BackwardMoveCmdUI 1350 900", "drag " + Palette + "/LeftMoveCmdUI 1350 900");
        // Drop heights decide the order: y 1010 moves the last block to the top, y 935 moves the
        // first to second, and y 700 moves the first to the end.
        Do("drag " + Editor + "/2 1350 1010");
        Assert.Equal(new[] { "LeftMoveCmdUI", "ForwardMoveCmdUI", "BackwardMoveCmdUI" }, Names(Editor));
        Do("drag " + Editor + "/0 1350 935");
        Assert.Equal(new[] { "ForwardMoveCmdUI", "LeftMoveCmdUI", "BackwardMoveCmdUI" }, Names(Editor));
        Do("drag " + Editor + "/0 1350 700");
        Assert.Equal(new[] { "LeftMoveCmdUI", "BackwardMoveCmdUI", "ForwardMoveCmdUI" }, Names(Editor));
    }

    [Fact]
    public void APlacedBlockDraggedLeftIsDeletedWhileTheDeletePanelShows()
    {
        // Both blocks dropped at y 960 hit the Multi and go into its Contents.
        Do("drag " + Palette + "/MultiCmdUI 1350 900", "drag " + Palette + "/UpMoveCmdUI 1350 960", "drag " + Palette + "/DownMoveCmdUI 1350 960");
        // A drop at x 400 deletes the inner block; the Multi keeps DownMove and stays 120 high.
        Do("drag " + Editor + "/0/Contents/0 400 500");
        Assert.Equal(new[] { "DownMoveCmdUI" }, Names(Editor + "/0/Contents"));
        Assert.Equal(120, Height(Editor + "/0"));

        CommandUI multi = Get<CommandUI>(Editor + "/0");
        Animator deletePanel = Get<Animator>("Canvas/DeletePanel");
        PointerEventData e = new PointerEventData { position = new Vector2(400, 500) };
        // The drag handlers are called directly so the delete panel's isOn flag can be checked
        // between the start and the end of the drag.
        multi.OnBeginDrag(e);
        Assert.True(deletePanel.bools["isOn"]);
        // The mouse position is set to the drag point before OnDrag and OnEndDrag, so code reading
        // the mouse rather than the event sees the same place.
        Engine.mousePosition = e.position;
        multi.OnDrag(e);
        multi.OnEndDrag(e);
        // One frame passes before the flag is expected to be cleared.
        Engine.Frame();
        Assert.False(deletePanel.bools["isOn"]);
        Assert.Empty(Names(Editor));
    }
}
