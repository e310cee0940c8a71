/*
 * An hides the GameObject this component is attached to.
 */
using Coffee.UIEffects;
using UnityEngine;

public class Nhap : MonoBehaviour
{
    public void An()
    {
        this.gameObject.SetActive(false);
    }
}
