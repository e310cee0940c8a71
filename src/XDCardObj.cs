/*
 * Drags a card under the mouse pointer, keeping its depth from the main camera, and logs once it
 * lies two or more units from its start.
 */
using UnityEngine;

public class XDCardObj : MonoBehaviour
{
    public int value;
    public string material;

    Vector3 startPos;

    void Start()
    {
        startPos = gameObject.transform.position;
    }

    public void DragCrad()
    {
        // The card's own screen depth keeps the converted mouse point in the card's plane.
        float dist = Camera.main.WorldToScreenPoint(gameObject.transform.position).z;
        transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, dist));

        if (Vector3.Distance(startPos, gameObject.transform.position) >= 2)
        {
            Debug.Log("keo");
        }
    }

    public void DropCard()
    {
        Debug.Log("tha");
    }
}
