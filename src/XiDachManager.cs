/*
 * Drives the client side of a card table for game type 13, talking to the server through the
 * Managers Socket.IO send and listen calls. Button methods send requests that carry roomType,
 * gameType and roomId. Start registers one handler per server event, and each handler parses the
 * packet with SimpleJSON and updates the seat objects in lstPlayer. Buttons and handlers share
 * round-state fields such as gameState, isBanker, isReadyPlayer, isReadyAll and isFinishBocBai.
 * Countdown coroutines read these fields once a second to decide when to send ready, start or
 * reveal automatically. A join reply must arrive before any table request, because idRoom and
 * nickname are set only there.
 */
using BestHTTP.SocketIO;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Round state lives in this component's fields: the socket handlers write it and the countdown
/// coroutines read it each second. Each seat keeps its own nickname and isBanker in its
/// XDPlayerObj.
/// </summary>
public class XiDachManager : MonoBehaviour
{

    /// <summary>
    /// Static handle that other scripts use to reach this manager.
    /// </summary>
    public static XiDachManager instance = new XiDachManager();
    /// <summary>
    /// idRoom comes from the join reply and goes into every ready, start, draw and reveal request.
    /// isBanker is 1 when this client is the banker; it is read from the first gamePlayerInfos
    /// entry on join and on each section update. overTurn is scratch space for OnGameFinish.
    /// </summary>
    int roomType, moneyPlayer, isBanker, overTurn, idRoom;

    public GameObject buttonBatDau;
    public GameObject buttonReady;
    public Sprite baiUp;
    public GameObject _btnLatBai;

    /// <summary>
    /// Set by btnStartGame and cleared when StartCountdownStart begins. While it is true, that
    /// countdown ends and does not send its own start request.
    /// </summary>
    private bool checkStart = false;
    private bool checkReady = false;
    /// <summary>
    /// Read by StartCountdownXong, both inside its loop and when it decides whether the banker
    /// reveals automatically.
    /// </summary>
    private bool checkXong = false;
    /// <summary>True while the auto-start countdown runs; later section updates start no other.</summary>
    private bool isCountdownStart = false;

    [Header("Table")]
    public Text txtLogBet;
    public Text txtIdTable;
    public Text txtTitleTable;
    public GameObject _btnBocBai;
    public Text txtResult;

    /// <summary>
    /// Face sprites are indexed directly by the card value the server sends, so a value of 5 shows
    /// lstCard[5]. A value outside 0 to Count - 1 throws.
    /// </summary>
    [Header("Card")]
    public List<Sprite> lstCard = new List<Sprite>();
    List<int> lstCardResultFromServer = new List<int>();

    /// <summary>
    /// Seat objects with XDPlayerObj components. Seat i shows entry i of the server's
    /// gamePlayerInfos array, and later handlers find seats again by nickname.
    /// </summary>
    [Header("Player")]
    public List<GameObject> lstPlayer = new List<GameObject>();
    int currentPlayer;
    public GameObject imgCountDown;


    /// <summary>
    /// Card objects used by the deal steps in ShareCard. Entry j is paired with target seat j, so
    /// this list must be at least as long as any target list passed there.
    /// </summary>
    [Header("ShareCard")]
    public List<GameObject> lstCardtoShare = new List<GameObject>();
    public Transform posStartShare;

    /// <summary>
    /// Panels are shown and hidden by moving their RectTransform between these local positions
    /// rather than by SetActive, so a hidden panel stays active.
    /// </summary>
    private Vector3 posEnable = Vector3.zero;
    private Vector3 posDisable = new Vector3(0, 2000, 0);
    int dem;
    string nickname;
    int bet;
    /// <summary>
    /// True while this client is watching a round that was already in state 1 or 2 when it joined.
    /// While it is set, most handlers and all four countdown starters return at once. The back
    /// buttons and game_finish clear it.
    /// </summary>
    bool isDangXem;
    /// <summary>Draw notifies this round, by nickname. Reset when a round starts.</summary>
    Dictionary<string, int> bocOfPlayer = new Dictionary<string, int>();
    /// <summary>
    /// Becomes 1 once this client has finished drawing this round, from either the draw reply or
    /// the section update. It is reset to 0 when the finish countdown starts.
    /// </summary>
    int isFinishBocBai;
    /// <summary>
    /// Round phase sent by the server. Draw and reveal buttons depend on state 2. The ready and
    /// start countdowns tick only in state 0 and the finish countdown only in state 2. OnGameFinish
    /// sets it back to 0.
    /// </summary>
    int gameState;
    /// <summary>
    /// Set to 1 when the section update reports that every player is ready. This lets the banker's
    /// start countdown tick.
    /// </summary>
    int isReadyAll;
    /// <summary>
    /// First gamePlayerInfos entry that OnGameUpdateSection applies. It is reset to 0 near the end
    /// of that method.
    /// </summary>
    int _index;
    int moneyWin;
    string finishNickname;
    /// <summary>
    /// Set while ShareCard finishes a deal. A ShareCard that starts while it is set skips the deal
    /// steps.
    /// </summary>
    bool chiaxong = false;
    /// <summary>
    /// This client's own seat, rebuilt on each section update. OnGameStartNotify deals to it.
    /// </summary>
    List<GameObject> _lstPlayerCurrent = new List<GameObject>();
    /// <summary>
    /// Seconds left, shared by all countdown coroutines. Each coroutine sets it when it begins and
    /// lowers it by one per second.
    /// </summary>
    float currCountdownValue;
    /// <summary>
    /// Set to 1 once this client is ready for the next round, by btnReady or by a start notify. It
    /// is 0 after joining and after a finish. StartCountdownReady ticks only while it is 0.
    /// </summary>
    int isReadyPlayer;
    private void Awake()
    {
        if (instance != null) { return; }
        instance = this;
    }

    /// <summary>
    /// Registers the handlers once, so replies to later requests are routed to this component.
    /// </summary>
    void Start()
    {
        ListenOnServer();
    }


    /// <summary>
    /// Binds each server event name to one handler. The names must match what the server emits
    /// exactly; for example, game_change_best is routed to OnGameChangeBet.
    /// </summary>
    private void ListenOnServer()
    {
        Managers.Instance.ClientListenEventFromServer("game_room_list", OnGameRoomList);
        Managers.Instance.ClientListenEventFromServer("game_create_room", OnGameCreateRoom);
        Managers.Instance.ClientListenEventFromServer("game_join_room", OnGameJoinRoom);
        Managers.Instance.ClientListenEventFromServer("game_start", OnGameStart);
        Managers.instance.ClientListenEventFromServer("game_start_notify", OnGameStartNotify);
        Managers.Instance.ClientListenEventFromServer("game_leave_room", OnGameLeaveRoom);
        Managers.Instance.ClientListenEventFromServer("game_ready", OnGameReady);
        Managers.Instance.ClientListenEventFromServer("game_change_best", OnGameChangeBet);
        Managers.instance.ClientListenEventFromServer("game_kick_room", OnGameKickRoom);
        Managers.instance.ClientListenEventFromServer("game_finish", OnGameFinish);
        Managers.instance.ClientListenEventFromServer("xi_dach_finish_boc_bai", OnGameFinishBocBai);
        Managers.instance.ClientListenEventFromServer("game_boc_bai", OnBocBai);
        Managers.instance.ClientListenEventFromServer("game_update_section", OnGameUpdateSection);
        Managers.instance.ClientListenEventFromServer("game_boc_bai_notify", OnBocBaiNotify);
        Managers.instance.ClientListenEventFromServer("xi_dach_state_change", OnXiDachStateChange);
    }

    /// <summary>
    /// Stores its argument in roomType; room-list, join, ready and draw requests send it.
    /// </summary>
    public void GameRoomList(int _roomType)
    {
        roomType = _roomType;

        var data = new Dictionary<string, object>();
        data.Add("roomType", roomType);
        data.Add("gameType", UIManager.Instance.gameType);
        Managers.Instance.ClientSendEventToServer("game_room_list", data);
        Debug.Log("sendgameroom");
    }

    /// <summary>
    /// Sends the bet and password for a new room. The create reply is only logged.
    /// </summary>
    public void GameCreateRoom(int _roomType, long _bet, string _pass)
    {
        var data = new Dictionary<string, object>();
        data.Add("roomType", _roomType);
        data.Add("gameType", UIManager.Instance.gameType);
        data.Add("bet", _bet);
        data.Add("password", _pass);

        Managers.Instance.ClientSendEventToServer("game_create_room", data);
        Debug.Log("Send CreateRoom !!!");
    }

    #region BtnJoinRoom
    /// <summary>
    /// Joins a room without a password. gameType is fixed at 13, and roomType is the value last
    /// passed to GameRoomList. OnGameJoinRoom handles the reply.
    /// </summary>
    public void btnJoinRoom_NoPass(int _roomId)
    {
        var data = new Dictionary<string, object>();
        data.Add("gameType", 13);
        data.Add("roomId", _roomId);
        data.Add("roomType", roomType);
        data.Add("password", string.Empty);
        Managers.Instance.ClientSendEventToServer("game_join_room", data);
        Debug.Log("Send JoinRoom !!!");
    }

    /// <summary>
    /// Same join request as btnJoinRoom_NoPass, but with the given password.
    /// </summary>
    public void btnJoinRoom_Pass(int _roomId, string _pass)
    {
        var data = new Dictionary<string, object>();
        data.Add("gameType", 13);
        data.Add("roomId", _roomId);
        data.Add("roomType", roomType);
        data.Add("password", _pass);
        Managers.Instance.ClientSendEventToServer("game_join_room", data);
        Debug.Log("Send JoinRoom !!!");
    }
    #endregion
    /// <summary>
    /// Leaves the current table whatever the round state. It hides the room rows, resets every
    /// seat, sends game_leave_room, shows the room selection panel and asks for a fresh room list.
    /// </summary>
    public void btnBack_SelectRoom()
    {
        isDangXem = false;
        for (int i = 0; i < UIManager.Instance.lstRoom.Count; i++)
        {
            UIManager.Instance.lstRoom[i].SetActive(false);
        }

        for (int j = 0; j < lstPlayer.Count; j++)
        {
            lstPlayer[j].GetComponent<XDPlayerObj>().ResetPlayer();
        }
        var data = new Dictionary<string, object>();
        data.Add("roomType", UIManager.Instance.roomType);
        data.Add("gameType", 13);
        // The room id is parsed from the table id text set on join; int.Parse throws if that text
        // is not a number.
        data.Add("roomId", int.Parse(txtIdTable.text));
        Managers.Instance.ClientSendEventToServer("game_leave_room", data);
        ActiveObject(UIManager.Instance.panelSelectRoom);
        DeActiveObject(UIManager.Instance.panel_XiDzach);
        GameRoomList(UIManager.Instance.roomType);
    }

    /// <summary>
    /// Leaves only between rounds. In state 1 or 2 it just shows the leave confirmation panel. Any
    /// state other than 0, 1 or 2 does nothing beyond clearing the watch flag.
    /// </summary>
    public void btnBackToSelectRoom()
    {
        isDangXem = false;
        if (gameState == 1 || gameState == 2)
        {
            ActiveObject(UIManager.Instance.panelLeaveRoom);
        }
        else if (gameState == 0)
        {
            ActiveObject(UIManager.Instance.panelSelectRoom);
            DeActiveObject(UIManager.Instance.panel_XiDzach);

            for (int i = 0; i < lstPlayer.Count; i++)
            {
                lstPlayer[i].GetComponent<XDPlayerObj>().ResetPlayer();
            }
            var data = new Dictionary<string, object>();
            data.Add("roomType", UIManager.Instance.roomType);
            data.Add("gameType", 13);
            data.Add("roomId", int.Parse(txtIdTable.text));
            Managers.Instance.ClientSendEventToServer("game_leave_room", data);
            Debug.Log("Send LeaveRoom");
            GameRoomList(UIManager.Instance.roomType);
        }
    }

    /// <summary>
    /// Closes room selection without sending anything to the server.
    /// </summary>
    public void btnBack()
    {
        if (UIManager.Instance.panelLoading != null)
        {
            DeActiveObject(UIManager.Instance.panelLoading);
        }
        for (int i = 0; i < UIManager.Instance.lstRoom.Count; i++)
        {
            UIManager.Instance.lstRoom[i].SetActive(false);
        }
        DeActiveObject(UIManager.Instance.panelSelectRoom);
    }

    /// <summary>
    /// Only empties the shared log text.
    /// </summary>
    public void btnHelp()
    {
        UIManager.Instance.txtLog.text = string.Empty;
    }

    /// <summary>
    /// Asks the server to place this client in any room of the given room type.
    /// </summary>
    public void btnPlayNow(int _roomType)
    {
        var data = new Dictionary<string, object>();
        data.Add("roomType", _roomType);
        data.Add("gameType", 13);

        Managers.Instance.ClientSendEventToServer("game_play_now", data);
        Debug.Log("Send game_play_now !!!");
    }

    /// <summary>
    /// Hides the loading panel and requests the room list again for the current room type.
    /// </summary>
    public void btnRefresh()
    {
        DeActiveObject(UIManager.Instance.panelLoading);
        GameRoomList(UIManager.Instance.roomType);
    }

    /// <summary>
    /// Marks this client ready. It is called by the ready button and also by StartCountdownReady
    /// when its time runs out.
    /// </summary>
    public void btnReady()
    {
        var data = new Dictionary<string, object>();
        data.Add("roomType", roomType);
        data.Add("gameType", UIManager.Instance.gameType);
        data.Add("roomId", idRoom);
        checkReady = true;
        Managers.Instance.ClientSendEventToServer("game_ready", data);
        buttonReady.SetActive(false);
        checkXong = true;
        // Setting isReadyPlayer to 1 ends the ready countdown loop at its next check.
        isReadyPlayer = 1;
        txtResult.text = "";
        StopCoroutine(StartCountdownReady(10));
        currCountdownValue = 0;
        // First hides this client's own countdown ring, then resets every seat for the new round,
        // including its own.
        for (int i = 0; i < lstPlayer.Count; i++)
        {
            if (lstPlayer[i].GetComponent<XDPlayerObj>().nickname == nickname && lstPlayer[i].GetComponent<XDPlayerObj>().isBanker == 0)
            {
                lstPlayer[i].GetComponent<XDPlayerObj>().imgCountdown.GetComponent<Image>().fillAmount = 1;
                lstPlayer[i].GetComponent<XDPlayerObj>().imgCountdown.SetActive(false);
            }
        }
        for (int i = 0; i < lstPlayer.Count; i++)
        {
            lstPlayer[i].GetComponent<XDPlayerObj>().ResetPlayer();
        }
    }

    /// <summary>
    /// Starts the round, either from the banker's button or automatically at the end of
    /// StartCountdownStart. dem is cleared for the new round.
    /// </summary>
    public void btnStartGame()
    {
        dem = 0;
        var data = new Dictionary<string, object>();
        data.Add("roomType", roomType);
        data.Add("gameType", UIManager.Instance.gameType);
        data.Add("roomId", idRoom);
        // Setting checkStart to true ends the start countdown loop and keeps it from sending a
        // second game_start.
        checkStart = true;
        txtResult.text = "";
        StopCoroutine(StartCountdownStart(5));
        currCountdownValue = 0;
        // Hides the banker seat's countdown ring and refills it for the next countdown.
        for (int i = 0; i < lstPlayer.Count; i++)
        {
            if (lstPlayer[i].GetComponent<XDPlayerObj>().nickname != null && lstPlayer[i].GetComponent<XDPlayerObj>().isBanker == 1)
            {
                lstPlayer[i].GetComponent<XDPlayerObj>().imgCountdown.SetActive(false);
                lstPlayer[i].GetComponent<XDPlayerObj>().imgCountdown.GetComponent<Image>().fillAmount = 1;
            }
        }
        Managers.Instance.ClientSendEventToServer("game_start", data);
        Debug.Log("Send StartGame !!!");
    }

    /// <summary>
    /// Asks for one more card. dem counts the presses this round, and OnBocBai handles the reply.
    /// </summary>
    public void btnBocBai()
    {
        dem++;
        var data = new Dictionary<string, object>();
        data.Add("roomType", roomType);
        data.Add("gameType", UIManager.Instance.gameType);
        data.Add("roomId", idRoom);
        Managers.instance.ClientSendEventToServer("game_boc_bai", data);
        Debug.Log("Send BocBai");
    }

    /// <summary>
    /// Ends drawing and reveals this client's hand, then hides both action buttons.
    /// </summary>
    public void btnLatBai()
    {
        var data = new Dictionary<string, object>();
        data.Add("roomType", roomType);
        data.Add("gameType", UIManager.Instance.gameType);
        data.Add("roomId", idRoom);
        Managers.Instance.ClientSendEventToServer("xi_dach_finish_boc_bai", data);
        _btnLatBai.SetActive(false);
        _btnBocBai.SetActive(false);
        // Setting checkXong to true stops a running reveal countdown and keeps it from calling
        // this method a second time.
        checkXong = true;
        StopCoroutine(StartCountdownXong(7));
        txtResult.text = "";
        currCountdownValue = 0;
        Debug.Log("Send LatBai !!!");
    }

    /// <summary>
    /// Only refreshes the room list.
    /// </summary>
    public void btnKickRoom()
    {
        GameRoomList(UIManager.Instance.roomType);
    }

    #region SocketListenOnServer

    /// <summary>
    /// Fills the room list panel from the server reply.
    /// </summary>
    void OnGameRoomList(Socket socket, Packet packet, params object[] args)
    {
        if(UIManager.Instance.gameType != 13)
        {
            return;
        }
        // Each handler parses the packet as a JSON array and reads its payload at index 1.
        var data = JSON.Parse(packet.ToString());
        if(data == null)
        {
            return;
        }

        Debug.Log(data);

        int status = data[1]["status"].AsInt;
        var gameRooms = data[1]["gameRooms"];

        if(status == 0)
        {
            // Room rows are pooled in lstRoom and reused across refreshes. New rows are created
            // until there is one for each room.
            while (UIManager.Instance.lstRoom.Count < gameRooms.Count)
            {
                var _g = Instantiate(UIManager.Instance.roomPrefabs, UIManager.Instance.contentRoom, false);
                UIManager.Instance.lstRoom.Add(_g);
            }

            // Rows past gameRooms.Count keep their earlier state here; the back buttons hide all
            // rows.
            for (int i = 0; i < gameRooms.Count; i++)
            {
                if(UIManager.Instance.lstRoom[i] != null)
                {
                    UIManager.Instance.lstRoom[i].SetActive(true);
                    // The row is tagged with UIManager's current room type, not with a value from
                    // the reply.
                    UIManager.Instance.lstRoom[i].GetComponent<XDRoomObj>().SetInfoRoom(gameRooms[i]["roomId"].AsInt, gameRooms[i]["bet"].AsLong, gameRooms[i]["currentPlayer"].AsInt, gameRooms[i]["maxPlayer"].AsInt, gameRooms[i]["isPassword"].AsInt, UIManager.Instance.roomType);
                }
            }
        }
    }

    /// <summary>
    /// Only logs the create reply.
    /// </summary>
    void OnGameCreateRoom(Socket socket, Packet packet, params object[] args)
    {
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());

        Debug.Log(data);
    }

    /// <summary>
    /// Shows the table after a join reply. The table panel is shown and all seats are hidden before
    /// the reply is parsed, so a null or failed reply leaves an empty table on screen.
    /// </summary>
    void OnGameJoinRoom(Socket socket, Packet packet, params object[] args)
    {
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        ActiveObject(UIManager.Instance.panel_XiDzach);
        for (int i = 0; i < lstPlayer.Count; i++)
        {
            if (lstPlayer[i].gameObject != null)
            {
                lstPlayer[i].SetActive(false);
            }
        }

        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);

        if (data == null)
        {
            return;
        }

        int status = data[1]["status"].AsInt;

        if (status == 0)
        {
            /// player 
            isReadyPlayer = 0;
            // The first gamePlayerInfos entry is taken to be this client, and its money, banker
            // flag and nickname are stored.
            moneyPlayer = data[1]["gamePlayerInfos"][0]["money"].AsInt;
            isBanker = data[1]["gamePlayerInfos"][0]["isBanker"].AsInt;
            nickname = data[1]["gamePlayerInfos"][0]["nickname"];

            bet = data[1]["gameRoomInfo"]["bet"].AsInt;
            var gameRoomInfo = data[1]["gameRoomInfo"];
            int maxplayer = gameRoomInfo["maxPlayer"].AsInt;
            currentPlayer = gameRoomInfo["currentPlayer"].AsInt;
            idRoom = gameRoomInfo["roomId"].AsInt;

            var gamePlayerInfos = data[1]["gamePlayerInfos"];
            gameState = data[1]["state"].AsInt;
            if (txtLogBet != null)
            {
                txtLogBet.gameObject.SetActive(true);
                txtLogBet.text = gameRoomInfo["bet"];
            }
            if (txtIdTable != null)
            {
                txtIdTable.gameObject.SetActive(true);
                txtIdTable.text = gameRoomInfo["roomId"];
            }
            // Joining in state 1 or 2 makes this client a watcher. All action buttons are hidden,
            // and occupied seats, at most six, show only name and money.
            if (gameState == 1 || gameState == 2)
            {
                txtResult.text = "Đang xem...";
                isDangXem = true;
                if (_btnLatBai != null)
                {
                    _btnLatBai.SetActive(false);
                }
                if (_btnBocBai != null)
                {
                    _btnBocBai.SetActive(false);
                }
                if (buttonReady != null)
                {
                    buttonReady.SetActive(false);
                }
                if (buttonBatDau != null)
                {
                    buttonBatDau.SetActive(false);
                }
                
                for (int i = 0; i < gamePlayerInfos.Count; i++)
                {
                    // An entry whose money is missing or is the text null is an empty slot, and
                    // its seat stays hidden.
                    if (gamePlayerInfos[i]["money"] != null && gamePlayerInfos[i]["money"] != "null" && i < 6 && lstPlayer[i] != null)
                    {
                        lstPlayer[i].SetActive(true);
                        lstPlayer[i].transform.Find("Ten").GetComponent<Text>().text = gamePlayerInfos[i]["nickname"];
                        lstPlayer[i].transform.Find("Tien").GetComponent<Text>().text = _toPrettyString(gamePlayerInfos[i]["money"].AsLong);
                    }
                }
            }
            else
            {
                txtResult.text = "";
                // In any other state, each occupied seat also gets its nickname and banker flag in
                // XDPlayerObj, which later handlers match on. The banker seat shows its host
                // marker.
                for (int i = 0; i < gamePlayerInfos.Count; i++)
                {

                    if (gamePlayerInfos[i]["money"] != null && gamePlayerInfos[i]["money"] != "null")
                    {
                        if (lstPlayer[i] != null)
                        {
                            lstPlayer[i].SetActive(true);
                        }
                        if (lstPlayer != null && lstPlayer[i] != null)
                        {
                            lstPlayer[i].transform.Find("Ten").GetComponent<Text>().text = gamePlayerInfos[i]["nickname"];
                            lstPlayer[i].transform.Find("Tien").GetComponent<Text>().text = _toPrettyString(gamePlayerInfos[i]["money"].AsLong);
                            lstPlayer[i].GetComponent<XDPlayerObj>().nickname = gamePlayerInfos[i]["nickname"];
                            lstPlayer[i].GetComponent<XDPlayerObj>().isBanker = gamePlayerInfos[i]["isBanker"].AsInt;
                        }

                        if (gamePlayerInfos[i]["isBanker"].AsInt == 1)
                        {
                            if (lstPlayer[i] != null)
                            {
                                lstPlayer[i].transform.Find("muOfHost").gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }

            // The banker gets no buttons at this point. Other players get the ready button and the
            // ready countdown, which Countdown_Ready skips when watching.
            if (isBanker == 1)
            {
                if (buttonReady != null)
                {
                    buttonReady.SetActive(false);
                }
                if (buttonBatDau != null)
                {
                    buttonBatDau.SetActive(false);
                }
                if (_btnLatBai != null)
                {
                    _btnLatBai.SetActive(false);
                }
                if (_btnBocBai != null)
                {
                    _btnBocBai.SetActive(false);
                }
            }
            else
            {
                if (buttonReady != null)
                {
                    buttonReady.SetActive(true);
                }

                if (buttonBatDau != null)
                {
                    buttonBatDau.SetActive(false);
                }
                Countdown_Ready();
            }
        }
    }

    /// <summary>
    /// Deals this client's opening hand. Draw counts and checkXong are reset for the round, and
    /// setting isReadyPlayer to 1 ends any ready countdown.
    /// </summary>
    void OnGameStartNotify(Socket socket, Packet packet, params object[] args)
    {
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        if (isDangXem)
        {
            return;
        }
        dem = 0;
        bocOfPlayer.Clear();
        checkXong = false;
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);

        var cardInfos = data[1]["gamePlayerInfo"]["cardInfos"];
        moneyPlayer = data[1]["gamePlayerInfo"]["money"].AsInt;

        isReadyPlayer = 1;

        for (int i = 0; i < lstPlayer.Count; i++)
        {
            // The own seat is found by its name text and gets money, score sum and face cards.
            // Every other seat gets one card back for each of this client's cards.
            if (lstPlayer[i].transform.Find("Ten").GetComponent<Text>().text == nickname.Trim())
            {
                lstPlayer[i].transform.Find("Tien").GetComponent<Text>().text = moneyPlayer.ToString();
                lstPlayer[i].GetComponent<XDPlayerObj>().txtDiem.text = data[1]["sum"].AsInt.ToString();
                for (int j = 0; j < cardInfos.Count; j++)
                {
                    lstPlayer[i].GetComponent<XDPlayerObj>().lstCard[j].GetComponent<RawImage>().texture = lstCard[cardInfos[j]["value"].AsInt].texture;
                }
            }
            else
            {
                for (int j = 0; j < cardInfos.Count; j++)
                {
                    lstPlayer[i].GetComponent<XDPlayerObj>().lstCard[j].GetComponent<RawImage>().texture = baiUp.texture;
                }
            }
        }
        // Runs two deal passes to the seat list built by the last section update.
        StartCoroutine(ShareCard(_lstPlayerCurrent, 2));
    }

    /// <summary>
    /// Start reply: status 0 hides the start button; any other status only logs the message.
    /// </summary>
    void OnGameStart(Socket socket, Packet packet, params object[] args)
    {
        if (isDangXem)
        {
            return;
        }
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        int status = data[1]["status"].AsInt;

        if (status == 0)
        {
            buttonBatDau.SetActive(false);
        }
        else
        {
            Debug.Log(data[1]["message"]);
        }
        Debug.Log(data);
    }

    /// <summary>
    /// The leave reply hides the leave confirmation and loading panels. This handler also runs
    /// while watching.
    /// </summary>
    void OnGameLeaveRoom(Socket socket, Packet packet, params object[] args)
    {
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);

        if (UIManager.Instance.panelLeaveRoom != null)
        {
            DeActiveObject(UIManager.Instance.panelLeaveRoom);
        }
        if (UIManager.Instance.panelLoading != null)
        {
            DeActiveObject(UIManager.Instance.panelLoading);
        }
    }

    /// <summary>
    /// A ready reply tells a non-banker to wait for the banker.
    /// </summary>
    void OnGameReady(Socket socket, Packet packet, params object[] args)
    {
        if (isDangXem)
        {
            return;
        }
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        if (isBanker == 0)
        {
            txtResult.text = "Chờ chủ phòng bắt đầu...";
        }
        Debug.Log(data);
    }

    /// <summary>
    /// Only logs the reply.
    /// </summary>
    void OnGameChangeBet(Socket socket, Packet packet, params object[] args)
    {
        if (isDangXem)
        {
            return;
        }
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
    }

    /// <summary>
    /// Reply to this client's own draw, with its new cards, score text and whether drawing is over.
    /// </summary>
    void OnBocBai(Socket socket, Packet packet, params object[] args)
    {
        if (isDangXem)
        {
            return;
        }
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        int status = data[1]["status"].AsInt;
        string result = data[1]["result"];
        var cardInfos = data[1]["cardInfos"];
        isFinishBocBai = data[1]["isFinishBocBai"].AsInt;

        // If drawing is finished in state 2, the draw button is hidden and the reveal countdown
        // starts. If it is not finished, the button is shown again for another draw.
        if(isFinishBocBai == 1 && gameState == 2)
        {
            _btnBocBai.SetActive(false);
            Countdown_Xong();
        }
        else
        if(isFinishBocBai == 0 && _btnBocBai != null)
        {
            _btnBocBai.SetActive(true);
        }

        List<GameObject> lstPlayerCurrent = new List<GameObject>();

        // On success, only this client's own seat, found by its name text, gets the score and face
        // cards. On failure the server message is shown and the draw button is hidden.
        if (status == 0)
        {
            for (int i = 0; i < lstPlayer.Count; i++)
            {
                if (lstPlayer[i].transform.Find("Ten").GetComponent<Text>().text == nickname.Trim())
                {
                    lstPlayerCurrent.Add(lstPlayer[i]);
                    lstPlayer[i].transform.Find("txtDiem").GetComponent<Text>().text = result;

                    for (int j = 0; j < cardInfos.Count; j++)
                    {
                        lstPlayer[i].GetComponent<XDPlayerObj>().lstCard[j].GetComponent<RawImage>().texture = lstCard[cardInfos[j]["value"].AsInt].texture;
                    }
                }

            }
        }
        else
        {
            ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = data[1]["message"];
            _btnBocBai.SetActive(false);
        }
        // Runs one deal pass to the own seat, or none if the list is empty.
        StartCoroutine(ShareCard(lstPlayerCurrent, 1));
    }

    IEnumerator Show(string a, string b)
    {
        yield return new WaitForSeconds(1);
        a = "";
        a = b;
    }

    /// <summary>
    /// Another player drew: the seat with that name gets card backs, and a deal pass runs to it.
    /// </summary>
    void OnBocBaiNotify(Socket socket, Packet packet, params object[] args)
    {
        if (isDangXem)
        {
            return;
        }
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        string _nickname = data[1]["nickName"];

        List<GameObject> lstPlayerCurrent = new List<GameObject>();
        // Each player's draws are counted apart, from the start notify of this round.
        bocOfPlayer[_nickname] = bocOfPlayer.GetValueOrDefault(_nickname) + 1;

        // Only active seats are matched, and they are matched by their name text rather than by
        // the XDPlayerObj nickname.
        for (int i = 0; i < lstPlayer.Count; i++)
        {
            if (lstPlayer[i].activeInHierarchy)
            {
                if (lstPlayer[i].transform.Find("Ten").GetComponent<Text>().text == _nickname.Trim())
                {
                    lstPlayerCurrent.Add(lstPlayer[i]);
                    // Shows two dealt cards plus one back per draw notify of this player. For
                    // example, after his third notify five card backs are set.
                    for (int j = 0; j < bocOfPlayer[_nickname] + 2; j++)
                    {
                        lstPlayer[i].GetComponent<XDPlayerObj>().lstCard[j].GetComponent<RawImage>().texture = baiUp.texture;
                    }
                }
            }
        }
        StartCoroutine(ShareCard(lstPlayerCurrent, 1));
    }

    /// <summary>
    /// Applies a full room snapshot: state, ready flags, seat contents and this client's draw
    /// status. It then sets the banker's start button and countdown.
    /// </summary>
    void OnGameUpdateSection(Socket socket, Packet packet, params object[] args)
    {
        if (isDangXem)
        {
            return;
        }
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }

        var data = JSON.Parse(packet.ToString());

        if (data == null)
        {
            return;
        }

        Debug.Log(data);
        var gamePlayerInfos = data[1]["gamePlayerInfos"];

        gameState = data[1]["state"].AsInt;
        // gamePlayerInfos[0] is again taken to be this client.
        isBanker = gamePlayerInfos[0]["isBanker"].AsInt;
        _lstPlayerCurrent.Clear();

        isReadyAll = data[1]["isReadyAll"].AsInt;

        // _lstPlayerCurrent ends up holding the active seat whose XDPlayerObj nickname equals this
        // client's. OnGameStartNotify uses it as the deal target.
        if(lstPlayer != null)
        {
            for (int i = 0; i < lstPlayer.Count; i++)
            {
                if (lstPlayer[i] != null && lstPlayer[i].activeInHierarchy && lstPlayer[i].GetComponent<XDPlayerObj>().nickname == nickname)
                {
                    _lstPlayerCurrent.Add(lstPlayer[i]);
                }
            }
        }

        // Seat j mirrors entry j, and _index advances together with j.
        for (int j = _index; j < gamePlayerInfos.Count; j++)
        {
            _index++;
            if (gamePlayerInfos[j]["money"] != null && gamePlayerInfos[j]["money"] != "null")
            {
                if (lstPlayer[j] == null)
                {
                    return;
                }
                lstPlayer[j].SetActive(true);
                lstPlayer[j].transform.Find("Ten").GetComponent<Text>().text = gamePlayerInfos[j]["nickname"];
                lstPlayer[j].transform.Find("Tien").GetComponent<Text>().text = _toPrettyString(gamePlayerInfos[j]["money"].AsLong);
                
                // The banker seat shows no stake; other seats show the room bet with the chip
                // image.
                if (gamePlayerInfos[j]["isBanker"].AsInt == 1)
                {
                    lstPlayer[j].GetComponent<XDPlayerObj>().txtTienCuoc.text = "";
                    lstPlayer[j].GetComponent<XDPlayerObj>().imageXeng.SetActive(false);
                }
                else if (gamePlayerInfos[j]["isBanker"].AsInt == 0)
                {
                    lstPlayer[j].GetComponent<XDPlayerObj>().txtTienCuoc.text = bet.ToString();
                    lstPlayer[j].GetComponent<XDPlayerObj>().imageXeng.SetActive(true);
                }
                
                lstPlayer[j].GetComponent<XDPlayerObj>().nickname = gamePlayerInfos[j]["nickname"];
                lstPlayer[j].GetComponent<XDPlayerObj>().isBanker = gamePlayerInfos[j]["isBanker"].AsInt;
                if (lstPlayer[j] != null)
                {
                    if (lstPlayer[j].GetComponent<XDPlayerObj>().isBanker == 1)
                    {
                        lstPlayer[j].GetComponent<XDPlayerObj>().muOfHost.gameObject.SetActive(true);
                    }
                    else
                    {
                        lstPlayer[j].GetComponent<XDPlayerObj>().muOfHost.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // An empty slot resets its seat and hides it.
                if (j < lstPlayer.Count)
                {
                    if (lstPlayer[j] != null)
                    {
                        lstPlayer[j].GetComponent<XDPlayerObj>().ResetPlayer();
                        lstPlayer[j].SetActive(false);
                    }
                }
            }
        }

        // isFinishBocBai is taken from the entry whose nickname matches this client.
        for (int i = 0; i < gamePlayerInfos.Count; i++)
        {
            if (nickname == gamePlayerInfos[i]["nickname"])
            {
                isFinishBocBai = gamePlayerInfos[i]["isFinishBocBai"].AsInt;
            }
        }

        if (isFinishBocBai == 1 && gameState == 2)
        {
            _btnBocBai.SetActive(false);
            Countdown_Xong();
        }

        // The banker's start button appears only when everyone is ready in state 0; in that case
        // the start countdown is requested too.
        if (isReadyAll == 0 && isBanker == 1)
        {
            if (buttonBatDau != null)
            {
                buttonBatDau.SetActive(false);
            }
        }
        else if(isReadyAll == 1 && isBanker == 1 && gameState == 0)
        {
            buttonBatDau.SetActive(true);
            Countdown_Start();
        }

        _index = 0;
        if (gameState == 0)
        {
            txtResult.text = "";
        }
        else if (gameState == 1)
        {
            txtResult.text = "";
            buttonReady.SetActive(false);
        }

        // Entry 0 is this client, so once it is marked ready in state 0 the ready button is
        // hidden.
        if(gameState == 0 && gamePlayerInfos[0]["isReady"].AsInt == 1)
        {
            buttonReady.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the kick panel with the server message, whatever the status value.
    /// </summary>
    void OnGameKickRoom(Socket socket, Packet packet, params object[] args)
    {
        if (isDangXem)
        {
            return;
        }
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }
        Debug.Log(data);

        int status = data[1]["status"].AsInt;

        if (UIManager.Instance.panelKickRoom != null)
        {
            ActiveObject(UIManager.Instance.panelKickRoom);
        }
        if (UIManager.Instance.txtLogKickRoom != null)
        {
            UIManager.Instance.txtLogKickRoom.text = data[1]["message"];
        }
    }

    /// <summary>
    /// Only logs the finish-drawing reply.
    /// </summary>
    void OnGameFinishBocBai(Socket socket, Packet packet, params object[] args)
    {
        if (isDangXem)
        {
            return;
        }
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        Debug.Log("FinishBocBaiNhan");
    }

    /// <summary>
    /// On entering state 2, the banker gets the reveal button, plus the draw button if it has not
    /// finished drawing. Other players get their buttons from ShareCard.
    /// </summary>
    void OnXiDachStateChange(Socket socket, Packet packet, params object[] args)
    {
        if (isDangXem)
        {
            return;
        }
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        gameState = data[1]["state"].AsInt;
        if (gameState == 2)
        {
            // The seat loop only needs one active seat; every pass sets the same buttons.
            for (int i = 0; i < lstPlayer.Count; i++)
            {
                if (lstPlayer[i] != null)
                {
                    if (lstPlayer[i].activeInHierarchy && isBanker == 1 && isFinishBocBai != 1)
                    {
                        _btnBocBai.SetActive(true);
                        _btnLatBai.SetActive(true);
                    }
                    if (lstPlayer[i].activeInHierarchy &&  isBanker == 1 && isFinishBocBai == 1)
                    {
                        _btnBocBai.SetActive(false);
                        _btnLatBai.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the round result. It runs while watching too and clears the watch flag, so a watcher
    /// takes part from the next round.
    /// </summary>
    void OnGameFinish(Socket socket, Packet packet, params object[] args)
    {
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        if (data == null)
        {
            return;
        }
        Debug.Log(data);
        isDangXem = false;

        var gamePlayerInfos = data[1]["gamePlayerInfos"];

        isReadyPlayer = 0;
        for (int i = 0; i < gamePlayerInfos.Count; i++)
        {
            finishNickname = gamePlayerInfos[i]["nickname"];
            var cardInfos = gamePlayerInfos[i]["cardInfos"];
            string result = gamePlayerInfos[i]["result"];

            Debug.Log(result);
            // Each result entry is matched to an active seat by XDPlayerObj nickname. That seat's
            // money, result text and win display are set, and its hand is turned face up when
            // overturn is 1.
            for (int j = 0; j < lstPlayer.Count; j++)
            {
                if (lstPlayer[j].activeInHierarchy)
                {
                    if (lstPlayer[j].GetComponent<XDPlayerObj>().nickname == finishNickname)
                    {
                        if (lstPlayer[j] == null)
                        {
                            return;
                        }
                        overTurn = gamePlayerInfos[i]["overturn"].AsInt;
                        lstPlayer[j].transform.Find("Tien").GetComponent<Text>().text = _toPrettyString(gamePlayerInfos[i]["money"].AsLong);
                        lstPlayer[j].GetComponent<XDPlayerObj>().txtDiem.text = result;
                        lstPlayer[j].transform.Find("txtDiem").gameObject.SetActive(true);
                        lstPlayer[j].GetComponent<XDPlayerObj>().SetResultPlayer(gamePlayerInfos[i]["moneyWin"], gamePlayerInfos[i]["resultType"].AsInt);
                        if (overTurn == 1)
                        {
                            if (lstPlayer[i] == null)
                            {
                                return;
                            }
                            for (int k = 0; k < cardInfos.Count; k++)
                            {
                                lstPlayer[j].GetComponent<XDPlayerObj>().lstCard[k].GetComponent<RawImage>().texture = lstCard[cardInfos[k]["value"].AsInt].texture;
                                lstPlayer[j].GetComponent<XDPlayerObj>().lstCard[k].SetActive(true);
                            }
                        }
                    }
                }
            }
        }
        _btnLatBai.SetActive(false);
        buttonReady.SetActive(false);
        // Because gameState is 0 here, StartCountdownFinish leaves its loop on the first check and
        // goes straight on to the ready countdown.
        gameState = 0;
        Countdown_Finish();
    }

    #endregion

    /// <summary>
    /// Plays the deal steps, then shows every card that has a texture and sets this client's score
    /// text and buttons. t is the number of passes, and each pass steps through lstPosEnd at 0.6 s
    /// per seat, so two passes over three seats take 3.6 s.
    /// </summary>
    public IEnumerator ShareCard(List<GameObject> lstPosEnd,  int t)
    {
        if (!chiaxong)
        {
            for (int i = 0; i < t; i++)
            {
                for(int j = 0; j < lstPosEnd.Count; j++) 
                {
                    yield return new WaitForSeconds(.6f);
                    ContinueShareCard(lstCardtoShare[j], lstPosEnd[j].transform);
                }
            }
            chiaxong = true;
        }

        yield return new WaitForSeconds(.2f);
        // After 0.2 s, every card object with a texture is activated on all seats.
        for (int i = 0; i < lstPlayer.Count; i++)
        {
            if (lstPlayer[i].transform.Find("Ten").GetComponent<Text>().text != null)
            {
                for (int j = 0; j < lstPlayer[i].GetComponent<XDPlayerObj>().lstCard.Count; j++)
                {
                    if (lstPlayer[i].GetComponent<XDPlayerObj>().lstCard[j].GetComponent<RawImage>().texture != null)
                    {
                        lstPlayer[i].GetComponent<XDPlayerObj>().lstCard[j].SetActive(true);
                    }
                }
            }
        }

        if (chiaxong)
        {

            for (int i = 0; i < lstPlayer.Count; i++)
            {
                if (lstPlayer[i].activeInHierarchy && lstPlayer[i].GetComponent<XDPlayerObj>().nickname == nickname)
                {
                    lstPlayer[i].transform.Find("txtDiem").gameObject.SetActive(true);
                }
            }
            // A non-banker who has not finished drawing gets the draw and reveal buttons, unless
            // the state is 2. A player who has finished loses the draw button.
            if (isBanker != 1 && isFinishBocBai != 1 && gameState != 2)
            {
                _btnBocBai.SetActive(true);
                _btnLatBai.SetActive(true);
            }
            else if (isFinishBocBai == 1)
            {
                _btnBocBai.SetActive(false);
            }

            chiaxong = false;
        }
    }

    void ContinueShareCard(GameObject g, Transform t)
    {
    }
    /// <summary>
    /// Hides the first five children under Card and the muiten and txtDiem objects of each active
    /// seat. Card must have at least five children, or GetChild throws.
    /// </summary>
    void RestartPlayerInfos()
    {
        for (int i = 0; i < lstPlayer.Count; i++)
        {
            if (lstPlayer[i].activeSelf == true)
            {
                for (int j = 0; j < 5; j++)
                {
                    lstPlayer[i].transform.Find("Card").GetChild(j).gameObject.SetActive(false);
                }
                lstPlayer[i].transform.Find("muiten").gameObject.SetActive(false);
                lstPlayer[i].transform.Find("txtDiem").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts the six-second finish countdown unless this client is watching.
    /// </summary>
    void Countdown_Finish()
    {
        if (isDangXem)
        {
            return;
        }
        StartCoroutine(StartCountdownFinish(6));
    }

    /// <summary>
    /// Short money text: below 1000 the number is shown as is, 1000 to 9999 get a comma after the
    /// first digit, and anything else is shown in thousands with a K. For example, 999 gives 999,
    /// 4500 gives 4,500 and 25000 gives 25K.
    /// </summary>
    public string convertNumber(long number)
    {
        string convertnumber = string.Empty;
        long div = 0;
        if (number < 1000 && number >= 0)
            convertnumber = number.ToString();
        else if (number < 10000 && number >= 1000)
        {
            string numberTemp = number.ToString();
            convertnumber = (number / 1000).ToString() + "," + numberTemp.Substring(1, numberTemp.Length - 1);
            Debug.Log("convert" + convertnumber);
        }
        else
        {
            div = number / 1000;
            convertnumber = _toPrettyString(div) + "K";
        }

        return convertnumber.Trim();
    }

    /// <summary>
    /// Groups thousands with the current culture's separator, for example 1234567 gives
    /// "1,234,567" and 5 gives "5".
    /// </summary>
    public string _toPrettyString(long number)
    {
        string s = string.Empty;
        if (number != 0)
        {
            s = string.Format("{0:#,0}", number);
        }
        else
        {
            s = "0";
        }

        return s.Trim();
    }

    public void UpdateSlider()
    {

    }

    /// <summary>
    /// Shows obj and fills it to coutdown / t; for example, 7 of 10 seconds gives 0.7.
    /// </summary>
    private void FillCountDown(GameObject obj, float t, float coutdown)
    {
        if (obj != null)
        {
            obj.SetActive(true);
            obj.GetComponent<Image>().fillAmount = coutdown / t;
        }
    }

    /// <summary>
    /// After a round, clears the finish flag and ticks only while the state stays 2, resetting all
    /// seats when 2 and 1 seconds remain. It then sets the ready button by role and starts the
    /// ready countdown.
    /// </summary>
    IEnumerator StartCountdownFinish(float countdownValue = 6)
    {
        isFinishBocBai = 0;
        if (isBanker == 0)
        {
            buttonReady.SetActive(true);
        }
        currCountdownValue = countdownValue;
        while (currCountdownValue > 0)
        {
            if (gameState == 2)
            {
                yield return new WaitForSeconds(1);
                currCountdownValue--;
                txtResult.text = currCountdownValue.ToString();
                if (currCountdownValue == 2 || currCountdownValue == 1)
                {
                    for (int i = 0; i < lstPlayer.Count; i++)
                    {
                        lstPlayer[i].GetComponent<XDPlayerObj>().ResetPlayer();
                    }

                }
            }
            else
            {
                txtResult.text = "";
                break;
            }
        }

        txtResult.text = "";
        if (isBanker == 0)
        {
            buttonReady.SetActive(true);
            _btnBocBai.SetActive(false);
            _btnLatBai.SetActive(false);
        }
        else
        {
            buttonReady.SetActive(false);
        }
        Countdown_Ready();
    }

    /// <summary>
    /// Starts the ten-second ready countdown unless this client is watching.
    /// </summary>
    void Countdown_Ready()
    {
        if (isDangXem)
        {
            return;
        }
        StartCoroutine(StartCountdownReady(10));
    }

    /// <summary>
    /// Ready countdown for the next round, in one-second ticks from 10. Seats are reset when 4 and
    /// 3 seconds remain. While this client is not the banker, it sees the seconds, and every
    /// non-banker seat's ring fills to seconds / 10.
    /// </summary>
    IEnumerator StartCountdownReady(float countdownValue = 10)
    {
        dem = 0;
        txtResult.gameObject.SetActive(true);
        if (isBanker == 0)
        {
            buttonReady.SetActive(true);
        }
        else
        {
            buttonReady.SetActive(false);
        }
        currCountdownValue = countdownValue;
        while (currCountdownValue > 0)
        {
            // isReadyPlayer is set to 1 by btnReady or by a start notify. That ends this loop on
            // its next check, as does a round that starts, or is watched, while not ready.
            if(isReadyPlayer == 0 && gameState == 0)
            {
                yield return new WaitForSeconds(1);
                currCountdownValue--;
                if (currCountdownValue == 3 || currCountdownValue == 4)
                {
                    for (int i = 0; i < lstPlayer.Count; i++)
                    {
                        lstPlayer[i].GetComponent<XDPlayerObj>().ResetPlayer();
                    }
                }
                if (isBanker == 0 && gameState == 0 && isReadyPlayer == 0)
                {
                    txtResult.text = "Tự động sẵn sàng trong " + currCountdownValue.ToString() + "s";
                    for (int i = 0; i < lstPlayer.Count; i++)
                    {
                        if (lstPlayer[i].GetComponent<XDPlayerObj>().nickname != null && lstPlayer[i].GetComponent<XDPlayerObj>().isBanker == 0)
                        {
                            FillCountDown(lstPlayer[i].GetComponent<XDPlayerObj>().imgCountdown, 10, currCountdownValue);
                        }
                    }
                }
                else
                if(isBanker == 1 && isReadyAll == 0)
                {
                    txtResult.text = "Chờ người chơi sẵn sàng...";
                }
            }
            else
            if(isReadyPlayer == 1)
            {
                txtResult.text = "";
                break;
            }
            else
            {
                break;
            }
        }
        // If time ran out while this non-banker was still not ready in state 0, btnReady is sent
        // on its behalf.
        if (isReadyPlayer == 0 && isBanker == 0 && gameState == 0)
        {
            Debug.Log("Count Done !!!");
            txtResult.text = "";
            if (isBanker == 0)
            {
                btnReady();
            }
            buttonReady.SetActive(false);
        }
    }

    void Countdown_Start()
    {
        if (isDangXem || isCountdownStart)
        {
            return;
        }
        isCountdownStart = true;
        StartCoroutine(StartCountdownStart(5));
    }

    /// <summary>
    /// The banker's five-second auto-start. Each tick needs everyone ready and state 0. The banker
    /// sees the seconds, and the banker seat's ring fills to seconds / 5.
    /// </summary>
    IEnumerator StartCountdownStart(float countdownValue = 5)
    {

        Debug.Log("CoutdownStart");
        checkStart = false;
        txtResult.gameObject.SetActive(true);
        if (isBanker == 0)
        {
            buttonBatDau.SetActive(false);
        }
        else
        {
            buttonBatDau.SetActive(true);
        }
        currCountdownValue = countdownValue;
        // Leaving the loop by any route falls through to btnStartGame below, which sends
        // game_start, unless the banker has already pressed start.
        while (currCountdownValue > 0 && !checkStart)
        {
            if (isReadyAll == 1 && gameState == 0)
            {
                yield return new WaitForSeconds(1);
                currCountdownValue--;

                if (isBanker == 1 && isReadyAll == 1)
                {
                    txtResult.text = "Game tự động bắt đầu sau " + currCountdownValue.ToString() + " s";
                    for (int i = 0; i < lstPlayer.Count; i++)
                    {
                        if (lstPlayer[i].GetComponent<XDPlayerObj>().nickname != null && lstPlayer[i].GetComponent<XDPlayerObj>().isBanker == 1)
                        {
                            FillCountDown(lstPlayer[i].GetComponent<XDPlayerObj>().imgCountdown, 5, currCountdownValue);
                        }
                    }

                }
                else
                {
                    txtResult.text = "Chờ chủ phòng bắt đầu...";
                    for (int i = 0; i < lstPlayer.Count; i++)
                    {

                        if (lstPlayer[i].GetComponent<XDPlayerObj>().nickname != null && lstPlayer[i].GetComponent<XDPlayerObj>().isBanker == 0)
                        {
                            lstPlayer[i].GetComponent<XDPlayerObj>().imgCountdown.SetActive(false);
                        }
                    }
                }
            }
            else if (!checkStart || (isReadyAll != 1 && gameState != 0))
            {
                txtResult.text = "";
                break;
            }
        }

        Debug.Log("Count Done !!!");
        currCountdownValue = 0;
        txtResult.text = "";
        isCountdownStart = false;

        if (!checkStart)
        {
            btnStartGame();
        }
        buttonBatDau.SetActive(false);
    }

    /// <summary>
    /// Starts the seven-second reveal countdown unless this client is watching.
    /// </summary>
    void Countdown_Xong()
    {
        if (isDangXem)
        {
            return;
        }
        StartCoroutine(StartCountdownXong(7));
    }

    /// <summary>
    /// Auto-reveal countdown. Ticks happen only when isFinishBocBai is 1. Afterwards the banker
    /// sends the reveal, unless he has revealed already.
    /// </summary>
    IEnumerator StartCountdownXong(float countdownValue = 7)
    {
        txtResult.gameObject.SetActive(true);
        currCountdownValue = countdownValue;
        if (isFinishBocBai == 1)
        {
            while (currCountdownValue > 0)
            {
                yield return new WaitForSeconds(1);
                currCountdownValue--;
                txtResult.text = "Tự động lật bài trong " + currCountdownValue.ToString() + "s";
                // The loop stops once checkXong is true. It is cleared when a round is dealt
                // (OnGameStartNotify) and set by btnLatBai and btnReady.
                if (checkXong == true)
                {
                    txtResult.text = "";
                    break;

                }
            }
        }

        Debug.Log("Count Done !!!");
        txtResult.text = "";
        if (isBanker == 1 && checkXong == false)
        {
            btnLatBai();
        }

        buttonBatDau.SetActive(false);
    }

    /// <summary>
    /// Needs a RectTransform on _g, which is moved to posEnable.
    /// </summary>
    void ActiveObject(GameObject _g)
    {
        _g.GetComponent<RectTransform>().localPosition = posEnable;
    }

    /// <summary>
    /// Moves _g to posDisable, 2000 units up in local space.
    /// </summary>
    void DeActiveObject(GameObject _g)
    {
        _g.GetComponent<RectTransform>().localPosition = posDisable;
    }

    /// <summary>
    /// On quit while this game type is selected, tells the server this client leaves the table
    /// shown. The id is parsed from the table text, as in the back buttons.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (UIManager.Instance.gameType != 13)
        {
            return;
        }
        var data = new Dictionary<string, object>();
        data.Add("roomType", UIManager.Instance.roomType);
        data.Add("gameType", UIManager.Instance.gameType);
        data.Add("roomId", int.Parse(txtIdTable.text));
        Managers.Instance.ClientSendEventToServer("game_leave_room", data);
        Debug.Log("Send LeaveRoom");
    }
}
