/*
 * Drives the lobby screens for several card and slot games. The game buttons record gameType and
 * roomType, and every later button (create, join, play now, refresh, help, back, kick, leave)
 * reads those two fields. It forwards the action to ThreeTreesManager for types 11 and 24 or to
 * XiDachManager for type 13, and does nothing for any other type. Panels are shown or hidden by
 * moving their RectTransform between posEnable and posDisable, so a game button must run before
 * the others and a bet should be chosen before btnCreateRoom. Player reports go to the server as a
 * "user_report" event, and replies arrive in OnReport.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Shared access point for other scripts. Awake replaces it with this component only when its
    /// null check finds no instance.
    /// </summary>
    public static UIManager Instance = new UIManager();
    #region CHUNG
    public Text txtLog;
    public int gameType; //loại game
    /// <summary>
    /// 0 selects the VIP (gold) lists and panels and any other value the normal (silver) ones, as
    /// tested in btnShowCreateRoom and EnableSelectBetRoom.
    /// </summary>
    public int roomType; // loại phòng
    /// <summary>
    /// The join buttons send this field, not the text shown in idPhong_NhapMatKhau, so the two have
    /// to be kept in step.
    /// </summary>
    public int id_JoinRoom; //id của phòng muốn join
    #endregion
    #region Dialog vs Loading
    [Header("Dialog vs Loading")]
    public GameObject panelLoading;
    public GameObject panelDialog;
    #endregion

    #region GamePlay
    [Header("GamePlay")]
    public GameObject panel_3cay;
    public GameObject panel_XiDzach;
    public GameObject panel_DieuThuyen3x5;
    #endregion

    #region UI_Selectroom
    [Header("UI_Selectroom")]
    public GameObject panelSelectRoom;
    public Text txtTittle;
    public GameObject daClickGold;
    public GameObject daClickSilver;
    #endregion

    #region UI_Joinroom
    [Header("UI_Joinroom")]
    public GameObject panelNhapMatKhau_JoinRoom;
    public InputField idPhong_NhapMatKhau;
    public InputField txtMatKhauRoom;
    #endregion

    #region Room
    [Header("Room")]
    public GameObject roomPrefabs;
    public Transform contentRoom;
    public List<GameObject> lstRoom;
    #endregion

    #region UI_Createroom
    [Header("UI_Createroom")]
    public GameObject panelCreateroom;
    public GameObject panelCreateRoom_Gold;
    public GameObject panelCreateRoom_Silver;
    public List<GameObject> lstSelectBet;
    public InputField txtMKCreateRoom;
    #endregion

    #region UI_Leaveroom
    [Header("UI_Leaveroom")]
    public GameObject panelLeaveRoom;
    public Text txtLogKickRoom;
    public GameObject panelKickRoom;
    #endregion

    #region HOST
    /// <summary>
    /// Stays 0 until btnSelectBet_CreateRoom runs, so creating a room without picking a bet sends a
    /// bet of 0.
    /// </summary>
    long bet_CreateRoom; //muc cuoc duoc tao
    #endregion

    #region Vector3
    /// <summary>
    /// Panels are shown by moving them to the local origin and hidden by moving them 2000 units up,
    /// so they stay active and keep running their scripts while hidden.
    /// </summary>
    private Vector3 posEnable = Vector3.zero;
    private Vector3 posDisable = new Vector3(0, 2000, 0);
    #endregion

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
        // Registered once in Start so server replies to reports reach OnReport. Managers.Instance
        // must exist by then.
        Managers.Instance.ClientListenEventFromServer("user_report", OnReport);
    }
    public void ActiveObject(GameObject _g)
    {
        // Requires a RectTransform on the object. Only the position changes, so the active state
        // of the object and its children is untouched.
        _g.GetComponent<RectTransform>().localPosition = posEnable;
    }

    public void DeActiveObject(GameObject _g)
    {
        if(_g.transform.parent.name!= string.Empty)
        {

        }
        _g.GetComponent<RectTransform>().localPosition = posDisable;
    }

    #region Start_UI

    public void btnGame_3cay_NhatAnTat()
    {
        // roomType is set to 1 just before the test, so opening this game always shows the normal
        // (silver) title and room list. btnPlay_WithGold switches to VIP afterwards.
        roomType = 1;
        gameType = 11;
        if (roomType == 0)
        {
            txtTittle.text = "Ba cây nhất ăn tất - VIP";
            daClickGold.SetActive(true);
            daClickSilver.SetActive(false);
        }
        else
        {
            txtTittle.text = "Ba cây nhất ăn tất - Thường";
            daClickGold.SetActive(false);
            daClickSilver.SetActive(true);
        }
        ActiveObject(panelSelectRoom);
        ThreeTreesManager.Instance.GetRoomList(roomType);
    }
    public void btnGame_3cay_Chuong()
    {
        // Same flow as btnGame_3cay_NhatAnTat but with game type 24. Both list rooms through
        // ThreeTreesManager.
        roomType = 1;
        gameType = 24;
        if (roomType == 0)
        {
            txtTittle.text = "Ba cây chương - VIP";
            daClickGold.SetActive(true);
            daClickSilver.SetActive(false);
        }
        else
        {
            txtTittle.text = "Ba cây chương - Thường";
            daClickGold.SetActive(false);
            daClickSilver.SetActive(true);
        }
        ActiveObject(panelSelectRoom);
        ThreeTreesManager.Instance.GetRoomList(roomType);
    }

    public void btnGame_DieuThuyen3x5()
    {
        // The slot game skips the room list. It joins directly, starts on the gold bet panel with
        // bet index 0 selected and resets isSieuToc to false before showing its panel.
        roomType = 0;
        gameType = 27;
        SlotMachine3x5Manager.Instance.JoinRoom();
        SlotMachine3x5Manager.Instance.imgGold.SetActive(true);
        SlotMachine3x5Manager.Instance.imgSilver.SetActive(true);
        SlotMachine3x5Manager.Instance.panelMucCuoc_Gold.SetActive(true);
        SlotMachine3x5Manager.Instance.panelMucCuoc_Silver.SetActive(false);
        SlotMachine3x5Manager.Instance.AnHienMucCuoc(0);
        SlotMachine3x5Manager.Instance.btnChonMucCuoc(0);
        SlotMachine3x5Manager.Instance.isSieuToc = false;
        SlotMachine3x5Manager.Instance.buttonSieuToc.GetComponent<Image>().sprite = SlotMachine3x5Manager.Instance.SieuToc_ON;
        ActiveObject(panel_DieuThuyen3x5);
    }
    public void btnGame_XiDzach()
    {
        // Also starts in normal mode, but the room list comes from XiDachManager.
        roomType = 1;
        gameType = 13;
        if (roomType == 0)
        {
            txtTittle.text = "Xì Dzách - VIP";
            daClickGold.SetActive(true);
            daClickSilver.SetActive(false);
        }
        else
        {
            txtTittle.text = "Xì Dzách - Thường";
            daClickGold.SetActive(false);
            daClickSilver.SetActive(true);
        }
        ActiveObject(panelSelectRoom);
        XiDachManager.instance.GameRoomList(roomType);
    }
    public void btnComeRoom()
    {
        txtLog.text = string.Empty;
        // Opens the password panel without filling idPhong_NhapMatKhau, unlike
        // btnEnable_PanelNhapMatKhauRoom.
        ActiveObject(panelNhapMatKhau_JoinRoom);
    }
    public void btnCreateRoom()
    {
        txtLog.text = string.Empty;
        if (panelLoading != null)
        {
            ActiveObject(panelLoading);
        }
        // Only types 11, 24 and 13 reach a manager. For any other type the loading panel is shown
        // here but no request is made.
        if (gameType == 11 || gameType==24)
        {
            ThreeTreesManager.Instance.btnCreateRoom(roomType, bet_CreateRoom, txtMKCreateRoom.text);
            
        }
        if (gameType == 13)
        {
            XiDachManager.instance.GameCreateRoom(roomType, bet_CreateRoom, txtMKCreateRoom.text);
        }
    }
    public void btnPlayNow()
    {
        txtLog.text = string.Empty;
        if (gameType == 11 || gameType == 24 )
        {
            ThreeTreesManager.Instance.btnPlayNow(roomType);
        }
        if (gameType == 13)
        {
            XiDachManager.instance.btnPlayNow(roomType);
        }
    }

    public void btnRefresh()
    {
        if (panelLoading != null)
        {
            ActiveObject(panelLoading);
        }
        if (gameType == 11 || gameType == 24)
        {
            ThreeTreesManager.Instance.btnRefresh();
        }
        if (gameType == 13)
        {
            XiDachManager.instance.btnRefresh();
        }
    }

    public void btnHelp()
    {
        if (gameType == 11 || gameType == 24)
        {
            ThreeTreesManager.Instance.btnHelp();
        }
        if (gameType == 13)
        {
            XiDachManager.instance.btnHelp();
        }
    }
    public void btnPlay_WithGold()
    {
        // Switches the selection to VIP and reloads the list for the current game. The gold/silver
        // highlight changes even when gameType matches none of the three cases.
        roomType = 0;
        daClickGold.SetActive(true);
        daClickSilver.SetActive(false);
        if (gameType == 11)
        {
            txtTittle.text = "Ba cây nhất ăn tất - VIP";
            ThreeTreesManager.Instance.GetRoomList(roomType);
        }
        if(gameType == 24)
        {
            txtTittle.text = "Ba cây chương - VIP";
            ThreeTreesManager.Instance.GetRoomList(roomType);
        }
        if (gameType == 13)
        {
            txtTittle.text = "Xì Dzách - VIP";
            XiDachManager.instance.GameRoomList(roomType);
        }
    }
    public void btnPlay_WithSilver()
    {
        roomType = 1;
        daClickGold.SetActive(false);
        daClickSilver.SetActive(true);
        if (gameType == 11 )
        {
            txtTittle.text = "Ba cây nhất ăn tất - Thường";
            ThreeTreesManager.Instance.GetRoomList(roomType);
        }
        if (gameType == 24)
        {
            txtTittle.text = "Ba cây chương - Thường";
            ThreeTreesManager.Instance.GetRoomList(roomType);
        }
        if (gameType == 13)
        {
            txtTittle.text = "Xì Dzách - Thường";
            XiDachManager.instance.GameRoomList(roomType);
        }
    }
    public void btnBack()
    {
        // Loading is shown first and the selection panel hidden before the manager's back handling
        // runs.
        ActiveObject(panelLoading);
        DeActiveObject(panelSelectRoom);
        
        if (gameType == 11 || gameType == 24)
        {
            ThreeTreesManager.Instance.btnBack();
        }
        if (gameType == 13)
        {
            XiDachManager.instance.btnBack();
        }
    }


    /// <summary>
    /// Generic close for any panel passed in. It also clears txtLog so an old message is not shown
    /// the next time.
    /// </summary>
    public void btnBack_easy(GameObject g)
    {
        txtLog.text = string.Empty;
        DeActiveObject(g);
    }
    #endregion

    #region btnNhapMatKhau_JoinRoom

    public void btnEnable_PanelNhapMatKhauRoom(int id)
    {
        txtLog.text = string.Empty;
        ActiveObject(panelNhapMatKhau_JoinRoom);
        // Only the display field is filled here; joining still reads id_JoinRoom.
        idPhong_NhapMatKhau.text = id.ToString();
    }
    public void btnJoinRoom_NoPass()
    {
        Debug.Log(gameType);
        // Only the three-card path shows its play panel here, before the join request. For type 13
        // no panel changes in this method.
        if (gameType == 11 || gameType == 24)
        {
            ActiveObject(panel_3cay);
            ThreeTreesManager.Instance.btnJoinRoom_NoPass(id_JoinRoom);
            
        }
        if (gameType == 13)
        {
            XiDachManager.instance.btnJoinRoom_NoPass(id_JoinRoom);
        }
    }

    public void btnJoinRoom_Pass()
    {
        // Both paths hide the selection and password panels, send the id and typed password, then
        // show the game's play panel without waiting for a reply.
        if (gameType == 11 || gameType == 24)
        {
            DeActiveObject(panelSelectRoom);
            DeActiveObject(panelNhapMatKhau_JoinRoom);
            ThreeTreesManager.Instance.btnJoinRoom_Pass(id_JoinRoom, txtMatKhauRoom.text);
            ActiveObject(panel_3cay);
        }
        if (gameType == 13)
        {
            DeActiveObject(panelSelectRoom);
            DeActiveObject(panelNhapMatKhau_JoinRoom);
            XiDachManager.instance.btnJoinRoom_Pass(id_JoinRoom, txtMatKhauRoom.text);
            ActiveObject(panel_XiDzach);
        }
    }
    #endregion

    #region UI_Createroom
    public void btnShowCreateRoom()
    {
        txtLog.text = string.Empty;
        ActiveObject(panelCreateroom);
        // roomType 0 shows the gold bet panel and hides the silver one; any other value does the
        // reverse.
        if (roomType == 0)
        {
            ActiveObject(panelCreateRoom_Gold);
            DeActiveObject(panelCreateRoom_Silver);
        }
        else
        {
            ActiveObject(panelCreateRoom_Silver);
            DeActiveObject(panelCreateRoom_Gold);
        }

    }
    public void btnSelectBet_CreateRoom(int t)
    {
        // Maps an index to an amount, with the same amounts for both room types. For example, t =
        // 2 gives 50000, and any index outside 0–4 falls back to 1000.
        switch (t)
        {
            case 0:
                bet_CreateRoom = 1000;
                break;
            case 1:
                bet_CreateRoom = 10000;
                break;
            case 2:
                bet_CreateRoom = 50000;
                break;
            case 3:
                bet_CreateRoom = 100000;
                break;
            case 4:
                bet_CreateRoom = 500000;
                break;
            default:
                bet_CreateRoom = 1000;
                break;
        }
    }
    public void EnableSelectBetRoom(int t)
    {
        // t indexes the whole lstSelectBet. VIP uses entries 0–4 and needs at least five, while
        // normal uses entry 5 to the end, so a silver choice needs t of 5 or more. With roomType 1
        // and t = 6, entry 6 is shown and entries 5, 7 and later are hidden, while t = 2 would
        // hide every silver entry. Entries of the other group are left as they were.
        if (roomType == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                if (i == t)
                {
                    lstSelectBet[i].SetActive(true);
                }
                else
                {
                    lstSelectBet[i].SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 5; i < lstSelectBet.Count; i++)
            {
                if (i == t)
                {
                    lstSelectBet[i].SetActive(true);
                }
                else
                {
                    lstSelectBet[i].SetActive(false);
                }
            }
        }
    }
    #endregion


    #region UI_KickRoom
    public void btnKickroom()
    {
        DeActiveObject(panelKickRoom);
        ActiveObject(panelSelectRoom);
        // Only the Xì Dzách path also hides its play panel; the three-card play panel is not moved
        // here.
        if (gameType == 11 || gameType == 24)
        {
            ThreeTreesManager.Instance.btnKickRoom();
        }
        if (gameType == 13)
        {
            XiDachManager.instance.btnKickRoom();
            DeActiveObject(panel_XiDzach);
        }
    }
    #endregion

    #region UI_BackToSelectRoom
    public void btnHuy_LeaveRoom()
    {
        txtLog.text = string.Empty;
        DeActiveObject(panelLeaveRoom);
    }
    public void btnLeaveRoom()
    {
        // Forwards to the manager without changing any panel; btnLeaveRoom_OK does the panel
        // switch.
        if (gameType == 11 || gameType == 24)
        {
            ThreeTreesManager.Instance.btnBackToSelectRoom();
        }
        if (gameType == 13)
        {
            XiDachManager.instance.btnBackToSelectRoom();
        }
    }
    public void btnLeaveRoom_OK()
    {
        ActiveObject(panelSelectRoom);
        DeActiveObject(panelLeaveRoom);
        // Only the three-card manager is notified. For type 13 just the panels change.
        if (gameType == 11 || gameType == 24)
        {
            ThreeTreesManager.Instance.btnBackToSelectRoom_OK();
        }
    }
    #endregion
    #region UI_Dialog
    public void btnOK_Dialog()
    {
        DeActiveObject(panelDialog);
    }
    #endregion

    #region btnReport
    public GameObject panelReport;
    public InputField inpReport;
    public void btnReport()
    {
        if (panelReport != null)
        {
            ActiveObject(panelReport);
        }
    }
    public void btnReport_XacNhan()
    {
        // Accepts 5 to 100 characters inclusive. For example, "hello" passes, while a 4-character
        // text is rejected with a dialog message.
        if (inpReport != null && inpReport.text!=null && inpReport.text!= string.Empty && inpReport.text.Length>=5 && inpReport.text.Length <= 100)
        {
            Dictionary<string, object> _dt = new Dictionary<string, object>()
            {
                {"reportContent",inpReport.text }
            };
             // The payload is a single reportContent entry holding the raw text.
             Managers.Instance.ClientSendEventToServer("user_report", _dt);
            Debug.Log("Send Report !!!");
            if (panelReport != null)
            {
                DeActiveObject(panelReport);
            }

            // The thank-you text and the clearing of the input both depend on panelDialog
            // existing; without it the typed text stays in the field.
            if (panelDialog != null)
            {
                ActiveObject(panelDialog);
                txtLog.text = "Cảm ơn bạn đã gửi phản hồi về cho chúng tôi.";
                inpReport.text = string.Empty;
            }

        }
        else
        if (panelDialog != null)
        {
            ActiveObject(panelDialog);
            txtLog.text = "phản hồi phải có từ 5 - 100 ký tự";
        }
    }
    void OnReport(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        // The packet's string form is parsed as JSON, and a null parse result ends the handler.
        // Element 1 of the parsed array is read as the reply object holding status.
        SimpleJSON.JSONNode _dt = SimpleJSON.JSON.Parse(packet.ToString());
        if (_dt == null)
        {
            return;
        }
        int _status = _dt[1]["status"].AsInt;
        if (_status == 0)
        {

        }
    }
    #endregion
}
