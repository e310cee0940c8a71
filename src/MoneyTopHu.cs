using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using SimpleJSON;
using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// Receives live jackpot amounts and the recent-winner list from the server. moneyRoom is indexed
/// [currency][bet level]: currency 0 while isChangeMoney is true and 1 otherwise, with BetID as the
/// bet level.
/// </summary>
public class MoneyTopHu : MonoBehaviour
{
    public GameObject btnChagneMoney;
    public GameObject panelTopHu;
    public Sprite[] iconGame;
    public GameObject[] imgIconMoney;
    public GameObject[] btnButton;
    public GameObject[] topHuElement;
    private int BetID = 0;
    public List<TopHuInfo> lstTopHuInfos = new List<TopHuInfo>();
    private int dem = 0;
    public GameObject[] btnOtherGame;

    [Header("TOP HU LIST")]
    public GameObject topHuListPanel;
    public GameObject topHuListItem;
    public GameObject topHuListContent;

    private bool isOpenTopHu = true;

    private long temp = 0;
    private long temp1 = 0;
    private long temp2 = 0;
    private long temp3 = 0;
    private long temp4 = 0;
    private long temp5 = 0;
    private long temp6 = 0;
    private long temp7 = 0;
    private long temp8 = 0;
    private long temp9 = 0;
    private long temp10 = 0;
    private long temp11 = 0;
    private long temp12 = 0;
    private long temp13 = 0;
    private long temp14 = 0;
    private long temp15 = 0;
    private long temp16 = 0;
    private long temp17 = 0;
    private long temp18 = 0;
    private long temp19 = 0;

    private bool isChangeMoney = true;
    public void Listen()
    {
        Managers.instance.ClientListenEventFromServer("update_mini_game_room_money", OnUpdateMoneyHu);
        Managers.instance.ClientListenEventFromServer("get_no_hu_list", get_no_hu_list);
    }

    void Start()
    {
        isChangeMoney = true;
        Listen();
    }

    void FixedUpdate()
    {


        // The counters are only written in the TaiXiu scene. btnOtherGame must have at least six
        // entries, because each index is read even when the slot is empty.
        if (SceneManager.GetActiveScene().name == "TaiXiu")
        {
            if (btnOtherGame[0] != null)
            {
                btnOtherGame[0].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(temp);
                btnOtherGame[0].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(temp1);
                btnOtherGame[0].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(temp2);
            }

            if (btnOtherGame[1] != null)
            {
                btnOtherGame[1].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(temp3);
                btnOtherGame[1].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(temp4);
                btnOtherGame[1].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(temp5);
            }

            if (btnOtherGame[2] != null)
            {
                // This slot shows the third tweened value of this room, followed by raw indices 3
                // and 4.
                btnOtherGame[2].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(temp8);
                btnOtherGame[2].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(temp18);
                btnOtherGame[2].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(temp19);
            }

            if (btnOtherGame[3] != null)
            {
                btnOtherGame[3].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(temp9);
                btnOtherGame[3].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(temp10);
                btnOtherGame[3].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(temp11);
            }

            if (btnOtherGame[4] != null)
            {
                btnOtherGame[4].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(temp12);
                btnOtherGame[4].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(temp13);
                btnOtherGame[4].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(temp14);
            }

            if (btnOtherGame[5] != null)
            {
                btnOtherGame[5].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(temp15);
                btnOtherGame[5].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(temp16);
                btnOtherGame[5].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(temp17);
            }
        }

    }

    public void btnHu()
    {
      
    }

    public void ChangeMoney()
    {
        // Flips between currency rows 0 and 1, then re-sorts and redraws every slot for the new
        // row.
        isChangeMoney = !isChangeMoney;

        if (isChangeMoney == true)
        {
            btnChagneMoney.transform.GetChild(0).gameObject.SetActive(false);
            for (int i = 0; i < imgIconMoney.Length; i++)
            {
                imgIconMoney[i].transform.GetChild(0).gameObject.SetActive(false);
            }

            // The delegate's parameters are swapped (y, x), so x.CompareTo(y) sorts in descending
            // order and the largest jackpot lands in slot 0.
            lstTopHuInfos.Sort(delegate (TopHuInfo y, TopHuInfo x)
            {
                return x.moneyRoom[0][BetID].CompareTo(y.moneyRoom[0][BetID]);
            });

            // Fills the display slots from the sorted list by position. lstTopHuInfos must hold at
            // least topHuElement.Length entries, or the index throws.
            for (int i = topHuElement.Length - 1; i >= 0; i--)
            {

                topHuElement[i].GetComponent<TopHuElementInfo>().Clear();
                topHuElement[i].GetComponent<TopHuElementInfo>().SetInfo(lstTopHuInfos[i].iconGame, lstTopHuInfos[i].gameName,
                    _toPrettyString(lstTopHuInfos[i].moneyRoom[0][BetID]), lstTopHuInfos[i].moneyRoom[0][BetID]);

            }
        }
        else
        {
            // Child 0 of the button and of each money icon is shown only while currency row 1 is
            // active.
            btnChagneMoney.transform.GetChild(0).gameObject.SetActive(true);
            for (int i = 0; i < imgIconMoney.Length; i++)
            {
                imgIconMoney[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            lstTopHuInfos.Sort(delegate (TopHuInfo y, TopHuInfo x)
            {
                return x.moneyRoom[1][BetID].CompareTo(y.moneyRoom[1][BetID]);

            });

            for (int i = topHuElement.Length - 1; i >= 0; i--)
            {
                topHuElement[i].GetComponent<TopHuElementInfo>().Clear();
                topHuElement[i].GetComponent<TopHuElementInfo>().SetInfo(lstTopHuInfos[i].iconGame, lstTopHuInfos[i].gameName,
                    _toPrettyString(lstTopHuInfos[i].moneyRoom[1][BetID]), lstTopHuInfos[i].moneyRoom[1][BetID]);
            }
        }
    }

    public string _toPrettyString(long number)
    {
        string tempText = string.Empty;

        if (number != 0)
        {
            // Groups thousands with the current culture's separator. For example, 1234567 becomes
            // "1,234,567" under an English culture.
            tempText = string.Format("{0:#,0}", number);
        }
        else
        {
            tempText = "0";
        }

        return tempText.Trim();
    }

    public void CheckBetID(int t)
    {
        // Only 0, 1 and 2 are accepted, and any other value falls back to 0. BetID indexes into
        // each moneyRoom row.
        switch (t)
        {
            case 0:
                BetID = 0;
                break;

            case 1:
                BetID = 1;
                break;

            case 2:
                BetID = 2;
                break;

            default:
                BetID = 0;
                break;
        }


        for (int i = 0; i < btnButton.Length; i++)
        {
            // Child 0 is the selected look and child 1 the unselected one. Exactly one button
            // shows child 0.
            if (i == BetID)
            {
                btnButton[i].transform.GetChild(0).gameObject.SetActive(true);
                btnButton[i].transform.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                btnButton[i].transform.GetChild(1).gameObject.SetActive(true);
                btnButton[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        if (isChangeMoney == true)
        {
            lstTopHuInfos.Sort(delegate (TopHuInfo y, TopHuInfo x)
            {
                return x.moneyRoom[0][BetID].CompareTo(y.moneyRoom[0][BetID]);
            });

            for (int i = topHuElement.Length - 1; i >= 0; i--)
            {
                topHuElement[i].GetComponent<TopHuElementInfo>().Clear();
                topHuElement[i].GetComponent<TopHuElementInfo>().SetInfo(lstTopHuInfos[i].iconGame, lstTopHuInfos[i].gameName,
                    _toPrettyString(lstTopHuInfos[i].moneyRoom[0][BetID]), lstTopHuInfos[i].moneyRoom[0][BetID]);
            }
        }
        else
        {
            lstTopHuInfos.Sort(delegate (TopHuInfo y, TopHuInfo x)
            {
                return x.moneyRoom[1][BetID].CompareTo(y.moneyRoom[1][BetID]);

            });

            for (int i = topHuElement.Length - 1; i >= 0; i--)
            {
                topHuElement[i].GetComponent<TopHuElementInfo>().Clear();
                topHuElement[i].GetComponent<TopHuElementInfo>().SetInfo(lstTopHuInfos[i].iconGame, lstTopHuInfos[i].gameName,
                   _toPrettyString(lstTopHuInfos[i].moneyRoom[1][BetID]), lstTopHuInfos[i].moneyRoom[1][BetID]);
            }
        }
    }

    private void OnUpdateMoneyHu(Socket socket, Packet packet, params object[] args)
    {
        // Element 1 of the parsed packet holds the payload, and every field below is read from it.
        var dataJson = JSON.Parse(packet.ToString());

        if (dataJson == null) return;

        // A non-zero status keeps the last list, which ChangeMoney and CheckBetID go on reading.
        int status = dataJson[1]["status"].AsInt;

        if (status == 0)
        {
            JSONNode miniPokerRoom = dataJson[1]["miniPokerRoom"];

            JSONNode jsonArray0 = miniPokerRoom[0];

            JSONNode jsonarray1 = miniPokerRoom[1];

            List<List<long>> miniPokerRoomList = new List<List<long>>();
            List<long> listTemp = new List<long>();
            List<long> listTemp1 = new List<long>();

            // Both rows are read up to the length of row 1, so row 0 must have at least as many
            // entries. Each row needs at least 3 entries, since BetID reaches 2.
            for (int i = 0; i < jsonarray1.Count; i++)
            {
                listTemp.Add(jsonArray0[i].AsLong);
                listTemp1.Add(jsonarray1[i].AsLong);
               
            }

            miniPokerRoomList.Add(listTemp);
            miniPokerRoomList.Add(listTemp1);

           if(SceneManager.GetActiveScene().name == "TaiXiu")
            {
                // Each tween moves the backing field from its current value to the new amount over
                // 2 seconds. FixedUpdate copies the in-between values to the counters.
                DOTween.To(() => temp, x => temp = x, jsonArray0[0].AsLong, 2);
                DOTween.To(() => temp1, x => temp1 = x, jsonArray0[1].AsLong, 2);
                DOTween.To(() => temp2, x => temp2 = x, jsonArray0[2].AsLong, 2);
            }
            

            JSONNode miniBaCayRoom = dataJson[1]["miniBaCayRoom"];

            JSONNode jsonArray2 = miniBaCayRoom[0];

            JSONNode jsonArray3 = miniBaCayRoom[1];


            List<List<long>> miniBaCayRoomList = new List<List<long>>();
            List<long> listTemp2 = new List<long>();
            List<long> listTemp3 = new List<long>();

            for (int i = 0; i < jsonArray3.Count; i++)
            {
                listTemp2.Add(jsonArray2[i].AsLong);
                listTemp3.Add(jsonArray3[i].AsLong);
            }

            miniBaCayRoomList.Add(listTemp2);
            miniBaCayRoomList.Add(listTemp3);

            if (SceneManager.GetActiveScene().name == "TaiXiu" && btnOtherGame[1]!=null)
            {
                DOTween.To(() => temp3, x => temp3 = x, jsonArray2[0].AsLong, 2);
                DOTween.To(() => temp4, x => temp4 = x, jsonArray2[1].AsLong, 2);
                DOTween.To(() => temp5, x => temp5 = x, jsonArray2[2].AsLong, 2);
            }
            

            JSONNode miniCaoThapRoom = dataJson[1]["miniCaoThapRoom"];

            JSONNode jsonArray4 = miniCaoThapRoom[0];

            JSONNode jsonArray5 = miniCaoThapRoom[1];

            List<List<long>> miniCaoThapRoomList = new List<List<long>>();
            List<long> listTemp4 = new List<long>();
            List<long> listTemp5 = new List<long>();

            for (int i = 0; i < jsonArray5.Count; i++)
            {
                listTemp4.Add(jsonArray4[i].AsLong);
                listTemp5.Add(jsonArray5[i].AsLong);
            }

            miniCaoThapRoomList.Add(listTemp4);
            miniCaoThapRoomList.Add(listTemp5);

            if (SceneManager.GetActiveScene().name == "TaiXiu" &&  btnOtherGame[2] != null)
            {
                DOTween.To(() => temp6, x => temp6 = x, jsonArray4[0].AsLong, 2);
                DOTween.To(() => temp7, x => temp7 = x, jsonArray4[1].AsLong, 2);
                DOTween.To(() => temp8, x => temp8 = x, jsonArray4[2].AsLong, 2);

                // Indices 3 and 4 are assigned at once without a tween, so those two counters jump
                // straight to the new value.
                temp18 = jsonArray4[3].AsLong;
                temp19 = jsonArray4[4].AsLong;
            }

            JSONNode miniKimCuongRoom = dataJson[1]["miniKimCuongRoom"];

            JSONNode jsonArray6 = miniKimCuongRoom[0];

            JSONNode jsonArray7 = miniKimCuongRoom[1];

            List<List<long>> miniKimCuongRoomList = new List<List<long>>();
            List<long> listTemp6 = new List<long>();
            List<long> listTemp7 = new List<long>();

            for (int i = 0; i < jsonArray7.Count; i++)
            {
                listTemp6.Add(jsonArray6[i].AsLong);
                listTemp7.Add(jsonArray7[i].AsLong);
            }

            miniKimCuongRoomList.Add(listTemp6);
            miniKimCuongRoomList.Add(listTemp7);

            if (SceneManager.GetActiveScene().name == "TaiXiu" && btnOtherGame[3] != null)
            {
                DOTween.To(() => temp9, x => temp9 = x, jsonArray6[0].AsLong, 2);
                DOTween.To(() => temp10, x => temp10 = x, jsonArray6[1].AsLong, 2);
                DOTween.To(() => temp11, x => temp11 = x, jsonArray6[2].AsLong, 2);
            }
                

            JSONNode miniBomTanRoom = dataJson[1]["miniBomTanRoom"];

            JSONNode jsonArray8 = miniBomTanRoom[0];

            JSONNode jsonArray9 = miniBomTanRoom[1];

            List<List<long>> miniBomTanRoomList = new List<List<long>>();
            List<long> listTemp8 = new List<long>();
            List<long> listTemp9 = new List<long>();

            for (int i = 0; i < jsonArray9.Count; i++)
            {
                listTemp8.Add(jsonArray8[i].AsLong);
                listTemp9.Add(jsonArray9[i].AsLong);
            }

            miniBomTanRoomList.Add(listTemp8);
            miniBomTanRoomList.Add(listTemp9);

            if (SceneManager.GetActiveScene().name == "TaiXiu" && btnOtherGame[4] != null)
            {
                DOTween.To(() => temp12, x => temp12 = x, jsonArray8[0].AsLong, 2);
                DOTween.To(() => temp13, x => temp13 = x, jsonArray8[1].AsLong, 2);
                DOTween.To(() => temp14, x => temp14 = x, jsonArray8[2].AsLong, 2);
            }
                

            JSONNode miniTamQuocRoom = dataJson[1]["miniTamQuocRoom"];

            JSONNode jsonArray10 = miniTamQuocRoom[0];

            JSONNode jsonArray11 = miniTamQuocRoom[1];

            List<List<long>> miniTamQuocList = new List<List<long>>();
            List<long> listTemp10 = new List<long>();
            List<long> listTemp11 = new List<long>();

            for (int i = 0; i < jsonArray11.Count; i++)
            {
                listTemp10.Add(jsonArray10[i].AsLong);
                listTemp11.Add(jsonArray11[i].AsLong);
            }

            miniTamQuocList.Add(listTemp10);
            miniTamQuocList.Add(listTemp11);

            if (SceneManager.GetActiveScene().name == "TaiXiu" && btnOtherGame[5] != null)
            {
                DOTween.To(() => temp15, x => temp15 = x, jsonArray10[0].AsLong, 2);
                DOTween.To(() => temp16, x => temp16 = x, jsonArray10[1].AsLong, 2);
                DOTween.To(() => temp17, x => temp17 = x, jsonArray10[2].AsLong, 2);
            }
                

            lstTopHuInfos.Clear();

            // The add order ties each game to iconGame[0..5], so iconGame needs at least six
            // sprites. The list is sorted afterwards, so slot order follows the amounts, not this
            // order.
            lstTopHuInfos.Add(new TopHuInfo(iconGame[0], "Mini Poker", miniPokerRoomList));
            lstTopHuInfos.Add(new TopHuInfo(iconGame[1], "Mini Ba Cây", miniBaCayRoomList));
            lstTopHuInfos.Add(new TopHuInfo(iconGame[2], "Cao Thấp", miniCaoThapRoomList));
            lstTopHuInfos.Add(new TopHuInfo(iconGame[3], "Kim Cương", miniKimCuongRoomList));
            lstTopHuInfos.Add(new TopHuInfo(iconGame[4], "Bom", miniBomTanRoomList));
            lstTopHuInfos.Add(new TopHuInfo(iconGame[5], "Tam Quốc", miniTamQuocList));

            if (isChangeMoney == true)
            {
                lstTopHuInfos.Sort(delegate (TopHuInfo y, TopHuInfo x)
                {

                    return x.moneyRoom[0][BetID].CompareTo(y.moneyRoom[0][BetID]);
                });

           

                for (int i = topHuElement.Length - 1; i >= 0; i--)
                {
                    // Slots that are null are skipped here, unlike in ChangeMoney and CheckBetID.
                    if (topHuElement[i] != null)
                    {
                        topHuElement[i].GetComponent<TopHuElementInfo>().Clear();
                        topHuElement[i].GetComponent<TopHuElementInfo>().SetInfo(lstTopHuInfos[i].iconGame, lstTopHuInfos[i].gameName,
                            _toPrettyString(lstTopHuInfos[i].moneyRoom[0][BetID]), lstTopHuInfos[i].moneyRoom[0][BetID]);
                    }
                }
            }
            else
            {
                lstTopHuInfos.Sort(delegate (TopHuInfo y, TopHuInfo x)
                {
                    return x.moneyRoom[1][BetID].CompareTo(y.moneyRoom[1][BetID]);

                });

                for (int i = topHuElement.Length - 1; i >= 0; i--)
                {
                    if (topHuElement[i] != null)
                    {
                        topHuElement[i].GetComponent<TopHuElementInfo>().Clear();
                        topHuElement[i].GetComponent<TopHuElementInfo>().SetInfo(lstTopHuInfos[i].iconGame, lstTopHuInfos[i].gameName,
                            _toPrettyString(lstTopHuInfos[i].moneyRoom[1][BetID]), lstTopHuInfos[i].moneyRoom[1][BetID]);
                    }
                }
            }
        }
    }

    private void get_no_hu_list(Socket socket, Packet packet, params object[] args)
    {

        if (topHuListContent.transform.childCount > 0)
        {
            // Destroy only takes effect at the end of the frame, so childCount does not shrink
            // inside this loop and a forward walk with GetChild(i) reaches every old row.
            for (int i = 0; i < topHuListContent.transform.childCount; i++)
            {
                Destroy(topHuListContent.transform.GetChild(i).gameObject);
            }
        }

        // The old rows are already gone by this point, so a failed parse, a missing panel or an
        // empty list still leaves the list blank.
        var dataJson = JSON.Parse(packet.ToString());
        if (dataJson == null) return;

        Debug.Log(dataJson);

        if (topHuListPanel == null)
        {
            return;
        }

        if (dataJson[1]["noHuInfos"].Count == 0)
        {
            return;
        }

        for(int j = 0; j < dataJson[1]["noHuInfos"].Count;j++)
        {
            GameObject temp = Instantiate(topHuListItem);
            // SetParent keeps the world transform by default, so the scale is reset to keep
            // the item at its prefab size under a scaled canvas.
            temp.transform.SetParent(topHuListContent.transform);
            temp.transform.localScale = Vector3.one;
            // STT shows a 1-based rank that follows the server's order.
            temp.transform.Find("STT").GetComponent<Text>().text = (j + 1) + string.Empty;
            temp.transform.Find("money").GetComponent<Text>().text = GameManager.instance._toPrettyString(dataJson[1]["noHuInfos"][j]["money"].AsLong);
            temp.transform.Find("game").GetComponent<Text>().text = dataJson[1]["noHuInfos"][j]["game"];
            temp.transform.Find("nickname").GetComponent<Text>().text = dataJson[1]["noHuInfos"][j]["nickname"];
            temp.transform.Find("time").GetComponent<Text>().text = dataJson[1]["noHuInfos"][j]["time"];
            // Even rows get a transparent background and odd rows an opaque one, which stripes
            // the list.
            if (j % 2 == 0)
            {
                temp.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
            }
            else
            {
                temp.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
        }


    }

    public void _showTopHuList()
    {
        Debug.Log("Vao DAY CHUA NHI");
        Dictionary<string, object> infoAuth = new Dictionary<string, object>();

        // The request carries an empty payload. The reply arrives through the get_no_hu_list
        // listener, which fills the panel after it is already shown.
        Managers.Instance.ClientSendEventToServer("get_no_hu_list", infoAuth);

       
        topHuListPanel.SetActive(true);
    }

    public void _hideTopHuList()
    {
        topHuListPanel.SetActive(false);
    }
}

/// <summary>
/// Holds one game's jackpot amounts as moneyRoom[currency][bet level].
/// </summary>
public class TopHuInfo
{
    public Sprite iconGame;
    public string gameName;
    public List<List<long>> moneyRoom;

    public TopHuInfo(Sprite _icon, string _gameName, List<List<long>> _lstMoneyRoom)
    {
        this.iconGame = _icon;
        this.gameName = _gameName;
        this.moneyRoom = _lstMoneyRoom;
    }

}
