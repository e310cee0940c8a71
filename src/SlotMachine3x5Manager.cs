/*
 * Drives the client side of a 3x5 slot game over socket events. Start registers three server
 * listeners. AnHienMucCuoc and btnChonMucCuoc set roomType and roomID and then rejoin, and btnQuay
 * sends a spin carrying that same pair plus the fast-spin flag. The replies update the jackpot,
 * the fifteen reel cells, the balances and a pooled list of history rows. Every handler reads its
 * payload from element 1 of the parsed packet and treats status 0 as success.
 */
using System.Collections.Generic;
using BestHTTP.SocketIO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Điêu Thuyền 3x5 slot (gameType 27), shown the way KimCuongManager shows its own: a bet level
/// per gold (0) or silver (1) room, "siêu tốc" (fast spins), spin results on 15 cells and the
/// history rows (HistoryElement). All server traffic uses the "mini_tam_quoc_" events.
/// </summary>
public class SlotMachine3x5Manager : MonoBehaviour
{
    public static SlotMachine3x5Manager Instance = new SlotMachine3x5Manager();
    private int gameType = 27;
    private int roomID;
    private int roomType;

    public GameObject imgGold;
    public GameObject imgSilver;
    public GameObject panelMucCuoc_Gold;
    public GameObject panelMucCuoc_Silver;
    /// <summary>Bet level buttons of the gold panel then of the silver panel; child 0 is the highlight.</summary>
    public GameObject[] btnMucCuoc;
    public GameObject buttonSieuToc;
    public Sprite SieuToc_ON;
    public Sprite SieuToc_OFF;
    public bool isSieuToc;

    [Header("Reels")]
    /// <summary>Fifteen cells, row by row; each server symbol indexes slotImage.</summary>
    public List<GameObject> slotElement;
    public List<Sprite> slotImage;
    public Text txtHu;
    public Text txtMoneyWin;
    public Text txtMoney;

    [Header("History")]
    public GameObject panelHistory;
    public GameObject slotHistoryElement;
    public Transform content;
    public List<GameObject> lstSlotHistoryElement;

    void Awake()
    {
        if (Instance != null)
        {
            return;
        }
        Instance = this;
    }

    void Start()
    {
        // The three handlers stay registered for the life of this object, so each reply to the
        // sends below arrives through them.
        Managers.Instance.ClientListenEventFromServer("mini_tam_quoc_join_room", OnJoinRoom);
        Managers.Instance.ClientListenEventFromServer("mini_tam_quoc_start", OnStart);
        Managers.Instance.ClientListenEventFromServer("mini_tam_quoc_play_history", OnPlayHistory);
    }

    /// <summary>
    /// Builds the shared request payload from the current selection; btnQuay adds isSieuToc to a
    /// fresh copy.
    /// </summary>
    Dictionary<string, object> Room()
    {
        var doc = new Dictionary<string, object>();
        doc.Add("gameType", gameType);
        doc.Add("roomId", roomID);
        doc.Add("roomType", roomType);
        return doc;
    }

    public void JoinRoom()
    {
        Managers.Instance.ClientSendEventToServer("mini_tam_quoc_join_room", Room());
    }

    /// <summary>Shows the bet levels of gold (0) or silver (1) and plays in that room type.</summary>
    public void AnHienMucCuoc(int type)
    {
        roomType = type;
        panelMucCuoc_Gold.SetActive(type == 0);
        // Any type other than 0 shows the silver panel.
        panelMucCuoc_Silver.SetActive(type != 0);
        JoinRoom();
    }

    /// <summary>Picks bet level index (0-2) in the current room type.</summary>
    public void btnChonMucCuoc(int index)
    {
        roomID = index;
        for (int i = 0; i < btnMucCuoc.Length; i++)
        {
            // Buttons are numbered gold first, three per panel, so the highlight index is index +
            // 3 * roomType; for example, silver (1) at level 2 lights button 5.
            btnMucCuoc[i].transform.GetChild(0).gameObject.SetActive(i == index + 3 * roomType);
        }
        JoinRoom();
    }

    public void btnSieuToc()
    {
        isSieuToc = !isSieuToc;
        buttonSieuToc.GetComponent<Image>().sprite = isSieuToc ? SieuToc_OFF : SieuToc_ON;
    }

    public void btnQuay()
    {
        var doc = Room();
        doc.Add("isSieuToc", isSieuToc);
        Managers.Instance.ClientSendEventToServer("mini_tam_quoc_start", doc);
    }

    public void PlayHistory(string userId)
    {
        panelHistory.SetActive(true);
        var doc = new Dictionary<string, object>();
        doc.Add("gameType", gameType);
        // When a user is given, the request is pinned to room type 0 and carries that userId;
        // otherwise it asks for the current room type with no user.
        doc.Add("roomType", userId != null ? 0 : roomType);
        if (userId != null)
        {
            doc.Add("userId", userId);
        }
        Managers.Instance.ClientSendEventToServer("mini_tam_quoc_play_history", doc);
    }

    public void btnCloseHistory()
    {
        panelHistory.SetActive(false);
    }

    void OnJoinRoom(Socket socket, Packet packet, params object[] args)
    {
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        // A nonzero status leaves the jackpot text unchanged.
        if (data[1]["status"].AsInt == 0)
        {
            txtHu.text = _toPrettyString(data[1]["jackpot"].AsLong);
        }
    }

    void OnStart(Socket socket, Packet packet, params object[] args)
    {
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        // On a nonzero status the server message is shown in the shared dialog, and the reels and
        // balances keep their previous values.
        if (data[1]["status"].AsInt != 0)
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = data[1]["message"];
            return;
        }
        var slots = data[1]["slotMachines"];
        // The loop is bounded by both counts, so a short or long result array never indexes past
        // the fifteen cells.
        for (int i = 0; i < slots.Count && i < slotElement.Count; i++)
        {
            // Each symbol value is used directly as an index into slotImage, so it must be below
            // slotImage.Count.
            slotElement[i].GetComponent<Image>().sprite = slotImage[slots[i].AsInt];
        }
        txtMoneyWin.text = _toPrettyString(data[1]["moneyWin"].AsLong);
        txtMoney.text = _toPrettyString(data[1]["money"].AsLong);
        txtHu.text = _toPrettyString(data[1]["jackpot"].AsLong);
    }

    void OnPlayHistory(Socket socket, Packet packet, params object[] args)
    {
        var data = JSON.Parse(packet.ToString());
        var rows = data[1]["playHistories"];
        if (data[1]["status"].AsInt != 0)
        {
            return;
        }
        // The pool only grows. For example, with 3 pooled rows and 5 results, 2 rows are
        // instantiated here.
        while (lstSlotHistoryElement.Count < rows.Count)
        {
            lstSlotHistoryElement.Add(Instantiate(slotHistoryElement, content, false));
        }
        for (int i = 0; i < lstSlotHistoryElement.Count; i++)
        {
            // Pooled rows beyond the current result count are hidden rather than destroyed. For
            // example, 5 pooled rows and 2 results leave rows 2 to 4 inactive.
            lstSlotHistoryElement[i].SetActive(i < rows.Count);
            if (i < rows.Count)
            {
                lstSlotHistoryElement[i].GetComponent<HistoryElement>().SetInfoElement(rows[i]["session"], rows[i]["bet"].AsLong, rows[i]["time"], rows[i]["result"].AsInt, rows[i]["receiveMoney"].AsLong, rows[i]["surplusMoney"].AsLong);
            }
        }
    }

    public string _toPrettyString(long number)
    {
        // The format "#,0" groups thousands with the current culture's separator; for example,
        // 1234567 becomes "1,234,567" under a culture that uses commas.
        return number == 0 ? "0" : number.ToString("#,0");
    }
}
