/*
 * Drives one seat's display in a three-card game: card images, a score text, a host hat, a winner
 * marker and result effects. ResetPlayer turns cards face down with the baian sprite and hides all
 * results, SetCardPlayer reveals cards and score, and SetResultPlayer shows an outcome.
 * SetResultPlayer only switches effects on, so ResetPlayer should run between rounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerObj : MonoBehaviour
{

    public string nickname;
    public long money;
    public int isBanker;
    public int isReady;
    public UnityEngine.UI.Text txtDiem;
    public GameObject Card_cha;
    public GameObject Card1;
    public GameObject Card2;
    public GameObject Card3;
    public GameObject hatOfHost;

    public Sprite baian;
    public GameObject winner;
    public UnityEngine.UI.Text txtmoneyWin;
    public List<GameObject> effectResult;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Card_cha and txtDiem may be left unassigned; Card1-3, baian, winner, txtmoneyWin and
    /// effectResult must be assigned or this throws.
    /// </summary>
    public void ResetPlayer()
    {

        if (txtDiem != null)
        {
            txtDiem.text = string.Empty;
            txtDiem.gameObject.SetActive(false);
        }
        Card1.GetComponent<UnityEngine.UI.RawImage>().texture = baian.texture;
        Card2.GetComponent<UnityEngine.UI.RawImage>().texture = baian.texture;
        Card3.GetComponent<UnityEngine.UI.RawImage>().texture = baian.texture;
        if (Card_cha != null)
        {
            Card_cha.SetActive(false);
        }

        winner.SetActive(false);
        txtmoneyWin.text = string.Empty;
        // Hides every result effect, because SetResultPlayer activates one and never deactivates
        // the others.
        for (int i = 0; i < effectResult.Count; i++)
        {
            effectResult[i].SetActive(false);
        }

    }

    public void SetCardPlayer(Sprite c1, Sprite c2, Sprite c3, string diem)
    {
        if (Card_cha != null)
        {
            Card_cha.SetActive(true);
        }

        Card1.GetComponent<UnityEngine.UI.RawImage>().texture = c1.texture;
        Card2.GetComponent<UnityEngine.UI.RawImage>().texture = c2.texture;
        Card3.GetComponent<UnityEngine.UI.RawImage>().texture = c3.texture;

        if (txtDiem != null)
        {
            txtDiem.gameObject.SetActive(true);
            txtDiem.text = diem;
        }
    }

    /// <summary>
    /// Only 1 shows the hat; 0 or any other value hides it.
    /// </summary>
    public void SetHostRoom(int isHost)
    {
        if (isHost == 1)
        {
            hatOfHost.SetActive(true);
        }
        else
        {
            hatOfHost.SetActive(false);
        }


    }

    public void SetResultPlayer(string _moneyWin, int isWinner)
    {
        Debug.Log(isWinner);
        // 0 means a win: "500" is shown as "+500" with effectResult[0]; 1 shows the text unchanged
        // with effectResult[1].
        if (isWinner == 0)

        {
            winner.SetActive(true);
            effectResult[0].SetActive(true);
            if (txtmoneyWin != null)
            {
                txtmoneyWin.text = "+" + _moneyWin;
            }

            Debug.Log("win");
        }
        else if (isWinner == 1)
        {
            winner.SetActive(false);
            effectResult[1].SetActive(true);
            if (txtmoneyWin != null)
            {
                txtmoneyWin.text = _moneyWin;
            }
            Debug.Log("thua");

        }
        else
        {
            winner.SetActive(false);
            effectResult[2].SetActive(true);
        }
    }
}
