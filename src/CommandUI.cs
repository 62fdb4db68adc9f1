/*
 * Drag-and-drop command block for the editor. The first drag of a palette block leaves a copy in
 * its place and moves the block into the editor content; the block is kept when dropped at x 850
 * or more and destroyed below that. A kept block can be nested in a MultiCmdUI's Contents, which
 * grows 60 units per block, or ordered among its siblings by comparing the drop height with each
 * sibling's top edge; dragging a kept block below x 850 deletes it. The dropdown and slider keep a
 * target name and value, exposed through GetTargetObj and GetTargetVal, and the option methods
 * add, rename and remove dropdown entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CommandUI : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    DroneManager dm;
    string TargetObj = "D1";
    float TargetVal = 10f;
    Vector2 mousePos;
    Vector3 resetPos;
    Dropdown obj;
    Slider val;
    /// <summary>
    /// False for palette blocks; set on the first drop into the editor or through SetIsCreated.
    /// </summary>
    bool isCreated = false;
    public CmdType cT;

    private void Awake()
    {
        // Only these three types have a dropdown and slider. For any other type obj and val stay
        // null, so the option methods and Reset need one of these types.
        if (cT == CmdType.Movement || cT == CmdType.Rotate || cT == CmdType.Wait)
        {
            obj = transform.Find("OBJInput").GetComponent<Dropdown>();
            val = transform.Find("VALInput").GetComponent<Slider>();
            
            obj.onValueChanged.AddListener(delegate { OBJSet(obj); });
            val.onValueChanged.AddListener(delegate { VALSet(val); });
        }

        // Sets starting values by exact block name: 5 for up and down, 0.5 for wait, and otherwise
        // the field default of 10.
        if (gameObject.name.Equals("UpMoveCmdUI") || gameObject.name.Equals("DownMoveCmdUI"))
        {
            SetTargetVal(5f);
        }

        else if (gameObject.name.Equals("WaitCmdUI"))
        {
            SetTargetVal(0.5f);
        }
        
    }
    void Start()
    {
        // dm is set in Start, after Awake, and is used only in OnEndDrag.
        dm = DroneManager.Instance;
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Remembered so a block inside a multi can go back here when dropped too low.
        resetPos = transform.position;
        if (!isCreated)
        {
            // The copy takes this block's sibling index, so the palette keeps its order while this
            // block moves away.
            int idx = transform.GetSiblingIndex();
            GameObject temp = Instantiate(gameObject, transform.parent);
            // Unity gives a clone a (Clone) suffix and runs its Awake before this line, so the
            // name checks in Awake missed it. Renaming lets Reset and the MultiCmdUI comparisons
            // match it again.
            temp.name = name;
            // The copy keeps this block's value, the one its copied slider shows.
            temp.GetComponent<CommandUI>().SetTargetVal(TargetVal);
            temp.transform.SetSiblingIndex(idx);
            // Reaches the editor content three levels up from the palette parent, so the palette
            // must sit at that depth.
            transform.SetParent(transform.parent.parent.parent.Find("BlockEditor/Viewport/Content"));
        }
        else
        {
            // As the last sibling the block draws on top during the drag, and the reorder loops in
            // OnEndDrag can skip it as the final child.
            transform.SetAsLastSibling();
            DroneManager.Instance.deletePanel.SetBool("isOn", true);
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        // The block follows the pointer in screen coordinates, the same position the 850 checks in
        // OnEndDrag compare.
        mousePos = Input.mousePosition;
        transform.position = mousePos;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        // x 850 divides the editor side from the palette and delete side.
        if (!isCreated && transform.position.x >= 850)
        {
            bool flag = false;
            isCreated = true;
            GraphicRaycaster gr = DroneManager.Instance.cmdEditor.transform.GetComponent<GraphicRaycaster>();
            List<RaycastResult> results = new List<RaycastResult>();
            gr.Raycast(eventData, results);
            // Scans hits whose names end in UI. The first such hit is passed over, and if it is a
            // MultiCmdUI the scan stops, so a dragged multi block is never nested here. A later
            // MultiCmdUI hit becomes the parent through its Contents child and grows 60 in height.
            for (int i = 0; i < results.Count; i++)
            {
                string temp = results[i].gameObject.name;
                if (temp.Substring(temp.Length - 2) == "UI")
                {
                    if (flag == false)
                    {
                        flag = true;
                        if (temp == "MultiCmdUI")
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (temp == "MultiCmdUI")
                        {
                            transform.SetParent(results[i].gameObject.transform.Find("Contents"));
                            results[i].gameObject.GetComponent<RectTransform>().sizeDelta += new Vector2(0f, 60f);
                            break;
                        }
                    }
                }
            }
            // Whether nested or not, a new block goes to the end of its parent.
            transform.SetAsLastSibling();
        }
        else if (!isCreated && transform.position.x < 850)
        {
            Destroy(gameObject);
        }
        else if (isCreated && transform.position.x < 850)
        {
            if (transform.parent.name == "Contents")
            {
                // Keeps the multi's height in step with its children, 60 per block, matching what
                // was added on nesting.
                transform.parent.parent.GetComponent<RectTransform>().sizeDelta -= new Vector2(0f, 60f);
            }
            DroneManager.Instance.deletePanel.SetBool("isOn", false);
            Destroy(gameObject);
        }
        else if (isCreated && transform.position.x >= 850)
        {
            if (transform.parent.name == "Contents")
            {
                // A block dragged above the multi's top edge (centre y plus half the height)
                // leaves the multi and takes the multi's sibling index, so it lands just before
                // the multi. For a centre of 400 and a height of 180 the top is 490, so a drop at
                // y 500 moves the block out.
                if (transform.parent.parent.position.y + transform.parent.parent.GetComponent<RectTransform>().sizeDelta.y * 0.5f < transform.position.y)
                {//천장보다 높이 올렸을 때
                    transform.parent.parent.GetComponent<RectTransform>().sizeDelta -= new Vector2(0f, 60f);
                    int cmdUIDepth = transform.parent.parent.GetSiblingIndex();
                    transform.SetParent(transform.parent.parent.parent);
                    transform.SetSiblingIndex(cmdUIDepth);
                }
                else if (transform.parent.parent.position.y - transform.parent.parent.GetComponent<RectTransform>().sizeDelta.y * 0.5f > transform.position.y)
                {
                    transform.parent.parent.GetComponent<RectTransform>().sizeDelta -= new Vector2(0f, 60f);
                    transform.SetParent(transform.parent.parent.parent);
                }
                else if ((20f + ((dm.GetCmdCnt() - 1) * 60f) < transform.position.y))
                {//맨 위 블록보다 높이 놨을 때
                    transform.SetAsLastSibling();
                }
                else
                {//맨 위 블록보다 낮게 
                    transform.position = resetPos;
                }
            }
            else //Content 하위가 아님
            {
                bool flag = false;
                bool MultiInMulti = false;
                // Same hit scan as for new blocks, except that a MultiCmdUI as the first UI hit
                // makes the block reorder among its current siblings.
                GraphicRaycaster gr = DroneManager.Instance.cmdEditor.transform.GetComponent<GraphicRaycaster>();
                List<RaycastResult> results = new List<RaycastResult>();
                gr.Raycast(eventData, results);
                for (int i = 0; i < results.Count; i++)
                {
                    string temp = results[i].gameObject.name;
                    if (temp.Substring(temp.Length - 2) == "UI")
                    {
                        if (flag == false)
                        {
                            flag = true;
                            if (temp == "MultiCmdUI")
                            {
                                MultiInMulti = true;
                                Transform ancestor = transform.parent;
                                // Takes the index of the first sibling whose top edge is under the
                                // drop point, or goes last if there is none. The loop stops before
                                // the last child, which is the dragged block itself.
                                for (int j = 0; j < ancestor.childCount - 1; j++)
                                {
                                    if (ancestor.GetChild(j).position.y + ancestor.GetChild(j).
                                        GetComponent<RectTransform>().sizeDelta.y * 0.5f
                                        < transform.position.y)
                                    {
                                        transform.SetSiblingIndex(j);
                                        break;
                                    }
                                    if (j == ancestor.childCount - 2)
                                    {
                                        transform.SetAsLastSibling();
                                    }
                                }
                                break;
                            }
                        }
                        else
                        {
                            // A multi block is never moved into another multi's Contents here.
                            if (temp == "MultiCmdUI" && transform.name != "MultiCmdUI")
                            {
                                transform.SetParent(results[i].gameObject.transform.Find("Contents"));
                                results[i].gameObject.GetComponent<RectTransform>().sizeDelta += new Vector2(0f, 60f);
                                MultiInMulti = true;
                                break;
                            }
                        }
                    }
                }
                if (!MultiInMulti)
                {
                    Transform tr = transform.parent;

                    // With itself as the only child the loop below never runs, so the block is
                    // placed here.
                    if(tr.childCount == 1) {
                        transform.SetAsLastSibling();
                    }
                    // With sibling tops at 500 and 440 and a drop at 470, the first top is not
                    // below the drop and the second is, so the block takes index 1 between them.
                    for (int i = 0; i < tr.childCount - 1; i++)
                    {
                        //tr.GetChild(i).position.y는 아래 블록의 Pos이므로, 아래 블록의 y + sizedelta.y*0.5를 통해 내 블록의 바텀Pos를 구할 수 있다.
                        //따라서 Pos_Y를 기준으로, 아래 블록보다 어디 낮게 있다면, 그 영역에 들어갈 것이다.
                        if (tr.GetChild(i).position.y + tr.GetChild(i).GetComponent<RectTransform>().sizeDelta.y * 0.5f < transform.position.y)
                        {
                            transform.SetSiblingIndex(i);
                            break;
                        }
                        if (i == tr.childCount - 2)
                        {
                            transform.SetAsLastSibling();
                        }
                    }
                }
            }
            // Every kept block hides the delete panel again at the end of the drop.
            DroneManager.Instance.deletePanel.SetBool("isOn", false);
        }
    }

    void OBJSet(Dropdown d)
    {
        // Option 0 always maps to D1, whatever its text.
        if (d.value == 0) TargetObj = "D1";
        else TargetObj = d.options[d.value].text;
    }

    void VALSet(Slider s)
    {
        TargetVal = s.value;
    }

    public string GetTargetObj()
    {
        return TargetObj;
    }

    public float GetTargetVal()
    {
        return TargetVal;
    }

    public void SetIsCreated(){
        isCreated = true;
    }

    public void SetTargetObj(string v)
    {
        TargetObj = v;
    }
    
    public void SetTargetVal(float v)
    {
        TargetVal = v;
    }

    public void AddOptionList(string s)
    {
        obj.options.Add(new Dropdown.OptionData { text = s });
        // string.CompareTo orders by text, so D10 comes before D2; the selected index is left
        // unchanged.
        obj.options.Sort((x, y) => x.text.CompareTo(y.text));
    }

    public void DeleteOptionDroneList(int v)
    {
        int idx = obj.options.FindIndex(delegate (Dropdown.OptionData option)
        {
            // v is zero-based, so v 0 matches D1.
            return option.text.Equals("D" + (v + 1));
        });
        // The selection is reset before removal so the dropdown does not point at a missing
        // entry, and a later selection moves up with its entry. When idx is -1 this check never
        // matches, since value is never negative.
        if(obj.value == idx) {
            obj.value = 0;
        }
        if (idx != -1)
        {
            obj.options.RemoveAt(idx);
            if (obj.value > idx) obj.value--;
        }

    }

    public void DeleteOptionGroupList(int v)
    {
        int idx = obj.options.FindIndex(delegate (Dropdown.OptionData option)
        {
            // Same rules as the drone version, for group entries: v 1 matches G2.
            return option.text.Equals("G" + (v + 1));
        });
        if(obj.value == idx) {
            obj.value = 0;
        }
        if (idx != -1)
        {
            obj.options.RemoveAt(idx);
            if (obj.value > idx) obj.value--;
        }

    }

    /// <summary>
    /// Renames a choice, and the target when it is that choice.
    /// </summary>
    public void RenameOption(string from, string to)
    {
        int idx = obj.options.FindIndex(option => option.text.Equals(from));
        if (idx != -1)
        {
            // The entry is replaced rather than edited, so a list shared through CopyOptionList
            // keeps the old text. TargetObj is renamed even when no entry matched.
            obj.options[idx] = new Dropdown.OptionData { text = to };
        }
        if (TargetObj == from) TargetObj = to;
    }

    public void DeleteLastOptionList()
    {
        // Moves the selection off the entry about to be removed; there must be at least one
        // option.
        if(obj.value == obj.options.Count - 1) {
            obj.value = 0;
        }
        obj.options.RemoveAt(obj.options.Count - 1);
    }

    public void Reset(){

        // Restores the slider to the Awake defaults. When val.value changes it raises VALSet,
        // which brings TargetVal back too.
        if (gameObject.name.Equals("UpMoveCmdUI") || gameObject.name.Equals("DownMoveCmdUI"))
        {
            val.value = 5f;
        }

        else if (gameObject.name.Equals("WaitCmdUI"))
        {
            val.value = 0.5f;
        }
        else
        {
            val.value = 10f;
        }
        // Selects option 0, which sets the target to D1, then keeps only option 0 and clears the
        // rest; this needs at least one option.
        obj.value = 0;
        obj.options.RemoveRange(1, obj.options.Count-1); //obj.Clear()는 전부 지우는 것.
    }

    public void CopyOptionList(List<Dropdown.OptionData> d){
        // Builds a new list holding the same entries, so adding or removing here leaves d
        // unchanged.
        obj.options = new List<Dropdown.OptionData>(d);
    }
}
