/*
 * Toggles the parent's panel animator: it fires Off when layer 0 is in the PanelOn state, and On
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIToggleBtnCtrl : MonoBehaviour
{
    public void OnClick()
    {
        Animator anim = transform.parent.GetComponent<Animator>();
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("PanelOn"))
        {
            anim.SetTrigger("Off");
        }
        else
        {
            anim.SetTrigger("On");
        }
    }
}
