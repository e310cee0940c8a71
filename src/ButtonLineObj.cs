/*
 * Toggles a button between two images: isChoose true shows imgActive and false shows imgDeActive.
 * Start forces the chosen state, and each btnClick call flips the flag and swaps the visible
 * image.
 */
using UnityEngine;

public class ButtonLineObj : MonoBehaviour
{
    public GameObject imgActive;
    public GameObject imgDeActive;
    public bool isChoose = true;

    void Start()
    {
        isChoose = true;
        imgActive.SetActive(true);
        imgDeActive.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    public void btnClick()
    {
        if(isChoose == true)
        {
            isChoose = false;
            imgActive.SetActive(false);
            imgDeActive.SetActive(true);
        }
        else
        {
            isChoose = true;
            imgActive.SetActive(true);
            imgDeActive.SetActive(false);
        }
    }

}
