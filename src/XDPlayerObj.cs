/*
 * Holds one player's seat data and the UI objects that show their cards, score and round result.
 * ResetPlayer clears cards, score, winnings and countdown for a new round. SetResultPlayer shows
 * one of three result effects with the winnings text, and HidenResultPlayer hides the marker and
 * effects again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class XDPlayerObj : MonoBehaviour
{
    public string nickname;
    public long money;
    public int isBanker;
    public int isReady;
    public List<GameObject> lstCard;
    public Text txtDiem;
    public GameObject Card_cha;
    public Image muOfHost;
    public GameObject imageXeng;
    public Text txtTienCuoc;
    public GameObject winner;
    public Text txtmoneyWin;
    public List<GameObject> effectResult;
    public GameObject imgCountdown;

    void Start()
    {

    }

    //reset
    public void ResetPlayer()
    {
        if (txtDiem != null)
        {
            txtDiem.text = string.Empty;
            txtDiem.gameObject.SetActive(false);
        }
        // Each card slot loses its texture as well as being hidden, so re-enabling it shows no
        // previous face until a new texture is set.
        for (int i = 0; i < lstCard.Count; ++i)
        {
            lstCard[i].GetComponent<RawImage>().texture = null;
            lstCard[i].SetActive(false);
        }
        winner.SetActive(false);
        // effectResult needs at least three entries, since indexes 0 to 2 are used directly here
        // and below.
        effectResult[0].SetActive(false);
        effectResult[1].SetActive(false);
        effectResult[2].SetActive(false);

        txtmoneyWin.text = string.Empty;

        imgCountdown.SetActive(false);
    }

    public void SetResultPlayer(string _moneyWin, int isWinner)
    {
        // isWinner 0 shows the winner marker with effect 0; 1 hides the marker and shows effect 1,
        // and any other value shows effect 2.
        if (isWinner == 0)
        {
            winner.SetActive(true);
            effectResult[0].SetActive(true);
        }
        else if (isWinner == 1)
        {
            winner.SetActive(false);
            effectResult[1].SetActive(true);
        }
        else
        {
            winner.SetActive(false);
            effectResult[2].SetActive(true);
        }

        if (txtmoneyWin != null)
        {
            txtmoneyWin.text = _moneyWin;
        }
    }

    public void HidenResultPlayer()
    {
        winner.SetActive(false);
        effectResult[0].SetActive(false);
        effectResult[1].SetActive(false);
        effectResult[2].SetActive(false);
    }
}
