/*
 * Manages one group's drone picker: a Dropdown of "D1", "D2", ... labels, a grid of added-drone
 * entries, and a button that deletes the group. Picking an option moves its label from the options
 * into dList and adds a grid entry; an entry's button moves the label back. Adding the first drone
 * registers the group with DroneManager's command side, and removing the last one unregisters it.
 * dList is kept sorted, and grid child i is labelled with dList[i].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GroupUI : MonoBehaviour
{
    public GameObject groupListUI;
    public Dropdown d;
    public List<string> dList;

    /// <summary>
    /// Expects a sibling named "Button" and a grandparent holding a "GroupList" child.
    /// </summary>
    private void Awake()
    {
        d = gameObject.GetComponent<Dropdown>();

        groupListUI = transform.parent.parent.Find("GroupList").gameObject;

        // The new index is ignored; AddDrone reads d.value itself and does nothing for option 0.
        d.onValueChanged.AddListener((int val) =>
        {
            AddDrone();
        });

        transform.parent.Find("Button").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                DroneManager.Instance.DeleteGroup(transform.parent.parent.gameObject);
            });

        CreateOptions();
    }

    /// <summary>
    /// Appends one option per drone in droneList, numbered from 1, after the options already on the
    /// Dropdown: three drones give D1, D2, D3.
    /// </summary>
    private void CreateOptions()
    {
        for (int i = 0; i < DroneManager.Instance.droneList.Count; i++)
        {
                Dropdown.OptionData tmp_data = new Dropdown.OptionData();
                tmp_data.text = "D"+(i + 1);
                d.options.Add(tmp_data);
        }
    }

    /// <summary>
    /// Reading gives the option count including index 0. Assigning n appends a "D"+n option rather
    /// than setting a count.
    /// </summary>
    public int optionList
    {
        get { return d.options.Count; }
        set
        {
            Dropdown.OptionData tmp_data = new Dropdown.OptionData();
            tmp_data.text = "D"+value;
            d.options.Add(tmp_data);
        }
    }

    public void AddDrone()
    {
        if (d.value != 0)
        {
            dList.Add(d.options[d.value].text);
            GameObject tmp_obj = Instantiate(DroneManager.Instance.groupDroneInfoForm, groupListUI.transform);
            tmp_obj.transform.Find("Button").GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    // The sibling index is read at click time because earlier deletions shift
                    // entry positions.
                    DeleteDrone(tmp_obj.transform.GetSiblingIndex());
                });
            // Removing the label from the options stops the same drone being added twice to this
            // group.
            d.options.RemoveAt(d.value);
            d.value = 0;
            // A count of 1 right after an add means the group just became non-empty.
            if (dList.Count == 1)
                DroneManager.Instance.AddGroupToCmd(transform.parent.parent.GetSiblingIndex() + 1);

            GroupListRenew();
            Canvas.ForceUpdateCanvases();

            // Toggling the GridLayoutGroup off and on makes the grid lay out the new child
            // immediately.
            tmp_obj.transform.parent.GetComponent<GridLayoutGroup>().enabled = false;
            tmp_obj.transform.parent.GetComponent<GridLayoutGroup>().enabled = true;
        }
    }
    /// <summary>
    /// Adds a drone by number rather than by selection: idx 3 looks up the option "D3". FindIndex
    /// gives -1 when no option has that label.
    /// </summary>
    public void AddDrone(int idx)
    {
        int cnt = d.options.FindIndex(
              (Dropdown.OptionData option) => option.text.Equals("D"+idx));
        dList.Add(d.options[cnt].text);
        GameObject tmp_obj = Instantiate(DroneManager.Instance.groupDroneInfoForm, groupListUI.transform);
        tmp_obj.transform.Find("Button").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                DeleteDrone(tmp_obj.transform.GetSiblingIndex());
            });
        d.options.RemoveAt(cnt);
        d.value = 0;
        if (dList.Count == 1)
            DroneManager.Instance.AddGroupToCmd(transform.parent.parent.GetSiblingIndex() + 1);

        GroupListRenew();
        Canvas.ForceUpdateCanvases();

        tmp_obj.transform.parent.GetComponent<GridLayoutGroup>().enabled = false;
        tmp_obj.transform.parent.GetComponent<GridLayoutGroup>().enabled = true;
    }
    public void DeleteDrone(int idx)
    {
        Dropdown.OptionData tmp_data = new Dropdown.OptionData();
        tmp_data.text = dList[idx];
        d.options.Add(tmp_data);
        // Sorting from index 1 keeps option 0 in place. String order puts D10 before D2.
        d.options.Sort(1, d.options.Count - 1, new optionSort());
        dList.RemoveAt(idx);

        // DestroyImmediate removes the child at once, so the grid's child indices line up with
        // dList before any later lookup.
        DestroyImmediate(groupListUI.transform.GetChild(idx).gameObject);

        if (dList.Count == 0)
            DroneManager.Instance.DeleteGroupToCmd(transform.parent.parent.GetSiblingIndex());

        Canvas.ForceUpdateCanvases();
        transform.parent.parent.parent.GetComponent<VerticalLayoutGroup>().enabled = false;
        transform.parent.parent.parent.GetComponent<VerticalLayoutGroup>().enabled = true;
    }

    private void GroupListRenew()
    {
        // Sorting then rewriting relabels the entries without moving them: each existing entry
        // takes the name at its position.
        dList.Sort();

        for (int i = 0; i < groupListUI.transform.childCount; i++){
            groupListUI.transform.GetChild(i).Find("Text").GetComponent<Text>().text = dList[i];
        }
    }
}

public class optionSort : IComparer<Dropdown.OptionData>
{
    /// <summary>
    /// Orders options by string CompareTo on their text.
    /// </summary>
    public int Compare(Dropdown.OptionData a, Dropdown.OptionData b)
    {
        return a.text.CompareTo(b.text);
    }
}
