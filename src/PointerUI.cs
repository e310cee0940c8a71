/*
 * Pointer enter shows the second child (index 1) and pointer exit hides it, so two children are
 * needed.
 */
using UnityEngine;

public class PointerUI : MonoBehaviour
{

    public void PointerEnter()
    {
        gameObject.transform.GetChild(1).gameObject.SetActive(true);
    }

    public void PointerExit()
    {
        gameObject.transform.GetChild(1).gameObject.SetActive(false);
    }

    public void btnDuong(int t)
    {
    }
}
