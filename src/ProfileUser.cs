/*
 * Drives the player profile screen of a Socket.IO game client. It shows balances stored in
 * PlayerPrefs and handles password change, phone verification, diamond transfers between
 * nicknames, a diamond safe with OTP withdrawals, transfer logs, and agent tools that look up,
 * lock and unlock another nickname. Button methods build a dictionary and send it through
 * Managers.Instance.ClientSendEventToServer, and Start registers a reply handler for each event.
 * Each handler reads status and message from the second element of the parsed packet and treats
 * status 0 as success. State shared across calls lives mostly in PlayerPrefs (name, usertype,
 * gold, diamond, diamondSafe, auth), plus soDT between the two phone steps and userId between a
 * nickname lookup and the lock, unlock and history buttons.
 */
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SimpleJSON;

public class ProfileUser : MonoBehaviour
{
    public static ProfileUser Instance = new ProfileUser();
    /// <summary>
    /// Session fields filled by setInfo; the code in this class reads the PlayerPrefs copies rather
    /// than these fields.
    /// </summary>
    public String name;
    public String uid;
    public String token;
    public long gold;
    public long diamond;
    public int userType;
    public int auth;

    [Header("InfoUser")]
    public GameObject panelInfoUser; // panel thong tin user
    public Text txtGold; // Gold hien thi
    public Text txtNameUser; // Ten User hien thi
    public Text txtDiamond;// Diamond Hien Thi
    public Text txtDiamondSafe; // Diamond SAFE
    public Text txtNickname; // Nickname User

    [Header("XacThucTK")]
    public InputField txtNhapSoDTXacThuc; // So dien thoai de Xac thuc
    public GameObject panelXacThuc; // Panel de xac thuc
    public GameObject panelNhapCodeXacThuc; // Panel Nhap code Xac thuc Tai khoan
    public InputField txtNhapCodeXacThuc; // Code de XacThuc
    /// <summary>
    /// Phone number confirmed by the register_phone reply; EnterCodeRegisterPhone sends this value,
    /// not the current input text, together with the code.
    /// </summary>
    private String soDT;

    [Header("KET SAT")]
    public GameObject panelRutBonKetSat; // Panel de rut KET SAT
    public InputField guiBonText; // Text gui bon vao ket sat
    public GameObject panelGuiBonKetSat; // Panel gui bon KET SAT
    /// <summary>
    /// Hidden while a safe-withdrawal OTP request is pending; shown again on a failed OTP or
    /// withdrawal reply, or when the withdrawal panel is hidden.
    /// </summary>
    public GameObject getOtpButton;

    //rut KS
    public InputField rutBonText;
    /// <summary>
    /// Parsed as a long before sending, so only digits are accepted here.
    /// </summary>
    public InputField rutBonOtpText;

    public Text rutBonKetText;
    public Text guiBonKetText;
    public Button xemLichSuChuyenTienButton;

    public Button detailsButton;
    [Header("Changepassword")]
    public GameObject panelChangepassword; // Panel change Password
    public InputField txtMKcu, txtMKmoi, txtMKmoi_again; // Text MK Cu,Text MK Moi,Text MK Moi Again
    public Text txtLogChangePassword;// tin nhan tra ve

    [Header("Chuyen Tien")]
    public GameObject panelChuyenTien; // Panel Chuyen Tien
    public InputField tenNguoiNhan; // Text ten nguoi nhan
    public InputField soGoldChuyen; // Text So Gold chuyen
    public InputField soDiamondChuyen; // Text So diamond chuyen
    public Text txtLogChuyenTien; // Log tra ve
    /// <summary>
    /// OTP code for a transfer, sent by _EnterCodeChuyenTienClick as "code".
    /// </summary>
    public InputField codeChuyenTienText;
    public InputField noiDungChuyenTienText;
    /// <summary>
    /// Exchange rate used as the divisor when Update turns the VND amount into a Bon amount for
    /// agent users.
    /// </summary>
    public InputField tyLeText;
    public Text quyDoiText;
    public InputField vndText;
    /// <summary>
    /// Hidden while a transfer OTP request is pending and shown again by TRANSFER_MONEY whichever
    /// way it answers.
    /// </summary>
    public Button getOtpChuyenTienButton;
    public GameObject vndPanel;
    public GameObject bonPanel;
    public GameObject tylePanel;

    [Header("Chi Tiet Nickname")]
    public GameObject chitTietNicknamePanel;
    public Text nicknameText;
    public Text userNameText;
    public Text diamondText;
    public Text silverText;
    public Text diamondSafeText;
    public Text userTypeText;
    public Text userStateText;
    public Button showKhoaTaiKhoanDilogButton;
    public Button showMoKhoaTaiKhoanDiglogButton;
    public Button khoaTaiKhoanButton;
    public Button moKhoaTaiKhoanButton;
    public GameObject khoaTaiKhoanDialog;
    public Text khoaTaiKhoanDialogText;
    /// <summary>
    /// Lock state from the last nickname lookup: 0 is shown as active and any other value as
    /// locked.
    /// </summary>
    private int state;
    /// <summary>
    /// Id of the last looked-up nickname; the lock, unlock and per-game history buttons act on it,
    /// so it stays null until a get_details_nickname reply succeeds.
    /// </summary>
    private string userId;

    public GameObject moneyChangeLogPanel;
    public GameObject moneyChangeLogItem;
    /// <summary>
    /// Parent for the rows GET_MONEY_TRANSFER_LOG instantiates from moneyChangeLogItem;
    /// clearLichSuChuyenTien empties it.
    /// </summary>
    public GameObject moneyChangeLogContent;

    void Awake()
    {
        // Keeps whatever Instance already holds; only a null Instance is replaced by this
        // component.
        if (Instance != null)
        {
            return;
        }
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        #region on event
        // Every event this class sends has a reply handler registered here under the same name.
        Managers.Instance.ClientListenEventFromServer("change_password", OnChangePassword);
        Managers.Instance.ClientListenEventFromServer("transfer_money", TRANSFER_MONEY);
        Managers.Instance.ClientListenEventFromServer("enter_code_transfer_money", ENTER_CODE_TRANSFER_MONEY);
        Managers.Instance.ClientListenEventFromServer("register_phone", OnRegisterPhone);
        Managers.Instance.ClientListenEventFromServer("enter_code_register_phone", OnEnterCodeRegisterPhone);
        Managers.Instance.ClientListenEventFromServer("add_diamond_safe", ADD_DIAMOND_SAFE);
        Managers.Instance.ClientListenEventFromServer("get_otp_diamond_safe", GET_OTP_DIAMOND_SAFE);
        Managers.Instance.ClientListenEventFromServer("get_diamond_safe", GET_DIAMOND_SAFE);
        Managers.Instance.ClientListenEventFromServer("get_money_transfer_log", GET_MONEY_TRANSFER_LOG);
        Managers.Instance.ClientListenEventFromServer("get_details_nickname", get_details_nickname);
        Managers.Instance.ClientListenEventFromServer("change_user_state", change_user_state);
        Managers.Instance.ClientListenEventFromServer("logout", OnLogOut);
        #endregion

        if (txtNickname != null)
        {
            // Seeds the nickname label from the stored name; Update keeps copying it each frame
            // after this.
            txtNickname.text = PlayerPrefs.GetString("name");
        }

        // Usertype 1 and 2 (the two agent levels labelled in get_details_nickname) get the VND
        // entry with a rate field, plus the log and details buttons; every other type enters a Bon
        // amount directly. int.Parse throws on an empty string, so a stored usertype is required
        // before this runs.
        if (int.Parse(PlayerPrefs.GetString("usertype")) == 1 || int.Parse(PlayerPrefs.GetString("usertype")) == 2)
        {
            vndPanel.SetActive(true);
            bonPanel.SetActive(false);
            tyLeText.gameObject.SetActive(true);
            xemLichSuChuyenTienButton.gameObject.SetActive(true);
            detailsButton.gameObject.SetActive(true);
        }
        else
        {
            vndPanel.SetActive(false);
            bonPanel.SetActive(true);
            tyLeText.gameObject.SetActive(false);
            xemLichSuChuyenTienButton.gameObject.SetActive(false);
            detailsButton.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Stores the login result both in the fields and in PlayerPrefs, writing numbers as strings
    /// and auth as an int, which is the form the rest of this class reads back.
    /// </summary>
    public void setInfo(string _name, string _uid,String _token, long _gold, long _diamond,int _userType,int _auth)
    {
        // This assigns the declared field, which hides the inherited Object.name, so the
        // GameObject itself is not renamed.
        this.name = _name;
        this.uid = _uid;
        this.token = _token;
        this.gold = _gold;
        this.diamond = _diamond;
        this.userType = _userType;
        this.auth = _auth;

        PlayerPrefs.SetString("gold", _gold.ToString());
        PlayerPrefs.SetString("uid", _uid);
        PlayerPrefs.SetString("diamond", _diamond.ToString());
        PlayerPrefs.SetString("name", _name);
        PlayerPrefs.SetString("token", _token);
        PlayerPrefs.SetString("usertype", _userType.ToString());
        PlayerPrefs.SetInt("auth", this.auth);
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame: it re-copies the stored name into the nickname label and recomputes
        // the Bon figures from the input fields.
        if (txtNickname != null)
        {
            if (txtNickname.text != string.Empty || txtNickname.text != " ")
            {
                txtNickname.text = PlayerPrefs.GetString("name");
            }
        }


        try
        {
            if (int.Parse(PlayerPrefs.GetString("usertype")) == 1 || int.Parse(PlayerPrefs.GetString("usertype")) == 2)
            {
                // For agents the Bon amount is derived rather than typed: 100 × VND ÷ rate with
                // integer division. For example, VND 50000 at rate 125 gives 100 × 50000 / 125 =
                // 40000, and VND 10 at rate 7 gives 1000 / 7 = 142, with the remainder dropped.
                soDiamondChuyen.text = ((100 * long.Parse(vndText.text)) / long.Parse(tyLeText.text)).ToString();
            }

            // Shows the amount that will be sent in pretty-printed form. An empty or non-numeric
            // field, or a rate of zero, throws, and the catch then shows 0.
            quyDoiText.text = GameManager.instance._toPrettyString(long.Parse(soDiamondChuyen.text));
        }
        catch (Exception)
        {
            quyDoiText.text = "0";
        }



    }

    public void btnBack()
    {
        // Closes the profile panel and, if it is open, the transfer panel with it.
        panelInfoUser.SetActive(false);
        if (panelChuyenTien.activeSelf)
        {
            panelChuyenTien.SetActive(false);
        }
    }

    public void btnBackChangePass()
    {
        panelChangepassword.SetActive(false);
    }

    // Button hien thi Info User
    public void btnShowInfo()
    {
        if (panelInfoUser.activeSelf == false)
        {
            panelInfoUser.SetActive(true);
        }
        // txtNameUser itself is dereferenced by this check, so it must be assigned; the gold and
        // diamond labels are optional.
        if (txtNameUser.text != null)
        {
            txtNameUser.text = PlayerPrefs.GetString("name");
        }

        if (txtGold != null)
        {
            txtGold.text = PlayerPrefs.GetString("gold");
        }
        if (txtDiamond != null)
        {
            txtDiamond.text = PlayerPrefs.GetString("diamond");
        }
    }


    public void btnLogOut()
    {

        // Notifies the server, then reloads the first scene. LoadScene takes effect only at the
        // end of the frame, so the PlayerPrefs write after it still runs.
        Managers.Instance.ClientSendNoEvent("logout");

        SceneManager.LoadScene(0);

        PlayerPrefs.SetInt("LogInStatus", 0);
    }

    /// <summary>
    /// Static, so it uses only the packet; on status 0 it does the same scene reload and
    /// login-status reset as btnLogOut.
    /// </summary>
    public static void OnLogOut(Socket socket, Packet packet, params object[] args)
    {
        var result = JSON.Parse(packet.ToString());

        Debug.Log(result);
        Debug.Log("Logout !!!");
        int status = result[1]["status"].AsInt;
        if (status == 0)
        {
            SceneManager.LoadScene(0);
            PlayerPrefs.SetInt("LogInStatus", 0);
        }
    }

    // Button hien thi Panel Change Password
    public void btnShowChangePassword()
    {
        if (panelChangepassword.activeSelf == false)
        {
            panelChangepassword.SetActive(true);
        }
    }

    // Button Change Password
    public void btnChangePassword()
    {
        // Requires all three fields to be non-empty and both new entries to match; otherwise it
        // shows an invalid-input dialog and clears all three fields. Only the old and new
        // passwords are sent; the repeated entry stays local.
        if (txtMKcu.text != null && txtMKcu.text != string.Empty
                               && txtMKmoi.text != null && txtMKmoi.text != string.Empty
                               && txtMKmoi_again.text != null && txtMKmoi_again.text != string.Empty && txtMKmoi.text == txtMKmoi_again.text)
        {

            Dictionary<string, object> data = new Dictionary<string, object> { { "oldPassword", txtMKcu.text }, { "newPassword", txtMKmoi.text } };

            Managers.Instance.ClientSendEventToServer("change_password", data);
        }
        else
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = "Không hợp lệ";
            if (txtMKcu != null)
            {
                txtMKcu.text = string.Empty;
            }
            if (txtMKmoi != null)
            {
                txtMKmoi.text = string.Empty;
            }
            if (txtMKmoi_again != null)
            {
                txtMKmoi_again.text = string.Empty;
            }
        }
    }

    private void OnChangePassword(Socket socket, Packet packet, params object[] args)
    {
        var result = JSON.Parse(packet.ToString());
        Debug.Log(result);
        int status = result[1]["status"].AsInt;
        // Hides the login loading panel whatever the outcome. Both branches below then clear the
        // three fields, and the server message is shown in either case.
        if (GameManager.instance.panelLoadingWhenLogIn != null)
        {
            GameManager.instance.panelLoadingWhenLogIn.SetActive(false);
        }
        if (status == 0)
        {
            if (txtMKcu != null)
            {
                txtMKcu.text = string.Empty;
            }
            if (txtMKmoi != null)
            {
                txtMKmoi.text = string.Empty;
            }
            if (txtMKmoi_again != null)
            {
                txtMKmoi_again.text = string.Empty;
            }
        }
        else
        {
            txtMKcu.text = string.Empty;
            txtMKmoi.text = string.Empty;
            txtMKmoi_again.text = string.Empty;
        }

        UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
        UIManager.Instance.txtLog.text = result[1]["message"];
    }

    // Button hien phanel Chuyen Tien
    public void btnShowChuyenTien()
    {

        if (panelChuyenTien != null)
        {
            panelChuyenTien.SetActive(true);
        }
    }

    public void _xemLichSuChuyenTienNickName()
    {
        // Looks up transfers for the nickname in the recipient field. The panel opens and old rows
        // are cleared right away, and GET_MONEY_TRANSFER_LOG appends the new rows when the reply
        // is handled.
        Dictionary<string, object> data = new Dictionary<string, object> { { "nickname", tenNguoiNhan.text } };
        Managers.Instance.ClientSendEventToServer("get_money_transfer_log", data);
        moneyChangeLogPanel.SetActive(true);
        clearLichSuChuyenTien();

    }

    public void btnChuyenTien()
    {
        // First step of a transfer: it builds a confirmation summary in the shared dialog and
        // sends nothing.
        try
        {
            Debug.Log("btnChuyenTien");
            GameManager.instance.panelDialogTranferMoney.SetActive(true);

            string noidung = "Người nhận: " + tenNguoiNhan.text;

            long diamondSend = long.Parse(soDiamondChuyen.text);

            noidung += "\nSố Bon chuyển: " + GameManager.instance._toPrettyString(diamondSend);

            long diamondRev;
            long fee;
            // Usertype 1 pays no fee; every other type has 2% taken, with each part truncated
            // separately. For example, 1050 gives fee 21 and 1029 received, while 99 gives fee 1
            // and 97 received, so the two parts can sum to less than the amount.
            if (int.Parse(PlayerPrefs.GetString("usertype")) == 1)
            {
                diamondRev = diamondSend;
                fee = 0;
            }
            else
            {
                diamondRev = diamondSend * 98 / 100;
                fee = diamondSend * 2 / 100;

            }


            noidung += "\nPhí chuyển: " + GameManager.instance._toPrettyString(fee);
            // The extra note is added only for usertype 2; the fee shown is still the 2% computed
            // above.
            if (int.Parse(PlayerPrefs.GetString("usertype")) == 2)
            {
                noidung += " (Nếu là Đại lý Cấp 2 chuyển cho Cấp 1 sẽ không mất phí)";
            }
            noidung += "\nSố Bon nhận được: " + GameManager.instance._toPrettyString(diamondRev);
            GameManager.instance.txtDialogTranferMoney.text = noidung;
        }
        catch (Exception)
        {
            // A non-numeric amount or an unparsable usertype lands here, and the same dialog shows
            // an invalid-input message instead.
            GameManager.instance.panelDialogTranferMoney.SetActive(true);

            GameManager.instance.txtDialogTranferMoney.text = "Thông tin Không hợp lệ";

        }
    }

    /// <summary>
    /// Sends transfer_money with an empty payload. In this class it is called only from
    /// _GetOTPCodeChuyenTien, and its reply is reported as an OTP request, so this step asks for a
    /// code rather than submitting the transfer details.
    /// </summary>
    public void ExcuteTranferMoney()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        Managers.Instance.ClientSendEventToServer("transfer_money", data);
    }

    public void closePanelDialogTranferMoney()
    {
        if (GameManager.instance.panelDialogTranferMoney != null)
        {
            GameManager.instance.panelDialogTranferMoney.SetActive(false);
            GameManager.instance.txtDialogTranferMoney.text = string.Empty;
        }
    }

    /// <summary>
    /// Handles the reply to the final, code-bearing transfer request. The server message is shown
    /// whatever the status. On status 0 the reply is passed to StoreDiamond, every transfer input
    /// is cleared, the confirmation dialog is closed and the message is shown again; on failure the
    /// inputs stay filled for another try.
    /// </summary>
    public void ENTER_CODE_TRANSFER_MONEY(Socket socket, Packet packet, params object[] args)
    {
        var result = JSON.Parse(packet.ToString());

        Debug.Log(result);

        int status = result[1]["status"].AsInt;

        UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

        UIManager.Instance.txtLog.text = result[1]["message"];
        if (status == 0)
        {
            GameManager.instance.StoreDiamond(result[1]);
            if (tenNguoiNhan != null)
            {
                tenNguoiNhan.text = string.Empty;
            }
            if (soGoldChuyen != null)
            {
                soGoldChuyen.text = string.Empty;
            }
            if (soDiamondChuyen != null)
            {
                soDiamondChuyen.text = string.Empty;
            }
            if (codeChuyenTienText != null)
            {
                codeChuyenTienText.text = string.Empty;
            }
            if (noiDungChuyenTienText != null)
            {
                noiDungChuyenTienText.text = string.Empty;
            }
            if (vndText != null)
            {
                vndText.text = string.Empty;
            }
            if (tyLeText != null)
            {
                tyLeText.text = string.Empty;
            }

            closePanelDialogTranferMoney();

            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

            UIManager.Instance.txtLog.text = result[1]["message"];
        }
    }

    private void TRANSFER_MONEY(Socket socket, Packet packet, params object[] args)
    {
        var result = JSON.Parse(packet.ToString());

        Debug.Log(result);
        int status = result[1]["status"].AsInt;
        if (status == 0)
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = "Lấy mã OTP thành công";
            // Both branches re-show the OTP button hidden by _GetOTPCodeChuyenTien, so another
            // code can be requested.
            getOtpChuyenTienButton.gameObject.SetActive(true);
        }
        else
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

            UIManager.Instance.txtLog.text =result[1]["message"];
            getOtpChuyenTienButton.gameObject.SetActive(true);
        }
    }

    public void btnXacThucTK()
    {
        RegisterPhone();
    }

    public void btnNhapCodeXacThucTK()
    {
        EnterCodeRegisterPhone();
    }

    public void _EnterCodeChuyenTienClick()
    {
        // Only non-empty fields go into the payload, so missing ones are simply absent. A
        // non-numeric amount throws in long.Parse, and then nothing is sent.
        try
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            if (tenNguoiNhan.text != null && tenNguoiNhan.text != string.Empty)
            {
                data.Add("receiverNickname", tenNguoiNhan.text);
            }
            if (soDiamondChuyen.text != null && soDiamondChuyen.text != string.Empty)
            {
                data.Add("diamond", long.Parse(soDiamondChuyen.text));
            }
            if (noiDungChuyenTienText.text != null && noiDungChuyenTienText.text != string.Empty)
            {
                data.Add("content", noiDungChuyenTienText.text);
            }
            if (codeChuyenTienText.text != null && codeChuyenTienText.text != string.Empty)
            {
                data.Add("code", codeChuyenTienText.text);
            }

            Managers.Instance.ClientSendEventToServer("enter_code_transfer_money", data);
        }
        catch (Exception)
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

            UIManager.Instance.txtLog.text = "Thông tin không hợp lệ";
        }
    }

    #region phone register
    private void RegisterPhone()
    {
        // Sends nothing when the field is unassigned or empty.
        if (txtNhapSoDTXacThuc != null && txtNhapSoDTXacThuc.text != string.Empty)
        {
            Dictionary<string, object> data = new Dictionary<string, object> { { "phone", txtNhapSoDTXacThuc.text } };

            Managers.Instance.ClientSendEventToServer("register_phone", data);
            Debug.Log("Sent register_phone !!!");
        }
    }

    private void EnterCodeRegisterPhone()
    {
        if (txtNhapCodeXacThuc != null && txtNhapCodeXacThuc.text != string.Empty)
        {
            // Pairs the code with the number saved in soDT by OnRegisterPhone; if the phone step
            // never succeeded, soDT is still null.
            Dictionary<string, object> data = new Dictionary<string, object> { { "phone", soDT }, { "code", txtNhapCodeXacThuc.text}};

            Managers.Instance.ClientSendEventToServer("enter_code_register_phone", data);
            Debug.Log("Sent enter_code_register_phone !!!");
        }
    }

    private void OnRegisterPhone(Socket socket, Packet packet, params object[] args)
    {
        var result = JSON.Parse(packet.ToString());
        if (result != null)
        {
            Debug.Log(result);
        }

        int status = result[1]["status"].AsInt;


        if (status == 0)
        {
            // Reads the input field when the reply is handled, so the number kept is whatever the
            // field holds at that moment.
            soDT = txtNhapSoDTXacThuc.text;
            if (panelNhapCodeXacThuc != null)
            {
                panelNhapCodeXacThuc.SetActive(true);
            }
        }
        else
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

            UIManager.Instance.txtLog.text = result[1]["message"];
        }
    }

    private void OnEnterCodeRegisterPhone(Socket socket, Packet packet, params object[] args)
    {
        var result = JSON.Parse(packet.ToString());
        if (result != null)
        {
            Debug.Log(result);
        }

        int status = result[1]["status"].AsInt;


        if (status == 0)
        {
            if (panelNhapCodeXacThuc != null)
            {
                panelNhapCodeXacThuc.SetActive(false);
            }

            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = "Xác thực thành công !";
            panelXacThuc.SetActive(false);
            txtNhapSoDTXacThuc.text = string.Empty;

            // Marks the account as verified locally, under the same key that setInfo writes.
            PlayerPrefs.SetInt("auth", 1);
        }
        else
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

            UIManager.Instance.txtLog.text = result[1]["message"];
        }
    }
    #endregion phone register

    #region button KET SAT
    public void _ShowPanelRutBonKetSat()
    {
        if (panelRutBonKetSat != null)
        {
            panelRutBonKetSat.SetActive(true);
        }

        // Parses the stored diamondSafe string. If it is absent or non-numeric, long.Parse throws
        // after the panel has already been shown.
        rutBonKetText.text = GameManager.instance._toPrettyString(long.Parse(PlayerPrefs.GetString("diamondSafe")));
    }

    public void _HidePanelRutBonKetSat()
    {
        if (panelRutBonKetSat != null)
        {
            panelRutBonKetSat.SetActive(false);
        }

        // Hiding the withdrawal panel also re-enables the OTP button, so a new code can be
        // requested next time.
        getOtpButton.SetActive(true);
    }

    public void _ShowPanelGuiBonKetSat()
    {
        if (panelGuiBonKetSat != null)
        {
            panelGuiBonKetSat.SetActive(true);
        }

        guiBonKetText.text = GameManager.instance._toPrettyString(long.Parse(PlayerPrefs.GetString("diamondSafe")));
    }

    public void _HihePanelGuiBonKetSat()
    {
        if (panelGuiBonKetSat != null)
        {
            panelGuiBonKetSat.SetActive(false);
        }
    }

    public void _OkGuiBon()
    {

        try
        {
            // Deposits need no OTP: the parsed amount is sent, the field is cleared and the panel
            // is closed before any reply. A non-numeric amount leaves the panel open and shows an
            // error.
            Dictionary<string, object> data = new Dictionary<string, object> { { "diamond", long.Parse(guiBonText.text) } };

            Managers.Instance.ClientSendEventToServer("add_diamond_safe", data);
            guiBonText.text = string.Empty;

            _HihePanelGuiBonKetSat();
        }
        catch (Exception)
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

            UIManager.Instance.txtLog.text = "Dữ liệu không hợp lệ!";
        }
    }

    private void ADD_DIAMOND_SAFE(Socket socket, Packet packet, params object[] args)
    {
        var result = JSON.Parse(packet.ToString());
        if (result != null)
        {
            Debug.Log(result);
        }

        int status = result[1]["status"].AsInt;


        if (status == 0)
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = "Thành công";

            // The reply's diamondSafe is saved as a string and parsed back for the GameManager
            // label, and the same reply node is passed to StoreDiamond.
            PlayerPrefs.SetString("diamondSafe", result[1]["diamondSafe"]);
            GameManager.instance.StoreDiamond(result[1]);

            GameManager.instance.diamondSafe.text = GameManager.instance._toPrettyString(long.Parse(PlayerPrefs.GetString("diamondSafe")));
        }
        else
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

            UIManager.Instance.txtLog.text = result[1]["message"];
        }
    }

    private void GET_OTP_DIAMOND_SAFE(Socket socket, Packet packet, params object[] args)
    {
        var result = JSON.Parse(packet.ToString());
        if (result != null)
        {
            Debug.Log(result);
        }

        int status = result[1]["status"].AsInt;


        // Only failure is handled here: the OTP button comes back and the message is shown. On
        // success the button stays hidden until the panel is closed or the withdrawal fails.
        if (status != 0)
        {
            getOtpButton.SetActive(true);

            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

            UIManager.Instance.txtLog.text = result[1]["message"];
        }

    }

    private void clearLichSuChuyenTien()
    {
        if (moneyChangeLogContent.transform.childCount > 0)
        {
            // Unity's Destroy takes effect at the end of the frame, so childCount stays fixed
            // during the loop and every index still refers to a child.
            for (int i = 0;i < moneyChangeLogContent.transform.childCount;i++)
            {
                Destroy(moneyChangeLogContent.transform.GetChild(i).gameObject);
            }
        }
    }

    private void GET_MONEY_TRANSFER_LOG(Socket socket, Packet packet, params object[] args)
    {

        var result = JSON.Parse(packet.ToString());
       
        if (result == null)
        {
            return;
        }
        
        Debug.Log(result);

        if (moneyChangeLogPanel == null)
        {
            return;
        }

        // An empty list adds nothing; rows are never removed here, and clearing is left to the
        // methods that open the panel.
        if (result[1]["transferLogInfos"].Count == 0)
        {
            return;
        }

        for (int i = 0; i < result[1]["transferLogInfos"].Count; i++)
        {
            // Each clone needs children named fromNickname, toNickname, diamondTransfer, fee,
            // diamondRev, time and content, each with a Text, plus an Image on its root.
            GameObject item = Instantiate(moneyChangeLogItem);
            item.transform.SetParent(moneyChangeLogContent.transform);
            // SetParent keeps the world position by default, which can change the local scale
            // under a scaled canvas, so the scale is reset to one.
            item.transform.localScale = Vector3.one;
            item.transform.Find("fromNickname").GetComponent<Text>().text = result[1]["transferLogInfos"][i]["fromNickname"];
            item.transform.Find("toNickname").GetComponent<Text>().text = result[1]["transferLogInfos"][i]["toNickname"];
            item.transform.Find("diamondTransfer").GetComponent<Text>().text = GameManager.instance._toPrettyString(result[1]["transferLogInfos"][i]["diamondTransfer"].AsLong);
            item.transform.Find("fee").GetComponent<Text>().text = GameManager.instance._toPrettyString(result[1]["transferLogInfos"][i]["fee"].AsLong);
            item.transform.Find("diamondRev").GetComponent<Text>().text = GameManager.instance._toPrettyString(result[1]["transferLogInfos"][i]["diamondRev"].AsLong);
            item.transform.Find("time").GetComponent<Text>().text = result[1]["transferLogInfos"][i]["time"];
            item.transform.Find("content").GetComponent<Text>().text = result[1]["transferLogInfos"][i]["content"];
            // Stripes the list: even rows get fully transparent white and odd rows opaque white,
            // so row 0 has alpha 0 and row 1 has alpha 255.
            if (i % 2 == 0)
            {
                item.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
            }
            else
            {
                item.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
        }
      
        

    }

    private void GET_DIAMOND_SAFE(Socket socket, Packet packet, params object[] args)
    {
        var result = JSON.Parse(packet.ToString());
        if (result != null)
        {
            Debug.Log(result);
        }

        int status = result[1]["status"].AsInt;


        // A successful withdrawal updates the stored safe balance the same way a deposit does and
        // clears both withdrawal fields; a failure re-shows the OTP button.
        if (status == 0)
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = "Thành công";

            PlayerPrefs.SetString("diamondSafe", result[1]["diamondSafe"]);
            GameManager.instance.StoreDiamond(result[1]);

            GameManager.instance.diamondSafe.text = GameManager.instance._toPrettyString(long.Parse(PlayerPrefs.GetString("diamondSafe")));

            rutBonText.text = string.Empty;
            rutBonOtpText.text = string.Empty;
        }
        else
        {

            getOtpButton.SetActive(true);

            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

            UIManager.Instance.txtLog.text = result[1]["message"];
        }
    }


    public void _RutBonGetOtpClick()
    {
        // Requests a withdrawal OTP with an empty payload. The button stays hidden until the OTP
        // reply fails, the withdrawal reply fails, or the panel is hidden.
        Dictionary<string, object> data = new Dictionary<string, object> { };

        Managers.Instance.ClientSendEventToServer("get_otp_diamond_safe", data);

        getOtpButton.SetActive(false);
    }

    public void _OkRutBonClick()
    {
        try
        {
            // Both amount and code are parsed as long, so a code containing letters is rejected
            // locally. On success the amount field is cleared and the panel hidden (which re-shows
            // the OTP button) before any reply; the code field is cleared only by a successful
            // reply.
            Dictionary<string, object> data = new Dictionary<string, object> { { "diamond", long.Parse(rutBonText.text) }, { "code", long.Parse(rutBonOtpText.text) } };

            Managers.Instance.ClientSendEventToServer("get_diamond_safe", data);

            rutBonText.text = string.Empty;

            _HidePanelRutBonKetSat();
        }
        catch (Exception)
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

            UIManager.Instance.txtLog.text = "Dữ liệu không hợp lệ!";
        }

    }
    #endregion button Ket sat

    public void _HidePanelNhapMaXacThuc()
    {
        if (panelNhapCodeXacThuc != null)
        {
            panelNhapCodeXacThuc.SetActive(false);
        }
    }
    public void _GetOTPCodeChuyenTien()
    {
        // Second transfer step: it asks the server for an OTP and hides the button until
        // TRANSFER_MONEY answers.
        ExcuteTranferMoney();
        getOtpChuyenTienButton.gameObject.SetActive(false);
    }

    public void _showMoneyTransferLog()
    {
        Debug.Log("_showMoneyTransferLog");

        // Unlike _xemLichSuChuyenTienNickName, this sends an empty payload with no nickname key.
        Dictionary<string, object> data = new Dictionary<string, object>{ };
        Managers.Instance.ClientSendEventToServer("get_money_transfer_log", data);

        moneyChangeLogPanel.SetActive(true);
        clearLichSuChuyenTien();
    }

    public void _hideMoneyTransferLog()
    {
        moneyChangeLogPanel.SetActive(false);
    }

    public void _openChiTietNicknamePanel()
    {
        chitTietNicknamePanel.SetActive(true);
        // The lookup uses the nickname in the recipient field; get_details_nickname fills the
        // panel and sets userId and state.
        Dictionary<string, object> data = new Dictionary<string, object> { { "nickname", tenNguoiNhan.text } };
        Managers.Instance.ClientSendEventToServer("get_details_nickname", data);
    }

    public void _closeChiTietNicknamePanel()
    {
        chitTietNicknamePanel.SetActive(false);
    }

    public void _khoaTaiKhoanButton()
    {
        // Sends state 1 for the looked-up userId. In get_details_nickname, 0 is shown as active
        // and anything else as locked.
        Dictionary<string, object> data = new Dictionary<string, object> { { "userId", userId }, { "state", 1 } };
        Managers.Instance.ClientSendEventToServer("change_user_state", data);
        _dimissKhoaTaiKhoanDialog();
    }

    public void _moTaiKhoanButton()
    {
        // Sends state 0 for the looked-up userId, the value get_details_nickname shows as active.
        Dictionary<string, object> data = new Dictionary<string, object> { { "userId", userId }, { "state", 0 } };
        Managers.Instance.ClientSendEventToServer("change_user_state", data);
        _dimissKhoaTaiKhoanDialog();
    }

    public void _showKhoaTaiKhoanDialog()
    {
        khoaTaiKhoanDialog.SetActive(true);
    }

    public void _dimissKhoaTaiKhoanDialog()
    {
        khoaTaiKhoanDialog.SetActive(false);
    }

    private void get_details_nickname(Socket socket, Packet packet, params object[] args)
    {
        var result = JSON.Parse(packet.ToString());

        if (result == null)
        {
            return;
        }

        int status = result[1]["status"].AsInt;


        if (status == 0)
        {
            JSONNode userInfo = result[1]["userInfo"];
            string nickname = userInfo["nickname"];
            userId = userInfo["userId"];
            nicknameText.text = nickname;
            userNameText.text = userInfo["username"];
            // Amounts and type arrive as strings parsed with long.Parse and int.Parse. A missing
            // or non-numeric field throws partway through and leaves the panel partly filled.
            diamondText.text = GameManager.instance._toPrettyString(long.Parse(userInfo["diamond"]));
            silverText.text = GameManager.instance._toPrettyString(long.Parse(userInfo["gold"]));
            diamondSafeText.text = GameManager.instance._toPrettyString(long.Parse(userInfo["diamondSafe"]));
            string userType = "Bình thường";
            // userType 1 and 2 get the two agent labels; any other value keeps the default label.
            if (int.Parse(userInfo["userType"]) == 1)
            {
                userType = "DL Cấp 1";
            }
            else if (int.Parse(userInfo["userType"]) == 2)
            {
                userType = "DL Cấp 2";
            }

            userTypeText.text = userType;

            this.state = int.Parse(userInfo["state"]);

            Debug.Log("state = " + this.state);

            // State 0 offers locking and any other state offers unlocking, and the confirmation
            // text is set to match.
            if (this.state == 0)
            {
                khoaTaiKhoanButton.gameObject.SetActive(true);
                moKhoaTaiKhoanButton.gameObject.SetActive(false);
                showKhoaTaiKhoanDilogButton.gameObject.SetActive(true);
                showMoKhoaTaiKhoanDiglogButton.gameObject.SetActive(false);
                userStateText.text = "Đang hoạt động";
                khoaTaiKhoanDialogText.text = "Bạn muốn khóa tài khoản có nickname là " + nickname;
            }
            else
            {
                khoaTaiKhoanButton.gameObject.SetActive(false);
                moKhoaTaiKhoanButton.gameObject.SetActive(true);
                showKhoaTaiKhoanDilogButton.gameObject.SetActive(false);
                showMoKhoaTaiKhoanDiglogButton.gameObject.SetActive(true);
                userStateText.text = "Đã bị khóa";
                khoaTaiKhoanDialogText.text = "Bạn muốn mở khóa tài khoản có nickname là " + nickname;
            }
        }
        else
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);

            UIManager.Instance.txtLog.text = result[1]["message"];
            _closeChiTietNicknamePanel();
        }
    }

    private void change_user_state(Socket socket, Packet packet, params object[] args)
    {
        var result = JSON.Parse(packet.ToString());

        if (result == null)
        {
            return;
        }

        int status = result[1]["status"].AsInt;


        if (status == 0)
        {
            // Success re-runs the lookup so the panel shows the new state. It reads the recipient
            // field again, so it refreshes the same account only while that field is unchanged.
            _openChiTietNicknamePanel();
        }
        else
        {
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = result[1]["message"];
            _closeChiTietNicknamePanel();
        }
    }

    public void _historyTaiXiu()
    {
        // Each history button passes the looked-up userId to that game's own manager; userId is
        // null before any successful lookup.
        DoProgress.instance.displayResultHistory(userId);
    }
    public void _historyTamQuoc()
    {
        SlotMachine3x5Manager.Instance.PlayHistory(userId);
    }
    public void _historyKimCuong()
    {
        // Kim Cuong first switches the display, then asks its manager for the play history.
        DoProgress.instance.displayGamePlayKimCuong();
        KimCuongManager.instance.getKimCuongPlayHistory(userId);
    }
    public void _historyBom()
    {
        DoProgress.instance.displayHistoryBomTan(userId);
    }
    public void _historyMiniPocker()
    {
        DoProgress.instance.displayResultHistoryMinipoker(userId);
    }
    public void _historyMiniBaCay()
    {
        DoProgress.instance.displayHistoryMini3Cay(userId);
    }
    public void _historyCaoThap()
    {
        DoProgress.instance.displayHistoryMiniCaoThap(userId);
    }
}
