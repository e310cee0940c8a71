/*
 * Keeps a ranked table of per-game amounts for six mini games, filled from server events. Start
 * registers handlers for two events through Managers.instance. OnUpdateMoneyHu rebuilds
 * lstTopHuInfos, where each entry holds two rows of amounts, then sorts it and writes it into the
 * topHuElement rows. ChangeMoney chooses row 0 or row 1 through isChangeMoney, and CheckBetID
 * chooses the column BetID; both re-sort and redraw from the last received list. _showTopHuList
 * requests a list of entries with nickname, game, money and time, which get_no_hu_list builds into
 * rows. In the TaiXiu scene the update handler also tweens the hu fields, and FixedUpdate copies
 * them into the btnOtherGame texts.
 */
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

public class MoneyTopHu : MonoBehaviour
{
    /// <summary>
    /// Its first child is shown when isChangeMoney is false and hidden when it is true.
    /// </summary>
    public GameObject btnChagneMoney;
    public GameObject panelTopHu;
    /// <summary>
    /// Indexed 0 to 5 in the fixed game order OnUpdateMoneyHu uses when rebuilding lstTopHuInfos,
    /// so it needs at least six sprites.
    /// </summary>
    public Sprite[] iconGame;
    /// <summary>
    /// The first child of each icon follows the same rule as btnChagneMoney.
    /// </summary>
    public GameObject[] imgIconMoney;
    public GameObject[] btnButton;
    /// <summary>
    /// Each element needs a TopHuElementInfo. Row i shows lstTopHuInfos[i] after sorting, so the
    /// list must hold at least as many entries as this array.
    /// </summary>
    public GameObject[] topHuElement;
    /// <summary>
    /// Column chosen by CheckBetID, always 0, 1 or 2. It indexes every inner list of moneyRoom, so
    /// each received row needs more values than BetID.
    /// </summary>
    private int BetID = 0;
    /// <summary>
    /// Must be filled by OnUpdateMoneyHu before ChangeMoney or CheckBetID runs, because they index
    /// it without a length check.
    /// </summary>
    public List<TopHuInfo> lstTopHuInfos = new List<TopHuInfo>();
    private int dem = 0;
    /// <summary>
    /// One button per game in the order Mini Poker, Ba Cây, Cao Thấp, Kim Cương, Bom, Tam Quốc.
    /// Each needs three Text children that FixedUpdate fills.
    /// </summary>
    public GameObject[] btnOtherGame;

    [Header("TOP HU LIST")]
    public GameObject topHuListPanel;
    public GameObject topHuListItem;
    public GameObject topHuListContent;

    private bool isOpenTopHu = true;

    /// <summary>
    /// Shown on btnOtherGame in the TaiXiu scene. OnUpdateMoneyHu tweens these fields and
    /// FixedUpdate reads them every fixed step, so the texts count toward each new amount.
    /// </summary>
    private long huMiniPoker0 = 0;
    private long huMiniPoker1 = 0;
    private long huMiniPoker2 = 0;
    private long huMiniBaCay0 = 0;
    private long huMiniBaCay1 = 0;
    private long huMiniBaCay2 = 0;
    private long huCaoThap0 = 0;
    private long huCaoThap1 = 0;
    private long huCaoThap2 = 0;
    private long huKimCuong0 = 0;
    private long huKimCuong1 = 0;
    private long huKimCuong2 = 0;
    private long huBomTan0 = 0;
    private long huBomTan1 = 0;
    private long huBomTan2 = 0;
    private long huTamQuoc0 = 0;
    private long huTamQuoc1 = 0;
    private long huTamQuoc2 = 0;
    /// <summary>
    /// Set straight from indices 3 and 4 of the Cao Thap first row, with no tween.
    /// </summary>
    private long huCaoThap3 = 0;
    private long huCaoThap4 = 0;

    /// <summary>
    /// True selects moneyRoom row 0 and false selects row 1. ChangeMoney, CheckBetID and
    /// OnUpdateMoneyHu all read it, so they sort on the same row.
    /// </summary>
    private bool isChangeMoney = true;
    /// <summary>
    /// Start calls this, so both handlers are in place once the component has started.
    /// </summary>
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

    /// <summary>
    /// Runs only in the TaiXiu scene and writes the hu fields into the three Text children of each
    /// btnOtherGame button, skipping null slots. Because it runs every fixed step, the texts follow
    /// the two-second tweens started in OnUpdateMoneyHu.
    /// </summary>
    void FixedUpdate()
    {


        if (SceneManager.GetActiveScene().name == "TaiXiu")
        {
            if (btnOtherGame[0] != null)
            {
                btnOtherGame[0].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(huMiniPoker0);
                btnOtherGame[0].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(huMiniPoker1);
                btnOtherGame[0].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(huMiniPoker2);
            }

            if (btnOtherGame[1] != null)
            {
                btnOtherGame[1].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(huMiniBaCay0);
                btnOtherGame[1].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(huMiniBaCay1);
                btnOtherGame[1].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(huMiniBaCay2);
            }

            if (btnOtherGame[2] != null)
            {
                btnOtherGame[2].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(huCaoThap2);
                btnOtherGame[2].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(huCaoThap3);
                btnOtherGame[2].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(huCaoThap4);
            }

            if (btnOtherGame[3] != null)
            {
                btnOtherGame[3].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(huKimCuong0);
                btnOtherGame[3].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(huKimCuong1);
                btnOtherGame[3].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(huKimCuong2);
            }

            if (btnOtherGame[4] != null)
            {
                btnOtherGame[4].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(huBomTan0);
                btnOtherGame[4].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(huBomTan1);
                btnOtherGame[4].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(huBomTan2);
            }

            if (btnOtherGame[5] != null)
            {
                btnOtherGame[5].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(huTamQuoc0);
                btnOtherGame[5].transform.GetChild(1).GetComponent<Text>().text = _toPrettyString(huTamQuoc1);
                btnOtherGame[5].transform.GetChild(2).GetComponent<Text>().text = _toPrettyString(huTamQuoc2);
            }
        }

    }

    public void btnHu()
    {
      
    }

    /// <summary>
    /// Flips isChangeMoney and sets the first child of btnChagneMoney and of each imgIconMoney to
    /// match. It then re-sorts the cached list on the new row and redraws the table, with no server
    /// request.
    /// </summary>
    public void ChangeMoney()
    {
        isChangeMoney = !isChangeMoney;

        if (isChangeMoney == true)
        {
            btnChagneMoney.transform.GetChild(0).gameObject.SetActive(false);
            for (int i = 0; i < imgIconMoney.Length; i++)
            {
                imgIconMoney[i].transform.GetChild(0).gameObject.SetActive(false);
            }

            // Gives descending order because the comparer returns second.CompareTo(first). For
            // amounts 5 and 9 it returns a positive value, so 9 comes first.
            lstTopHuInfos.Sort(delegate (TopHuInfo y, TopHuInfo x)
            {
                return x.moneyRoom[0][BetID].CompareTo(y.moneyRoom[0][BetID]);
            });

            // Walks backwards but still pairs row i with entry i, so the largest amount lands in
            // topHuElement[0]. Clear runs before SetInfo on each row.
            for (int i = topHuElement.Length - 1; i >= 0; i--)
            {

                topHuElement[i].GetComponent<TopHuElementInfo>().Clear();
                topHuElement[i].GetComponent<TopHuElementInfo>().SetInfo(lstTopHuInfos[i].iconGame, lstTopHuInfos[i].gameName,
                    _toPrettyString(lstTopHuInfos[i].moneyRoom[0][BetID]), lstTopHuInfos[i].moneyRoom[0][BetID]);

            }
        }
        else
        {
            btnChagneMoney.transform.GetChild(0).gameObject.SetActive(true);
            for (int i = 0; i < imgIconMoney.Length; i++)
            {
                imgIconMoney[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            // Same descending sort, keyed on row 1.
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

    /// <summary>
    /// Formats with the current culture's group separator. For example, 1234567 gives 1,234,567 and
    /// -1500 gives -1,500 under an English culture; zero takes the separate branch and returns 0.
    /// </summary>
    public string _toPrettyString(long number)
    {
        string tempText = string.Empty;

        if (number != 0)
        {
            tempText = string.Format("{0:#,0}", number);
        }
        else
        {
            tempText = "0";
        }

        return tempText.Trim();
    }

    /// <summary>
    /// Clamps the tab index: 0, 1 and 2 keep their value and anything else falls back to 0, so 5
    /// selects column 0.
    /// </summary>
    public void CheckBetID(int t)
    {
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


        // The selected tab shows its first child and hides its second, and every other tab does
        // the reverse.
        for (int i = 0; i < btnButton.Length; i++)
        {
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

        // Re-sorts the last received list on the current row and the new column, so switching tabs
        // changes both order and amounts without a server round trip.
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

    /// <summary>
    /// Handles update_mini_game_room_money. The payload sits at element 1 of the parsed array. For
    /// each of six games it reads two arrays from the game's room node and copies them into a
    /// two-row list. In the TaiXiu scene it also tweens the first values of row 0 into the hu
    /// fields.
    /// </summary>
    private void OnUpdateMoneyHu(Socket socket, Packet packet, params object[] args)
    {
        var dataJson = JSON.Parse(packet.ToString());

        // Returns before any state changes if parsing yields no node.
        if (dataJson == null) return;

        // A non-zero status keeps the last list, which ChangeMoney and CheckBetID go on reading.
        int status = dataJson[1]["status"].AsInt;

        if (status == 0)
        {
            JSONNode miniPokerRoom = dataJson[1]["miniPokerRoom"];

            JSONNode miniPokerVang = miniPokerRoom[0];

            JSONNode miniPokerBac = miniPokerRoom[1];

            List<List<long>> miniPokerRoomList = new List<List<long>>();
            List<long> lstMiniPokerVang = new List<long>();
            List<long> lstMiniPokerBac = new List<long>();

            // The loop length comes from the second array, and both arrays are read at the same
            // index, so row 0 is cut to row 1's length; five values in row 0 and three in row 1
            // keep three of each.
            for (int i = 0; i < miniPokerBac.Count; i++)
            {
                lstMiniPokerVang.Add(miniPokerVang[i].AsLong);
                lstMiniPokerBac.Add(miniPokerBac[i].AsLong);
               
            }

            // Row 0 is added first and then row 1, matching the index that isChangeMoney selects.
            miniPokerRoomList.Add(lstMiniPokerVang);
            miniPokerRoomList.Add(lstMiniPokerBac);

           if(SceneManager.GetActiveScene().name == "TaiXiu")
            {
                // Each tween runs for two seconds from the field's current value, and FixedUpdate
                // shows the values in between.
                DOTween.To(() => huMiniPoker0, x => huMiniPoker0 = x, miniPokerVang[0].AsLong, 2);
                DOTween.To(() => huMiniPoker1, x => huMiniPoker1 = x, miniPokerVang[1].AsLong, 2);
                DOTween.To(() => huMiniPoker2, x => huMiniPoker2 = x, miniPokerVang[2].AsLong, 2);
            }
            

            JSONNode miniBaCayRoom = dataJson[1]["miniBaCayRoom"];

            JSONNode miniBaCayVang = miniBaCayRoom[0];

            JSONNode miniBaCayBac = miniBaCayRoom[1];


            List<List<long>> miniBaCayRoomList = new List<List<long>>();
            List<long> lstMiniBaCayVang = new List<long>();
            List<long> lstMiniBaCayBac = new List<long>();

            for (int i = 0; i < miniBaCayBac.Count; i++)
            {
                lstMiniBaCayVang.Add(miniBaCayVang[i].AsLong);
                lstMiniBaCayBac.Add(miniBaCayBac[i].AsLong);
            }

            miniBaCayRoomList.Add(lstMiniBaCayVang);
            miniBaCayRoomList.Add(lstMiniBaCayBac);

            if (SceneManager.GetActiveScene().name == "TaiXiu" && btnOtherGame[1]!=null)
            {
                DOTween.To(() => huMiniBaCay0, x => huMiniBaCay0 = x, miniBaCayVang[0].AsLong, 2);
                DOTween.To(() => huMiniBaCay1, x => huMiniBaCay1 = x, miniBaCayVang[1].AsLong, 2);
                DOTween.To(() => huMiniBaCay2, x => huMiniBaCay2 = x, miniBaCayVang[2].AsLong, 2);
            }
            

            JSONNode miniCaoThapRoom = dataJson[1]["miniCaoThapRoom"];

            JSONNode miniCaoThapVang = miniCaoThapRoom[0];

            JSONNode miniCaoThapBac = miniCaoThapRoom[1];

            List<List<long>> miniCaoThapRoomList = new List<List<long>>();
            List<long> lstMiniCaoThapVang = new List<long>();
            List<long> lstMiniCaoThapBac = new List<long>();

            for (int i = 0; i < miniCaoThapBac.Count; i++)
            {
                lstMiniCaoThapVang.Add(miniCaoThapVang[i].AsLong);
                lstMiniCaoThapBac.Add(miniCaoThapBac[i].AsLong);
            }

            miniCaoThapRoomList.Add(lstMiniCaoThapVang);
            miniCaoThapRoomList.Add(lstMiniCaoThapBac);

            if (SceneManager.GetActiveScene().name == "TaiXiu" &&  btnOtherGame[2] != null)
            {
                DOTween.To(() => huCaoThap0, x => huCaoThap0 = x, miniCaoThapVang[0].AsLong, 2);
                DOTween.To(() => huCaoThap1, x => huCaoThap1 = x, miniCaoThapVang[1].AsLong, 2);
                DOTween.To(() => huCaoThap2, x => huCaoThap2 = x, miniCaoThapVang[2].AsLong, 2);

                // These two jump to the new value at once, while the three above animate.
                huCaoThap3 = miniCaoThapVang[3].AsLong;
                huCaoThap4 = miniCaoThapVang[4].AsLong;
            }

            JSONNode miniKimCuongRoom = dataJson[1]["miniKimCuongRoom"];

            JSONNode miniKimCuongVang = miniKimCuongRoom[0];

            JSONNode miniKimCuongBac = miniKimCuongRoom[1];

            List<List<long>> miniKimCuongRoomList = new List<List<long>>();
            List<long> lstMiniKimCuongVang = new List<long>();
            List<long> lstMiniKimCuongBac = new List<long>();

            for (int i = 0; i < miniKimCuongBac.Count; i++)
            {
                lstMiniKimCuongVang.Add(miniKimCuongVang[i].AsLong);
                lstMiniKimCuongBac.Add(miniKimCuongBac[i].AsLong);
            }

            miniKimCuongRoomList.Add(lstMiniKimCuongVang);
            miniKimCuongRoomList.Add(lstMiniKimCuongBac);

            if (SceneManager.GetActiveScene().name == "TaiXiu" && btnOtherGame[3] != null)
            {
                DOTween.To(() => huKimCuong0, x => huKimCuong0 = x, miniKimCuongVang[0].AsLong, 2);
                DOTween.To(() => huKimCuong1, x => huKimCuong1 = x, miniKimCuongVang[1].AsLong, 2);
                DOTween.To(() => huKimCuong2, x => huKimCuong2 = x, miniKimCuongVang[2].AsLong, 2);
            }
                

            JSONNode miniBomTanRoom = dataJson[1]["miniBomTanRoom"];

            JSONNode miniBomTanVang = miniBomTanRoom[0];

            JSONNode miniBomTanBac = miniBomTanRoom[1];

            List<List<long>> miniBomTanRoomList = new List<List<long>>();
            List<long> lstMiniBomTanVang = new List<long>();
            List<long> lstMiniBomTanBac = new List<long>();

            for (int i = 0; i < miniBomTanBac.Count; i++)
            {
                lstMiniBomTanVang.Add(miniBomTanVang[i].AsLong);
                lstMiniBomTanBac.Add(miniBomTanBac[i].AsLong);
            }

            miniBomTanRoomList.Add(lstMiniBomTanVang);
            miniBomTanRoomList.Add(lstMiniBomTanBac);

            if (SceneManager.GetActiveScene().name == "TaiXiu" && btnOtherGame[4] != null)
            {
                DOTween.To(() => huBomTan0, x => huBomTan0 = x, miniBomTanVang[0].AsLong, 2);
                DOTween.To(() => huBomTan1, x => huBomTan1 = x, miniBomTanVang[1].AsLong, 2);
                DOTween.To(() => huBomTan2, x => huBomTan2 = x, miniBomTanVang[2].AsLong, 2);
            }
                

            JSONNode miniTamQuocRoom = dataJson[1]["miniTamQuocRoom"];

            JSONNode miniTamQuocVang = miniTamQuocRoom[0];

            JSONNode miniTamQuocBac = miniTamQuocRoom[1];

            List<List<long>> miniTamQuocList = new List<List<long>>();
            List<long> lstMiniTamQuocVang = new List<long>();
            List<long> lstMiniTamQuocBac = new List<long>();

            for (int i = 0; i < miniTamQuocBac.Count; i++)
            {
                lstMiniTamQuocVang.Add(miniTamQuocVang[i].AsLong);
                lstMiniTamQuocBac.Add(miniTamQuocBac[i].AsLong);
            }

            miniTamQuocList.Add(lstMiniTamQuocVang);
            miniTamQuocList.Add(lstMiniTamQuocBac);

            if (SceneManager.GetActiveScene().name == "TaiXiu" && btnOtherGame[5] != null)
            {
                DOTween.To(() => huTamQuoc0, x => huTamQuoc0 = x, miniTamQuocVang[0].AsLong, 2);
                DOTween.To(() => huTamQuoc1, x => huTamQuoc1 = x, miniTamQuocVang[1].AsLong, 2);
                DOTween.To(() => huTamQuoc2, x => huTamQuoc2 = x, miniTamQuocVang[2].AsLong, 2);
            }
                

            // The list is rebuilt from scratch in a fixed game order that pairs iconGame[0] to
            // iconGame[5] with the games, and the sort then reorders it.
            lstTopHuInfos.Clear();

            lstTopHuInfos.Add(new TopHuInfo(iconGame[0], "Mini Poker", miniPokerRoomList));
            lstTopHuInfos.Add(new TopHuInfo(iconGame[1], "Mini Ba Cây", miniBaCayRoomList));
            lstTopHuInfos.Add(new TopHuInfo(iconGame[2], "Cao Thấp", miniCaoThapRoomList));
            lstTopHuInfos.Add(new TopHuInfo(iconGame[3], "Kim Cương", miniKimCuongRoomList));
            lstTopHuInfos.Add(new TopHuInfo(iconGame[4], "Bom", miniBomTanRoomList));
            lstTopHuInfos.Add(new TopHuInfo(iconGame[5], "Tam Quốc", miniTamQuocList));

            // Same sort and redraw as ChangeMoney, with a null check that skips rows that are
            // destroyed or unassigned.
            if (isChangeMoney == true)
            {
                lstTopHuInfos.Sort(delegate (TopHuInfo y, TopHuInfo x)
                {

                    return x.moneyRoom[0][BetID].CompareTo(y.moneyRoom[0][BetID]);
                });

           

                for (int i = topHuElement.Length - 1; i >= 0; i--)
                {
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

    /// <summary>
    /// Handles get_no_hu_list. Existing rows are destroyed before parsing, so an empty or
    /// unparsable reply leaves the content with no rows.
    /// </summary>
    private void get_no_hu_list(Socket socket, Packet packet, params object[] args)
    {

        if (topHuListContent.transform.childCount > 0)
        {
            for (int i = 0; i < topHuListContent.transform.childCount; i++)
            {
                Destroy(topHuListContent.transform.GetChild(i).gameObject);
            }
        }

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
            // Builds one row per entry under topHuListContent. The item prefab needs an Image and
            // children named STT, money, game, nickname and time.
            GameObject item = Instantiate(topHuListItem);
            item.transform.SetParent(topHuListContent.transform);
            // Resets scale after parenting, because SetParent keeps the world transform and could
            // otherwise change the local scale.
            item.transform.localScale = Vector3.one;
            // Numbering starts at 1, so entry j shows j + 1.
            item.transform.Find("STT").GetComponent<Text>().text = (j + 1) + string.Empty;
            item.transform.Find("money").GetComponent<Text>().text = GameManager.instance._toPrettyString(dataJson[1]["noHuInfos"][j]["money"].AsLong);
            item.transform.Find("game").GetComponent<Text>().text = dataJson[1]["noHuInfos"][j]["game"];
            item.transform.Find("nickname").GetComponent<Text>().text = dataJson[1]["noHuInfos"][j]["nickname"];
            item.transform.Find("time").GetComponent<Text>().text = dataJson[1]["noHuInfos"][j]["time"];
            // Alternates row backgrounds: even indices get alpha 0 and odd indices get opaque
            // white, so the rows numbered 1, 3 and 5 appear clear.
            if (j % 2 == 0)
            {
                item.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
            }
            else
            {
                item.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            }
        }


    }

    /// <summary>
    /// Sends get_no_hu_list with an empty dictionary and opens the panel at once. The rows appear
    /// later, when get_no_hu_list handles the reply.
    /// </summary>
    public void _showTopHuList()
    {
        Debug.Log("Vao DAY CHUA NHI");
        Dictionary<string, object> infoAuth = new Dictionary<string, object>();

        Managers.Instance.ClientSendEventToServer("get_no_hu_list", infoAuth);

       
        topHuListPanel.SetActive(true);
    }

    public void _hideTopHuList()
    {
        topHuListPanel.SetActive(false);
    }
}

/// <summary>
/// Holds one game's icon, display name and amounts. moneyRoom is indexed [row][column], with row 0
/// or 1 picked by isChangeMoney and the column by BetID; the list passed in is stored by reference.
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
