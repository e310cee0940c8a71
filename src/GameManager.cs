/*
 * Runs the lobby's tài xỉu table, its mini games and the profile money panels against the server
 * through Managers.Instance. Start registers a handler for each server event. Every handler takes
 * element 1 of the packet's JSON array as the reply and writes texts, sprites and visibility on
 * the wired fields; FillRows serves all the list replies. Requests go out through Send and Room,
 * which pack gameType, roomId and roomType. Spins chain by coroutine, with each start reply
 * scheduling the next start while auto spin is on. Update runs the cao thấp countdown and requests
 * a new turn when it reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// State of the lobby scene (tài xỉu table, mini games, profile panels) that DoProgress edits, and
/// the server calls of the mini games. Replies are registered in Start.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts reach the lobby through it; a second GameManager waking
    /// later replaces it.
    /// </summary>
    public static GameManager instance;
    /// <summary>The profile opens only when the server's appConfig.version is at least this.</summary>
    public const int VERSION = 1;

    [Header("Tai Xiu")]
    public GameObject allGamePlayTaiXiu;
    public GameObject allMiniGame;
    public GameObject[] allGamePlay;
    public GameObject bowl;
    public GameObject[] btnButton;
    public GameObject panelSetMoney;
    public GameObject[] bigNumber;
    public GameObject[] smallNumber;
    public GameObject btnConvert;
    /// <summary>
    /// A GameObject, not a Text: every pot update reaches its Text through GetComponent, and
    /// txtSumXiu is used the same way.
    /// </summary>
    public GameObject txtSumTai;
    public GameObject txtSumXiu;
    public GameObject objectHelp;
    public GameObject scrollResultHistory;
    public GameObject scrollSortPlayer;
    public GameObject topTaiXiuPanel;
    public GameObject panelSoiCau;
    public GameObject panelSoiCau1;
    public GameObject panelSoiCau2;
    /// <summary>
    /// Soi cầu columns. Each child is one dot slot, filled from the top for a run of the same side,
    /// and a long run continues in the next column.
    /// </summary>
    public List<GameObject> col;
    public GameObject chatScrollView;
    public GameObject content;
    public GameObject itemTemplate;
    /// <summary>
    /// Holds the session state from the last matching broadcast; dice and the result text are shown
    /// only while it is not 0.
    /// </summary>
    public int indexState;
    public int idSet;
    /// <summary>
    /// The room type this lobby follows: update_section broadcasts whose roomType differs are
    /// dropped before any field changes.
    /// </summary>
    public int convertMoney;
    public bool checkPosition;
    public long currentDepositsTai;
    public long currentDepositsXiu;
    public long put_DepositsTai1;
    public long put_DepositsTai2;
    public long put_DepositsXiu1;
    public long put_DepositsXiu2;
    public string _strDepositsTai;
    public string _strDepositsXiu;
    public Text txtTimeTaiXiu;
    public Text txtSessionTaiXiu;
    public Text txtResultTaiXiu;
    public Text txtMoneyTaiXiu;
    public Text txtMyBetTai;
    public Text txtMyBetXiu;
    /// <summary>
    /// The three dice images, each set from sprDice at the face value minus one, e.g. face 1
    /// selects sprDice[0].
    /// </summary>
    public Image[] imgDice;
    public Sprite[] sprDice;
    /// <summary>Soi cầu dots: 0 tài, 1 xỉu.</summary>
    public Sprite[] sprSoiCau;
    public GameObject historyTaiXiuItem;
    public Transform historyTaiXiuContent;
    public GameObject topTaiXiuItem;
    public Transform topTaiXiuContent;
    public InputField inputChat;

    [Header("Mini games")]
    public Sprite[] sprConvertMoney;
    public Sprite[] sprAutoRoatate;
    public Sprite[] sprBtnAutoRoatateBomTan;
    public Sprite[] sprBtnStopBomTan;
    public Sprite[] sprBtnQuayBomTan;
    public Sprite[] lightButtonOrderGold;
    public Sprite[] lightButtonOrderSilver;
    public Sprite[] lightButtonOrderGoldMiniCaoThap;
    public Sprite[] lightButtonOrderSilverMiniCaoThap;
    public GameObject btnAutoRotate;
    public GameObject btnAutoRotateMini3Cay;
    public GameObject btnAutoRotateBomTan;
    public GameObject btnTangTocPoker;
    public GameObject btnTangToc3Cay;
    public GameObject btnQuayBomTan;
    public GameObject btnStopBomTan;
    public GameObject btnConvertMoneyMiniPoker;
    public GameObject btnConvertMoneyMini3Cay;
    public GameObject btnConvertMoneyMiniCaoThap;
    public GameObject btnConvertMiniBomTan;
    public GameObject[] btnOrderMiniPoker;
    public GameObject[] btnOrderMini3Cay;
    public GameObject[] btnOrderMiniCaoThap;
    public GameObject[] btnOrderMiniBomTan;
    public GameObject[] txtMoneyWinBomTan;
    public GameObject panelGuideMiniPoker;
    public GameObject panelGuideMini3Cay;
    public GameObject panelGuideMiniCaoThap;
    public GameObject panelHelpBomTan;
    public GameObject panelRewardTable;
    public GameObject panelHistoryMiniPoker;
    public GameObject panelHitoryMini3Cay;
    public GameObject panelHisroryMiniCaoThap;
    public GameObject panelHisroryMiniBomTan;
    public GameObject panelHistoryKimCuong;
    public Text txtTimeCountDownCaoThap;
    /// <summary>
    /// Rooms of the open mini games: start and leave requests send these fields, while join
    /// requests send their own arguments.
    /// </summary>
    public int roomIDMiniPoker, roomTypeMiniPoker, indexConverMiniPoker, indexAutoRatateMiniPoker;
    public int roomIDMini3Cay, roomTypeMini3Cay, indexConverMini3Cay, indexAutoRatateMini3Cay;
    public int roomIDMiniCaoThap, roomTypeMiniCaoThap, indexConverMiniCaoThap, roomIDTempCaoThap, roomTypeTempCaoThap, indexChoice;
    public int roomIDBomTan, roomTypeBomTan, indexAutoRatateMiniBomTan;
    /// <summary>
    /// checkTangtocPoker shortens the pause before the next auto spin from 1 s to 0.3 s.
    /// checkCardAnimMiniPoker is true from a successful start reply until that pause ends.
    /// </summary>
    public bool checkAutoRotateMiniPoker, checkTangtocPoker, checkCardAnimMiniPoker;
    public bool checkAutoRotateMini3Cay, checkTangToc3Cay, checkCardAnimMini3Cay;
    public bool checkAutoRotateBomTan, checkTangTocBomTan, checkRotateBomTan;
    public bool checkTimeCountDownCaoThap;
    /// <summary>
    /// Seconds left in the cao thấp turn. Every live turn reply resets it to 60, and Update counts
    /// it down while checkTimeCountDownCaoThap is set.
    /// </summary>
    public float timeCountDownCaoThap;
    /// <summary>Card faces by the server's card value (0-51).</summary>
    public Sprite[] sprCards;
    public Image[] cardMiniPoker;
    public Text txtMoneyWinMiniPoker, txtMoneyMiniPoker, txtHuMiniPoker;
    public GameObject historyMiniPokerItem;
    public Transform historyMiniPokerContent;
    public Image[] cardMini3Cay;
    public Text txtMoneyWinMini3Cay, txtMoneyMini3Cay, txtHuMini3Cay;
    public GameObject historyMini3CayItem;
    public Transform historyMini3CayContent;
    public Image cardCaoThap;
    public Text txtMoneyCaoThap, txtMoneyHighCaoThap, txtMoneyLowCaoThap, txtHuCaoThap;
    public GameObject historyCaoThapItem;
    public Transform historyCaoThapContent;
    /// <summary>
    /// Reel images, each set to the sprBomTan entry at the server's reel value.
    /// </summary>
    public Image[] reelBomTan;
    public Sprite[] sprBomTan;
    public Text txtMoneyBomTan, txtHuBomTan;
    public GameObject historyBomTanItem;
    public Transform historyBomTanContent;

    [Header("Profile")]
    public GameObject panelInfomation;
    public GameObject[] panelSeeInfo;
    public GameObject[] btnPanelSeeInfo;
    public Sprite[] sprBtnPanelSeeInfo;
    public Text nickname1;
    public Text nickname2;
    public Text currentDiamond;
    public Text diamondSafe;
    public GameObject typeCharacter;
    public GameObject btnChangeMoneyType;
    public int indexService;
    public int moneyType;
    public GameObject popupInfoWhenTrnferMoney;
    public GameObject panelDialogTranferMoney;
    public Text txtDialogTranferMoney;
    public GameObject panelLoadingWhenLogIn;
    public GameObject panelAgency;
    public GameObject panelAddAgency;
    public InputField inputAddAgency;
    public GameObject panelResultMessAgency;
    public Text txtResultMessAgency;
    public GameObject agencyItem;
    public Transform agencyContent;
    public GameObject moneyHistoryItem;
    public Transform moneyHistoryContent;
    public GameObject panelConvertMoney;
    public InputField txtGoldToConvert;
    public GameObject panelGiftCode;
    public InputField giftCodeText;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Registration waits for Start, so every Awake in the scene, this object's included, has
        // run first. Each event name gets one handler.
        Managers.Instance.ClientListenEventFromServer("tai_xiu_update_section", OnTaiXiuUpdateSection);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_put", OnTaiXiuPut);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_switch_room", OnTaiXiuSwitchRoom);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_play_history", OnTaiXiuPlayHistory);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_top", OnTaiXiuTop);
        Managers.Instance.ClientListenEventFromServer("tai_xiu_chat", OnTaiXiuChat);
        Managers.Instance.ClientListenEventFromServer("mini_poker_join_room", OnMiniPokerJoinRoom);
        Managers.Instance.ClientListenEventFromServer("mini_poker_start", OnMiniPokerStart);
        Managers.Instance.ClientListenEventFromServer("mini_poker_play_history", OnMiniPokerPlayHistory);
        Managers.Instance.ClientListenEventFromServer("mini_ba_cay_join_room", OnMini3CayJoinRoom);
        Managers.Instance.ClientListenEventFromServer("mini_ba_cay_start", OnMini3CayStart);
        Managers.Instance.ClientListenEventFromServer("mini_ba_cay_play_history", OnMini3CayPlayHistory);
        Managers.Instance.ClientListenEventFromServer("mini_cao_thap_join_room", OnMiniCaoThapJoinRoom);
        Managers.Instance.ClientListenEventFromServer("mini_cao_thap_start", OnMiniCaoThapTurn);
        Managers.Instance.ClientListenEventFromServer("mini_cao_thap_choice", OnMiniCaoThapTurn);
        Managers.Instance.ClientListenEventFromServer("mini_cao_thap_new_turn", OnMiniCaoThapNewTurn);
        Managers.Instance.ClientListenEventFromServer("mini_cao_thap_play_history", OnMiniCaoThapPlayHistory);
        Managers.Instance.ClientListenEventFromServer("mini_bom_tan_join_room", OnMiniBomTanJoinRoom);
        Managers.Instance.ClientListenEventFromServer("mini_bom_tan_start", OnMiniBomTanStart);
        Managers.Instance.ClientListenEventFromServer("mini_bom_tan_play_history", OnMiniBomTanPlayHistory);
        Managers.Instance.ClientListenEventFromServer("change_user_type", OnChangeUserType);
        Managers.Instance.ClientListenEventFromServer("get_list_agency", OnGetListAgency);
        Managers.Instance.ClientListenEventFromServer("convert_money", OnConvertMoney);
        Managers.Instance.ClientListenEventFromServer("enter_gift_code", OnEnterGiftCode);
        Managers.Instance.ClientListenEventFromServer("get_money_history", OnGetMoneyHistory);
    }

    /// <summary>What the server pushes unasked must not reach the lobby once its scene is gone.</summary>
    void OnDestroy()
    {
        Managers.Instance.ClientListenEventFromServer_Off("tai_xiu_update_section");
        Managers.Instance.ClientListenEventFromServer_Off("tai_xiu_chat");
    }

    /// <summary>The cao thấp countdown: when it runs out the turn's money is taken.</summary>
    void Update()
    {
        if (!checkTimeCountDownCaoThap)
        {
            return;
        }
        timeCountDownCaoThap -= Time.deltaTime;
        // Counts down by frame time. The label shows the seconds rounded up, e.g. 59.3 shows as 60
        // and 0.4 as 1, and shows 0 once the time has run out.
        txtTimeCountDownCaoThap.text = Mathf.FloorToInt(Math.Max(timeCountDownCaoThap, 0) + 0.999f).ToString();
        if (timeCountDownCaoThap <= 0)
        {
            // The flag is cleared before the request, so the new turn is sent once rather than on
            // every following frame.
            checkTimeCountDownCaoThap = false;
            txtTimeCountDownCaoThap.gameObject.SetActive(false);
            NewTurnMiniCaoThap();
        }
    }

    static JSONNode Reply(Packet packet)
    {
        // packet.ToString() gives the event's JSON array: element 0 is the event name and element
        // 1 is the reply object each handler reads. The whole array is logged.
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        return data[1];
    }

    /// <summary>A refused request: the server's message in the lobby dialog.</summary>
    void ShowMessage(JSONNode reply)
    {
        UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
        UIManager.Instance.txtLog.text = reply["message"];
    }

    /// <summary>Fills a history panel: one row a reply row, rows made from the prefab as needed.</summary>
    void FillRows(Transform content, GameObject prefab, JSONNode rows, Action<GameObject, JSONNode> fill)
    {
        // Grows the row pool to the reply's length and never removes rows; surplus rows are hidden
        // instead. With 3 rows under content and 5 in the reply, 2 copies are made and all 5 are
        // filled. A later 2-row reply fills rows 0 and 1 and hides rows 2 to 4, and an empty reply
        // hides them all. Copies keep their local layout because worldPositionStays is false.
        for (int i = content.childCount; i < rows.Count; i++)
        {
            Instantiate(prefab, content, false);
        }
        for (int i = 0; i < content.childCount; i++)
        {
            GameObject row = content.GetChild(i).gameObject;
            row.SetActive(i < rows.Count);
            if (i < rows.Count)
            {
                fill(row, rows[i]);
            }
        }
    }

    void FillHistory(Transform content, GameObject prefab, JSONNode rows)
    {
        // Used for the games whose history rows all carry HistoryElement and share one reply row
        // layout.
        FillRows(content, prefab, rows, (row, r) => row.GetComponent<HistoryElement>().SetInfoElement(r["session"], r["bet"].AsLong, r["time"], r["result"].AsInt, r["receiveMoney"].AsLong, r["surplusMoney"].AsLong));
    }

    void ShowCards(Image[] cards, JSONNode values)
    {
        // Stops at the shorter of the images and the values. Each value indexes sprCards directly,
        // so it must lie in the 0-51 range.
        for (int i = 0; i < cards.Length && i < values.Count; i++)
        {
            cards[i].sprite = sprCards[values[i].AsInt];
        }
    }

    IEnumerator After(float seconds, Action action)
    {
        // WaitForSeconds counts scaled game time, so the delay follows Time.timeScale before the
        // action runs.
        yield return new WaitForSeconds(seconds);
        action();
    }

    #region Tai xiu
    /// <summary>The session broadcast: countdown, state (0 = bets open), pots, dice and this player's money.</summary>
    void OnTaiXiuUpdateSection(Socket socket, Packet packet, params object[] args)
    {
        // Reads the payload as Reply does, but without logging it.
        var data = JSON.Parse(packet.ToString())[1];
        // Broadcasts for the other room type are ignored, so switching convertMoney switches which
        // table this lobby shows.
        if (data["roomType"].AsInt != convertMoney)
        {
            return;
        }
        indexState = data["indexState"].AsInt;
        txtSessionTaiXiu.text = "#" + data["session"];
        txtTimeTaiXiu.text = data["time"];
        txtSumTai.GetComponent<Text>().text = _toPrettyString(data["sumTai"].AsLong);
        txtSumXiu.GetComponent<Text>().text = _toPrettyString(data["sumXiu"].AsLong);
        txtMyBetTai.text = _toPrettyString(data["myTai"].AsLong);
        txtMyBetXiu.text = _toPrettyString(data["myXiu"].AsLong);
        txtMoneyTaiXiu.text = _toPrettyString(data["money"].AsLong);
        var dices = data["dices"];
        // Dice and result are drawn only when indexState is not 0 and exactly three dice arrived.
        // Otherwise the result text is cleared.
        if (indexState != 0 && dices.Count == 3)
        {
            for (int i = 0; i < 3; i++)
            {
                imgDice[i].sprite = sprDice[dices[i].AsInt - 1];
            }
            // A result of 1 reads Tài and any other value reads Xỉu. The win part appears only for
            // a positive moneyWin: total 12 with moneyWin 5000 gives "Tài 12 + 5,000", with the
            // second space coming from _toPrettyString.
            txtResultTaiXiu.text = (data["result"].AsInt == 1 ? "Tài " : "Xỉu ") + data["total"] + (data["moneyWin"].AsLong > 0 ? " +" + _toPrettyString(data["moneyWin"].AsLong) : string.Empty);
        }
        else
        {
            txtResultTaiXiu.text = string.Empty;
        }
        // Soi cầu: one dot a session, a column for each run of the same side.
        var results = data["histories"];
        // i walks the results across all columns, and run tracks whether the next result repeats
        // the current side. For results 1,1,0,1, column 0 shows two dots, columns 1 and 2 show one
        // each, and every later slot is hidden. A run longer than a column's children continues at
        // the top of the next column, because run starts true in every column.
        for (int c = 0, i = 0; c < col.Count; c++)
        {
            bool run = true;
            for (int j = 0; j < col[c].transform.childCount; j++)
            {
                bool dot = run && i < results.Count;
                col[c].transform.GetChild(j).gameObject.SetActive(dot);
                if (dot)
                {
                    col[c].transform.GetChild(j).GetComponent<Image>().sprite = sprSoiCau[results[i].AsInt == 1 ? 0 : 1];
                    run = i + 1 < results.Count && results[i + 1].AsInt == results[i].AsInt;
                    i++;
                }
            }
        }
    }

    void OnTaiXiuPut(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        // A nonzero status is a refusal: its message goes to the dialog and no amounts change.
        if (reply["status"].AsInt != 0)
        {
            ShowMessage(reply);
            return;
        }
        txtMoneyTaiXiu.text = _toPrettyString(reply["money"].AsLong);
        txtMyBetTai.text = _toPrettyString(reply["myTai"].AsLong);
        txtMyBetXiu.text = _toPrettyString(reply["myXiu"].AsLong);
        txtSumTai.GetComponent<Text>().text = _toPrettyString(reply["sumTai"].AsLong);
        txtSumXiu.GetComponent<Text>().text = _toPrettyString(reply["sumXiu"].AsLong);
    }

    void OnTaiXiuSwitchRoom(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        // Only the balance is read, and only on success; a refused switch changes nothing here.
        if (reply["status"].AsInt == 0)
        {
            txtMoneyTaiXiu.text = _toPrettyString(reply["money"].AsLong);
        }
    }

    void OnTaiXiuPlayHistory(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        FillRows(historyTaiXiuContent, historyTaiXiuItem, reply["histories"], (row, r) => row.GetComponent<TaiXiuHistoryElenment>().SetInfoElement(r["session"], r["time"], r["dat"].AsInt, r["ve"].AsInt, r["cuoc"].AsLong, r["hoantra"].AsLong, r["nhan"].AsLong));
    }

    void OnTaiXiuTop(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        FillRows(topTaiXiuContent, topTaiXiuItem, reply["tops"], (row, r) =>
        {
            row.transform.Find("nickname").GetComponent<Text>().text = r["nickname"];
            row.transform.Find("money").GetComponent<Text>().text = DoProgress.AbbrevationUtility.AbbreviateNumber(r["money"].AsLong);
        });
    }

    public void btnSendChat()
    {
        // Blank or whitespace-only input sends nothing. The message is sent trimmed and the box is
        // cleared at once, while the line itself appears only when the tai_xiu_chat reply arrives.
        if (inputChat.text.Trim() == string.Empty)
        {
            return;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("message", inputChat.text.Trim());
        Managers.Instance.ClientSendEventToServer("tai_xiu_chat", data);
        inputChat.text = string.Empty;
    }

    void OnTaiXiuChat(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        if (reply["status"].AsInt != 0)
        {
            ShowMessage(reply);
            return;
        }
        DoProgress.instance._AddTaiXiuChat(reply["nickname"], reply["message"]);
    }
    #endregion

    public string _toPrettyString(double number)
    {
        // The format " #,0" keeps a leading space, groups thousands by the current culture and
        // rounds away the fraction: 1234567 gives " 1,234,567" under an English culture, and 0
        // gives " 0".
        return String.Format("{0: #,0}", number);
    }

    /// <summary>Shows the chip pad (big amounts) and hides the digit pad.</summary>
    public void displayBigNumber()
    {
        panelSetMoney.SetActive(true);
        foreach (GameObject g in bigNumber) g.SetActive(true);
        foreach (GameObject g in smallNumber) g.SetActive(false);
    }

    public void displaySmallNumber()
    {
        panelSetMoney.SetActive(true);
        foreach (GameObject g in bigNumber) g.SetActive(false);
        foreach (GameObject g in smallNumber) g.SetActive(true);
    }

    public void hideAllbtnNumber()
    {
        panelSetMoney.SetActive(false);
    }

    static Dictionary<string, object> Room(int gameType, int roomId, int roomType)
    {
        // Every mini game request carries these three keys; ChoiceMiniCaoThap adds choice to the
        // same map.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("gameType", gameType);
        data.Add("roomId", roomId);
        data.Add("roomType", roomType);
        return data;
    }

    void Send(string e, int gameType, int roomId, int roomType)
    {
        Managers.Instance.ClientSendEventToServer(e, Room(gameType, roomId, roomType));
    }

    #region Mini games
    void OnMiniPokerJoinRoom(Socket socket, Packet packet, params object[] args)
    {
        txtHuMiniPoker.text = DoProgress.AbbrevationUtility.AbbreviateNumber(Reply(packet)["jackpot"].AsLong);
    }

    /// <summary>Shows the hand and the money; while auto spin is on the next spin follows the reveal.</summary>
    void OnMiniPokerStart(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        if (reply["status"].AsInt != 0)
        {
            // A refused spin turns auto spin off and puts the auto button back on its first
            // sprite, so no further spin is chained.
            checkAutoRotateMiniPoker = false;
            indexAutoRatateMiniPoker = 0;
            btnAutoRotate.GetComponent<Image>().sprite = sprAutoRoatate[0];
            ShowMessage(reply);
            return;
        }
        // Marks the reveal as running; the flag is cleared only when the pause coroutine ends.
        checkCardAnimMiniPoker = true;
        ShowCards(cardMiniPoker, reply["cards"]);
        txtMoneyWinMiniPoker.text = _toPrettyString(reply["moneyWin"].AsLong);
        txtMoneyMiniPoker.text = _toPrettyString(reply["money"].AsLong);
        txtHuMiniPoker.text = DoProgress.AbbrevationUtility.AbbreviateNumber(reply["jackpot"].AsLong);
        // The pause is 0.3 s with tăng tốc on and 1 s otherwise. Auto spin is checked only when
        // the pause ends, so switching it off during the reveal stops the chain. Each successful
        // reply schedules at most one further spin.
        StartCoroutine(After(checkTangtocPoker ? 0.3f : 1f, () =>
        {
            checkCardAnimMiniPoker = false;
            if (checkAutoRotateMiniPoker)
            {
                eventToServerMiniPoker();
            }
        }));
    }

    void OnMiniPokerPlayHistory(Socket socket, Packet packet, params object[] args)
    {
        FillRows(historyMiniPokerContent, historyMiniPokerItem, Reply(packet)["histories"], (row, r) => row.GetComponent<PokerHistoryElement>().SetInfoElement(r["session"], r["time"], r["bet"].AsLong, r["result"].AsInt, r["receiveMoney"].AsLong, r["surplusMoney"].AsLong));
    }

    void OnMini3CayJoinRoom(Socket socket, Packet packet, params object[] args)
    {
        txtHuMini3Cay.text = DoProgress.AbbrevationUtility.AbbreviateNumber(Reply(packet)["jackpot"].AsLong);
    }

    void OnMini3CayStart(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        // Same flow as mini poker, using the ba cây hand, texts and auto button.
        if (reply["status"].AsInt != 0)
        {
            checkAutoRotateMini3Cay = false;
            indexAutoRatateMini3Cay = 0;
            btnAutoRotateMini3Cay.GetComponent<Image>().sprite = sprAutoRoatate[0];
            ShowMessage(reply);
            return;
        }
        checkCardAnimMini3Cay = true;
        ShowCards(cardMini3Cay, reply["cards"]);
        txtMoneyWinMini3Cay.text = _toPrettyString(reply["moneyWin"].AsLong);
        txtMoneyMini3Cay.text = _toPrettyString(reply["money"].AsLong);
        txtHuMini3Cay.text = DoProgress.AbbrevationUtility.AbbreviateNumber(reply["jackpot"].AsLong);
        StartCoroutine(After(checkTangToc3Cay ? 0.3f : 1f, () =>
        {
            checkCardAnimMini3Cay = false;
            if (checkAutoRotateMini3Cay)
            {
                eventToServerMini3Cay();
            }
        }));
    }

    void OnMini3CayPlayHistory(Socket socket, Packet packet, params object[] args)
    {
        FillHistory(historyMini3CayContent, historyMini3CayItem, Reply(packet)["histories"]);
    }

    void OnMiniCaoThapJoinRoom(Socket socket, Packet packet, params object[] args)
    {
        txtHuCaoThap.text = DoProgress.AbbrevationUtility.AbbreviateNumber(Reply(packet)["jackpot"].AsLong);
    }

    /// <summary>Start and choice replies: the card, the pot and what high or low would pay; a loss ends the turn.</summary>
    void OnMiniCaoThapTurn(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        if (reply["status"].AsInt != 0)
        {
            ShowMessage(reply);
            return;
        }
        cardCaoThap.sprite = sprCards[reply["card"].AsInt];
        txtMoneyCaoThap.text = _toPrettyString(reply["pot"].AsLong);
        txtMoneyHighCaoThap.text = _toPrettyString(reply["moneyHigh"].AsLong);
        txtMoneyLowCaoThap.text = _toPrettyString(reply["moneyLow"].AsLong);
        txtHuCaoThap.text = DoProgress.AbbrevationUtility.AbbreviateNumber(reply["jackpot"].AsLong);
        // The countdown runs only while the reply says the turn is live. Each such reply resets it
        // to 60 s, so every choice restarts the full minute; a finished turn hides the timer.
        bool playing = reply["isPlaying"].AsBool;
        checkTimeCountDownCaoThap = playing;
        txtTimeCountDownCaoThap.gameObject.SetActive(playing);
        timeCountDownCaoThap = 60;
        if (!playing)
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = reply["message"];
        }
    }

    void OnMiniCaoThapNewTurn(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        // The countdown stops before the status is checked, so even a refused new turn leaves the
        // timer hidden and Update idle.
        checkTimeCountDownCaoThap = false;
        txtTimeCountDownCaoThap.gameObject.SetActive(false);
        if (reply["status"].AsInt != 0)
        {
            ShowMessage(reply);
            return;
        }
        // On success the pot shown resets to 0 and the dialog reports the amount received.
        txtMoneyCaoThap.text = "0";
        UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
        UIManager.Instance.txtLog.text = "Nhận " + _toPrettyString(reply["moneyWin"].AsLong);
    }

    void OnMiniCaoThapPlayHistory(Socket socket, Packet packet, params object[] args)
    {
        FillHistory(historyCaoThapContent, historyCaoThapItem, Reply(packet)["histories"]);
    }

    void OnMiniBomTanJoinRoom(Socket socket, Packet packet, params object[] args)
    {
        txtHuBomTan.text = DoProgress.AbbrevationUtility.AbbreviateNumber(Reply(packet)["jackpot"].AsLong);
    }

    /// <summary>txtMoneyWinBomTan: 0 the money won, 1 the jackpot mark, 2 the result panel holding them.</summary>
    void OnMiniBomTanStart(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        // Cleared on every reply, refused or not, before anything else is read.
        checkRotateBomTan = false;
        if (reply["status"].AsInt != 0)
        {
            checkAutoRotateBomTan = false;
            indexAutoRatateMiniBomTan = 0;
            btnStopBomTan.GetComponent<Image>().sprite = sprBtnStopBomTan[0];
            ShowMessage(reply);
            return;
        }
        var reels = reply["reels"];
        for (int i = 0; i < reelBomTan.Length && i < reels.Count; i++)
        {
            reelBomTan[i].sprite = sprBomTan[reels[i].AsInt];
        }
        // On success the result panel always opens. The win text shows only for a positive win,
        // and the jackpot mark only for result 1.
        txtMoneyWinBomTan[2].SetActive(true);
        txtMoneyWinBomTan[0].SetActive(reply["moneyWin"].AsLong > 0);
        txtMoneyWinBomTan[0].GetComponent<Text>().text = _toPrettyString(reply["moneyWin"].AsLong);
        txtMoneyWinBomTan[1].SetActive(reply["result"].AsInt == 1);
        txtMoneyBomTan.text = _toPrettyString(reply["money"].AsLong);
        txtHuBomTan.text = DoProgress.AbbrevationUtility.AbbreviateNumber(reply["jackpot"].AsLong);
        // Unlike poker, the next spin is scheduled only if auto spin is on when the reply arrives,
        // and it is checked again after the pause, so stopping during the pause sends nothing. The
        // stored room is passed because StartMiniBomTan takes its room as arguments.
        if (checkAutoRotateBomTan)
        {
            StartCoroutine(After(checkTangTocBomTan ? 0.3f : 1f, () =>
            {
                if (checkAutoRotateBomTan)
                {
                    StartMiniBomTan(roomIDBomTan, roomTypeBomTan);
                }
            }));
        }
    }

    void OnMiniBomTanPlayHistory(Socket socket, Packet packet, params object[] args)
    {
        FillHistory(historyBomTanContent, historyBomTanItem, Reply(packet)["histories"]);
    }
    #endregion

    #region Profile and agency
    void OnChangeUserType(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        // The reply's message is shown whatever its status.
        panelResultMessAgency.SetActive(true);
        txtResultMessAgency.text = reply["message"];
    }

    void OnGetListAgency(Socket socket, Packet packet, params object[] args)
    {
        FillRows(agencyContent, agencyItem, Reply(packet)["agencyInfos"], (row, r) =>
        {
            row.transform.Find("nickname").GetComponent<Text>().text = r["nickname"];
            // userType 1 reads as "DL Cấp 1"; any other value reads as "DL Cấp 2".
            row.transform.Find("userType").GetComponent<Text>().text = r["userType"].AsInt == 1 ? "DL Cấp 1" : "DL Cấp 2";
            row.transform.Find("phone").GetComponent<Text>().text = r["phone"];
        });
    }

    /// <summary>Keeps the stored balance that the profile reads in step with the server's.</summary>
    public void StoreDiamond(JSONNode reply)
    {
        // The reply's diamond text goes into PlayerPrefs as is, while the label shows it
        // formatted, e.g. 125000 as " 125,000" under an English culture.
        PlayerPrefs.SetString("diamond", reply["diamond"]);
        currentDiamond.text = _toPrettyString(reply["diamond"].AsLong);
    }

    void OnConvertMoney(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        // The server's message is shown for success and refusal alike. Only on success are diamond
        // and gold stored and the conversion panel closed with its input cleared.
        ShowMessage(reply);
        if (reply["status"].AsInt == 0)
        {
            StoreDiamond(reply);
            PlayerPrefs.SetString("gold", reply["gold"]);
            txtGoldToConvert.text = string.Empty;
            panelConvertMoney.SetActive(false);
        }
    }

    void OnEnterGiftCode(Socket socket, Packet packet, params object[] args)
    {
        var reply = Reply(packet);
        ShowMessage(reply);
        if (reply["status"].AsInt == 0)
        {
            StoreDiamond(reply);
        }
    }

    void OnGetMoneyHistory(Socket socket, Packet packet, params object[] args)
    {
        FillRows(moneyHistoryContent, moneyHistoryItem, Reply(packet)["moneyHistories"], (row, r) =>
        {
            row.transform.Find("time").GetComponent<Text>().text = r["time"];
            row.transform.Find("service").GetComponent<Text>().text = r["service"];
            row.transform.Find("money").GetComponent<Text>().text = _toPrettyString(r["money"].AsLong);
            row.transform.Find("balance").GetComponent<Text>().text = _toPrettyString(r["balance"].AsLong);
        });
    }
    #endregion

    /// <summary>
    /// Each game sends its own gameType number with every request. Join takes the room from its
    /// arguments, while start and leave send the stored room fields.
    /// </summary>
    public void JoinMiniPoker(int id, int type) { Send("mini_poker_join_room", 21, id, type); }
    public void eventToServerMiniPoker() { Send("mini_poker_start", 21, roomIDMiniPoker, roomTypeMiniPoker); }
    public void LeaveRoomMiniPoker() { Send("mini_poker_leave_room", 21, roomIDMiniPoker, roomTypeMiniPoker); }

    public void JoinMini3Cay(int id, int type) { Send("mini_ba_cay_join_room", 22, id, type); }
    public void eventToServerMini3Cay() { Send("mini_ba_cay_start", 22, roomIDMini3Cay, roomTypeMini3Cay); }
    public void LeaveRoomMini3Cay() { Send("mini_ba_cay_leave_room", 22, roomIDMini3Cay, roomTypeMini3Cay); }

    public void JoinRoomMiniCaoThap(int id, int type)
    {
        // The joined room is also kept in PlayerPrefs under roomIDCaoThap and roomTypeCaoThap
        // before the request goes out.
        PlayerPrefs.SetInt("roomIDCaoThap", id);
        PlayerPrefs.SetInt("roomTypeCaoThap", type);
        Send("mini_cao_thap_join_room", 23, id, type);
    }
    /// <summary>
    /// Start and choice send the room held in roomIDMiniCaoThap and roomTypeMiniCaoThap, not the
    /// arguments given to JoinRoomMiniCaoThap.
    /// </summary>
    public void StartMiniCaoThap() { Send("mini_cao_thap_start", 23, roomIDMiniCaoThap, roomTypeMiniCaoThap); }
    public void ChoiceMiniCaoThap(int id)
    {
        Dictionary<string, object> data = Room(23, roomIDMiniCaoThap, roomTypeMiniCaoThap);
        data.Add("choice", id);
        Managers.Instance.ClientSendEventToServer("mini_cao_thap_choice", data);
    }
    /// <summary>
    /// Also sent by Update when the countdown reaches zero.
    /// </summary>
    public void NewTurnMiniCaoThap() { Send("mini_cao_thap_new_turn", 23, roomIDMiniCaoThap, roomTypeMiniCaoThap); }
    public void LeaveRoomMiniCaoThap()
    {
        // Stopping the countdown first keeps Update from sending a new-turn request for a room
        // already left.
        checkTimeCountDownCaoThap = false;
        Send("mini_cao_thap_leave_room", 23, roomIDMiniCaoThap, roomTypeMiniCaoThap);
    }

    public void JoinRoomMiniBomTan(int id, int type) { Send("mini_bom_tan_join_room", 26, id, type); }
    /// <summary>
    /// Takes its room as arguments, so the auto-spin chain can pass roomIDBomTan and roomTypeBomTan
    /// itself.
    /// </summary>
    public void StartMiniBomTan(int id, int type) { Send("mini_bom_tan_start", 26, id, type); }
    public void LeaveRoomMiniBomTan() { Send("mini_bom_tan_leave_room", 26, roomIDBomTan, roomTypeBomTan); }

    /// <summary>Reloads the money history of a service in gold (0) or silver (1).</summary>
    public void changeMoneyType(int service, int type)
    {
        // The reply arrives in OnGetMoneyHistory, which refills the money history rows.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("service", service);
        data.Add("moneyType", type);
        Managers.Instance.ClientSendEventToServer("get_money_history", data);
    }
}
