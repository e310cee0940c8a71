/*
 * Changes the look of a selectable number cell on click, choosing the effect by the GameObject's
 * tag. Click only reads isChoice and never changes it, so the caller must flip isChoice before
 * calling Click.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoNumberElement : MonoBehaviour
{
    public bool isChoice;
     public int number;

    private void Start()
    {
      
    }
    public void Click()
    {
        if(this.gameObject.tag == "circle")
        {
            if (isChoice)
            {
                // Unity's integer Random.Range excludes its upper bound, so each colour channel
                // falls in 0–254, while alpha is fixed at 150.
                this.gameObject.GetComponent<Image>().color = new Color32((byte)Random.Range(0, 255), (byte)Random.Range(0, 255), (byte)Random.Range(0, 255),150);
            }
            else
            {
                this.gameObject.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
            }
        }
        if(this.gameObject.tag == "image")
        {
            if (isChoice)
            {
                // Needs at least one child. The first child is shown when the cell is not chosen
                // and hidden when it is.
                this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.transform.GetChild(0).gameObject.SetActive(true);
            }
        }        
    }
}
