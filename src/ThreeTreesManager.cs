/*
 * Runs the Ba cây table screen over the lobby panels that UIManager owns: the button methods send
 * game_* requests through Send, which stamps the current gameType, and the handlers registered in
 * Start update rooms, seats and results from the replies. Each reply's payload sits at index 1.
 * Several handlers treat a status of 0 as success and pass any other status's message to
 * ShowDialog. State shared across calls ties the flow together: roomType comes from the lobby
 * calls, idRoom from a successful join and is then needed by ready, start and leave, and gameState
 * from each seat update decides whether leaving must be confirmed until a finish resets it. Panels
 * are shown and hidden by moving them, not by SetActive.
 */
using System.Collections.Generic;
using BestHTTP.SocketIO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ba cây tables: gameType 11 ("nhất ăn tất") and 24 ("chương"), taken from UIManager.gameType.
/// It uses the same game_* events as XiDachManager and ignores them while another game is chosen.
/// Seats are PlayerObj; entry 0 of gamePlayerInfos is the local player.
/// </summary>
public class ThreeTreesManager : MonoBehaviour
{
    public static ThreeTreesManager Instance = new ThreeTreesManager();

    [Header("Table")]
    public Text txtIdTable;
    public Text txtLogBet;
    public Text txtResult;
    public GameObject buttonReady;
    public GameObject buttonBatDau;
    public GameObject panelHelp;

    [Header("Card")]
    /// <summary>Card faces by the server's card value (0-51).</summary>
    public List<Sprite> lstCard = new List<Sprite>();

    [Header("Player")]
    public List<GameObject> lstPlayer = new List<GameObject>();

    /// <summary>
    /// Per-table state: roomType is set by the lobby calls and sent back with each request, idRoom
    /// is taken only from a successful join reply, isBanker is the local player's flag from seat 0,
    /// and gameState is the server's table state, where 0 allows Ready, Start and leaving without
    /// confirmation.
    /// </summary>
    int roomType, idRoom, isBanker, gameState;
    /// <summary>
    /// Panels are shown at localPosition zero and hidden 2000 units up, so their GameObjects stay
    /// active the whole time.
    /// </summary>
    private Vector3 posEnable = Vector3.zero;
    private Vector3 posDisable = new Vector3(0, 2000, 0);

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
        // These event names are shared with other games, so every handler below starts with
        // IsThisGame.
        Managers.Instance.ClientListenEventFromServer("game_room_list", OnGameRoomList);
        Managers.Instance.ClientListenEventFromServer("game_create_room", OnGameCreateRoom);
        Managers.Instance.ClientListenEventFromServer("game_join_room", OnGameJoinRoom);
        Managers.Instance.ClientListenEventFromServer("game_update_section", OnGameUpdateSection);
        Managers.Instance.ClientListenEventFromServer("game_ready", OnGameReady);
        Managers.Instance.ClientListenEventFromServer("game_start", OnGameStart);
        Managers.Instance.ClientListenEventFromServer("game_finish", OnGameFinish);
        Managers.Instance.ClientListenEventFromServer("game_leave_room", OnGameLeaveRoom);
        Managers.Instance.ClientListenEventFromServer("game_kick_room", OnGameKickRoom);
    }

    bool IsThisGame()
    {
        return UIManager.Instance.gameType == 11 || UIManager.Instance.gameType == 24;
    }

    void Send(string e, Dictionary<string, object> data)
    {
        // Adds gameType to the caller's dictionary with Add, so each request needs a fresh
        // dictionary: sending the same one twice would throw ArgumentException on the duplicate
        // key.
        data.Add("gameType", UIManager.Instance.gameType);
        Managers.Instance.ClientSendEventToServer(e, data);
    }

    public void GetRoomList(int _roomType)
    {
        // Stored so that the later join, ready, start and leave requests carry the same room type.
        roomType = _roomType;
        Send("game_room_list", new Dictionary<string, object> { { "roomType", roomType } });
    }

    public void btnCreateRoom(int _roomType, long bet, string pass)
    {
        roomType = _roomType;
        Send("game_create_room", new Dictionary<string, object> { { "roomType", roomType }, { "bet", bet }, { "password", pass } });
    }

    public void btnPlayNow(int _roomType)
    {
        roomType = _roomType;
        Send("game_play_now", new Dictionary<string, object> { { "roomType", roomType } });
    }

    public void btnRefresh()
    {
        DeActiveObject(UIManager.Instance.panelLoading);
        // Refreshes with UIManager's roomType rather than the stored field.
        GetRoomList(UIManager.Instance.roomType);
    }

    public void btnHelp()
    {
        UIManager.Instance.txtLog.text = string.Empty;
        ActiveObject(panelHelp);
    }

    public void btnBack()
    {
        DeActiveObject(UIManager.Instance.panelLoading);
        // Hides every room row; the next OnGameRoomList shows as many rows as it fills.
        for (int i = 0; i < UIManager.Instance.lstRoom.Count; i++)
        {
            UIManager.Instance.lstRoom[i].SetActive(false);
        }
        DeActiveObject(UIManager.Instance.panelSelectRoom);
    }

    public void btnJoinRoom_NoPass(int id)
    {
        btnJoinRoom_Pass(id, string.Empty);
    }

    public void btnJoinRoom_Pass(int id, string pass)
    {
        Send("game_join_room", new Dictionary<string, object> { { "roomId", id }, { "roomType", roomType }, { "password", pass } });
    }

    public void btnReady()
    {
        Send("game_ready", new Dictionary<string, object> { { "roomType", roomType }, { "roomId", idRoom } });
        // The button is hidden before any reply arrives; a later seat update shows it again while
        // seat 0 still reads isReady 0.
        buttonReady.SetActive(false);
    }

    public void btnStartGame()
    {
        Send("game_start", new Dictionary<string, object> { { "roomType", roomType }, { "roomId", idRoom } });
    }

    /// <summary>After being kicked: back to the room list.</summary>
    public void btnKickRoom()
    {
        DeActiveObject(UIManager.Instance.panel_3cay);
        GetRoomList(UIManager.Instance.roomType);
    }

    /// <summary>During a round the leave has to be confirmed (btnBackToSelectRoom_OK).</summary>
    public void btnBackToSelectRoom()
    {
        // A non-zero gameState only opens the confirmation panel and sends nothing; at 0 the lobby
        // panel is shown and the leave is sent at once.
        if (gameState != 0)
        {
            ActiveObject(UIManager.Instance.panelLeaveRoom);
            return;
        }
        ActiveObject(UIManager.Instance.panelSelectRoom);
        btnBackToSelectRoom_OK();
    }

    public void btnBackToSelectRoom_OK()
    {
        // The seats are reset and the table is hidden without waiting for the server;
        // OnGameLeaveRoom only closes the confirmation and loading panels.
        Send("game_leave_room", new Dictionary<string, object> { { "roomType", roomType }, { "roomId", idRoom } });
        for (int i = 0; i < lstPlayer.Count; i++)
        {
            lstPlayer[i].GetComponent<PlayerObj>().ResetPlayer();
        }
        DeActiveObject(UIManager.Instance.panel_3cay);
        GetRoomList(UIManager.Instance.roomType);
    }

    void ShowDialog(string message)
    {
        ActiveObject(UIManager.Instance.panelDialog);
        UIManager.Instance.txtLog.text = message;
    }

    void OnGameRoomList(Socket socket, Packet packet, params object[] args)
    {
        if (!IsThisGame())
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        // The packet's JSON is ["event", payload], so index 1 is the payload.
        var gameRooms = data[1]["gameRooms"];
        // A non-zero status leaves the current rows as they are.
        if (data[1]["status"].AsInt != 0)
        {
            return;
        }
        // The row list only grows. For example, with 5 rows and 3 rooms, rows 0-2 are filled and
        // rows 3-4 are hidden; with 7 rooms, 2 rows are instantiated first.
        while (UIManager.Instance.lstRoom.Count < gameRooms.Count)
        {
            UIManager.Instance.lstRoom.Add(Instantiate(UIManager.Instance.roomPrefabs, UIManager.Instance.contentRoom, false));
        }
        for (int i = 0; i < UIManager.Instance.lstRoom.Count; i++)
        {
            UIManager.Instance.lstRoom[i].SetActive(i < gameRooms.Count);
            if (i < gameRooms.Count)
            {
                // The row gets UIManager's roomType, not the stored field.
                UIManager.Instance.lstRoom[i].GetComponent<XDRoomObj>().SetInfoRoom(gameRooms[i]["roomId"].AsInt, gameRooms[i]["bet"].AsLong, gameRooms[i]["currentPlayer"].AsInt, gameRooms[i]["maxPlayer"].AsInt, gameRooms[i]["isPassword"].AsInt, UIManager.Instance.roomType);
            }
        }
    }

    void OnGameCreateRoom(Socket socket, Packet packet, params object[] args)
    {
        if (!IsThisGame())
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        // Only a failed create is handled here: the loading panel closes either way, and a
        // non-zero status shows the server's message.
        DeActiveObject(UIManager.Instance.panelLoading);
        if (data[1]["status"].AsInt != 0)
        {
            ShowDialog(data[1]["message"]);
        }
    }

    void OnGameJoinRoom(Socket socket, Packet packet, params object[] args)
    {
        if (!IsThisGame())
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        // A failed join hides the table, returns to a refreshed room list and shows why.
        if (data[1]["status"].AsInt != 0)
        {
            DeActiveObject(UIManager.Instance.panel_3cay);
            ActiveObject(UIManager.Instance.panelSelectRoom);
            GetRoomList(UIManager.Instance.roomType);
            ShowDialog(data[1]["message"]);
            return;
        }
        // idRoom has to be set here before ready, start or leave can name the room.
        idRoom = data[1]["gameRoomInfo"]["roomId"].AsInt;
        txtIdTable.text = data[1]["gameRoomInfo"]["roomId"];
        // Id and bet are shown as the node's raw text, without the thousands separators that
        // _toPrettyString gives to money.
        txtLogBet.text = data[1]["gameRoomInfo"]["bet"];
        DeActiveObject(UIManager.Instance.panelCreateroom);
        DeActiveObject(UIManager.Instance.panelSelectRoom);
        ActiveObject(UIManager.Instance.panel_3cay);
        // Seats are reset before ShowSeats so nothing from an earlier table stays on them.
        for (int i = 0; i < lstPlayer.Count; i++)
        {
            lstPlayer[i].GetComponent<PlayerObj>().ResetPlayer();
        }
        ShowSeats(data);
    }

    void OnGameUpdateSection(Socket socket, Packet packet, params object[] args)
    {
        if (!IsThisGame())
        {
            return;
        }
        ShowSeats(JSON.Parse(packet.ToString()));
    }

    /// <summary>Each entry's position in gamePlayerInfos is its seat; money null is an empty seat.</summary>
    void ShowSeats(JSONNode data)
    {
        // Seat i shows entry i. An entry missing from a shorter array also reads as null money, so
        // that seat is hidden.
        var infos = data[1]["gamePlayerInfos"];
        // Refreshed on every seat update; btnBackToSelectRoom reads it to decide whether to ask
        // for confirmation.
        gameState = data[1]["state"].AsInt;
        isBanker = infos[0]["isBanker"].AsInt;
        for (int i = 0; i < lstPlayer.Count; i++)
        {
            // Only a null money frees a seat: money 0 is a present number, so a player with 0
            // still shows. A hidden seat keeps its old nickname.
            bool taken = infos[i]["money"] != null;
            lstPlayer[i].SetActive(taken);
            if (!taken)
            {
                continue;
            }
            PlayerObj p = lstPlayer[i].GetComponent<PlayerObj>();
            p.nickname = infos[i]["nickname"];
            p.money = infos[i]["money"].AsLong;
            p.isBanker = infos[i]["isBanker"].AsInt;
            p.isReady = infos[i]["isReady"].AsInt;
            lstPlayer[i].transform.Find("Ten").GetComponent<Text>().text = p.nickname;
            lstPlayer[i].transform.Find("Tien").GetComponent<Text>().text = _toPrettyString(p.money);
            p.SetHostRoom(p.isBanker);
        }
        // Start is offered only to the banker between rounds once the server reports everyone
        // ready. Ready is offered only to a non-banker between rounds who isn't ready yet. For
        // example, state 0 with isBanker 0 and isReady 0 shows Ready and hides Start.
        buttonBatDau.SetActive(gameState == 0 && isBanker == 1 && data[1]["isReadyAll"].AsInt == 1);
        buttonReady.SetActive(gameState == 0 && isBanker == 0 && infos[0]["isReady"].AsInt == 0);
    }

    void OnGameReady(Socket socket, Packet packet, params object[] args)
    {
        if (!IsThisGame())
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        // The cast gives both branches of the conditional the type string; status 0 shows the
        // waiting text instead of a message.
        txtResult.text = data[1]["status"].AsInt == 0 ? "Chờ chủ phòng bắt đầu..." : (string)data[1]["message"];
    }

    void OnGameStart(Socket socket, Packet packet, params object[] args)
    {
        if (!IsThisGame())
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        if (data[1]["status"].AsInt != 0)
        {
            ShowDialog(data[1]["message"]);
        }
    }

    /// <summary>Shows every hand, its points, the money won or lost and the new balance.</summary>
    void OnGameFinish(Socket socket, Packet packet, params object[] args)
    {
        if (!IsThisGame())
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        var infos = data[1]["gamePlayerInfos"];
        // Results are matched to seats by nickname, not by position, comparing every result with
        // every seat.
        for (int i = 0; i < infos.Count; i++)
        {
            for (int j = 0; j < lstPlayer.Count; j++)
            {
                PlayerObj p = lstPlayer[j].GetComponent<PlayerObj>();
                // Hidden seats are skipped because ShowSeats hides a seat without clearing its
                // nickname, so a player who left could otherwise match.
                if (!lstPlayer[j].activeInHierarchy || p.nickname != infos[i]["nickname"])
                {
                    continue;
                }
                var cards = infos[i]["cardInfos"];
                // Exactly three cards are read, and each value indexes lstCard. A missing card
                // shows card 0. A value beyond lstCard throws ArgumentOutOfRangeException, which
                // ends this handler before gameState is reset.
                p.SetCardPlayer(lstCard[cards[0]["value"].AsInt], lstCard[cards[1]["value"].AsInt], lstCard[cards[2]["value"].AsInt], infos[i]["result"]);
                p.SetResultPlayer(_toPrettyString(infos[i]["moneyWin"].AsLong), infos[i]["resultType"].AsInt);
                // Only the text shows the new balance; p.money keeps the value from the last seat
                // update.
                lstPlayer[j].transform.Find("Tien").GetComponent<Text>().text = _toPrettyString(infos[i]["money"].AsLong);
            }
        }
        // Back to 0, so leaving no longer asks for confirmation.
        gameState = 0;
    }

    void OnGameLeaveRoom(Socket socket, Packet packet, params object[] args)
    {
        if (!IsThisGame())
        {
            return;
        }
        // The leave was already applied locally by btnBackToSelectRoom_OK, so this only closes the
        // panels.
        DeActiveObject(UIManager.Instance.panelLeaveRoom);
        DeActiveObject(UIManager.Instance.panelLoading);
    }

    void OnGameKickRoom(Socket socket, Packet packet, params object[] args)
    {
        if (!IsThisGame())
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        // Status 0 opens the kick panel with the server's message; any other status goes to the
        // dialog instead.
        if (data[1]["status"].AsInt == 0)
        {
            ActiveObject(UIManager.Instance.panelKickRoom);
            UIManager.Instance.txtLogKickRoom.text = data[1]["message"];
        }
        else
        {
            ShowDialog(data[1]["message"]);
        }
    }

    string _toPrettyString(long number)
    {
        // The "#,0" format groups thousands with the current culture's separator. For example,
        // under an English culture 1234567 gives "1,234,567" and -5000 gives "-5,000".
        return number == 0 ? "0" : string.Format("{0:#,0}", number);
    }

    void ActiveObject(GameObject _g)
    {
        // Needs a RectTransform on the object; without one GetComponent gives null and this line
        // throws NullReferenceException.
        _g.GetComponent<RectTransform>().localPosition = posEnable;
    }

    void DeActiveObject(GameObject _g)
    {
        _g.GetComponent<RectTransform>().localPosition = posDisable;
    }
}
