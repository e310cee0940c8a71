using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// State of the lobby scene (tài xỉu table, mini games, profile panels) that DoProgress edits, and
/// the server calls of the mini games. Replies are registered in Start.
/// </summary>
public class GameManager : MonoBehaviour
{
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
    public GameObject txtSumTai;
    public GameObject txtSumXiu;
    public GameObject objectHelp;
    public GameObject scrollResultHistory;
    public GameObject scrollSortPlayer;
    public GameObject topTaiXiuPanel;
    public GameObject panelSoiCau;
    public GameObject panelSoiCau1;
    public GameObject panelSoiCau2;
    public List<GameObject> col;
    public GameObject chatScrollView;
    public GameObject content;
    public GameObject itemTemplate;
    public int indexState;
    public int idSet;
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
    public int roomIDMiniPoker, roomTypeMiniPoker, indexConverMiniPoker, indexAutoRatateMiniPoker;
    public int roomIDMini3Cay, roomTypeMini3Cay, indexConverMini3Cay, indexAutoRatateMini3Cay;
    public int roomIDMiniCaoThap, roomTypeMiniCaoThap, indexConverMiniCaoThap, roomIDTempCaoThap, roomTypeTempCaoThap, indexChoice;
    public int roomIDBomTan, roomTypeBomTan, indexAutoRatateMiniBomTan;
    public bool checkAutoRotateMiniPoker, checkTangtocPoker, checkCardAnimMiniPoker;
    public bool checkAutoRotateMini3Cay, checkTangToc3Cay, checkCardAnimMini3Cay;
    public bool checkAutoRotateBomTan, checkTangTocBomTan, checkRotateBomTan;
    public bool checkTimeCountDownCaoThap;
    public float timeCountDownCaoThap;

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
    public GameObject panelConvertMoney;
    public InputField txtGoldToConvert;
    public GameObject panelGiftCode;
    public InputField giftCodeText;

    void Awake()
    {
        instance = this;
    }

    public string _toPrettyString(double number)
    {
        return String.Format("{0: 0,0}", number);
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

    void Send(string e, int gameType, int roomId, int roomType)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("gameType", gameType);
        data.Add("roomId", roomId);
        data.Add("roomType", roomType);
        Managers.Instance.ClientSendEventToServer(e, data);
    }

    public void JoinMiniPoker(int id, int type) { Send("mini_poker_join_room", 21, id, type); }
    public void eventToServerMiniPoker() { Send("mini_poker_start", 21, roomIDMiniPoker, roomTypeMiniPoker); }
    public void LeaveRoomMiniPoker() { Send("mini_poker_leave_room", 21, roomIDMiniPoker, roomTypeMiniPoker); }

    public void JoinMini3Cay(int id, int type) { Send("mini_ba_cay_join_room", 22, id, type); }
    public void eventToServerMini3Cay() { Send("mini_ba_cay_start", 22, roomIDMini3Cay, roomTypeMini3Cay); }
    public void LeaveRoomMini3Cay() { Send("mini_ba_cay_leave_room", 22, roomIDMini3Cay, roomTypeMini3Cay); }

    public void JoinRoomMiniCaoThap(int id, int type)
    {
        PlayerPrefs.SetInt("roomIDCaoThap", id);
        PlayerPrefs.SetInt("roomTypeCaoThap", type);
        Send("mini_cao_thap_join_room", 23, id, type);
    }
    public void StartMiniCaoThap() { Send("mini_cao_thap_start", 23, roomIDMiniCaoThap, roomTypeMiniCaoThap); }
    public void ChoiceMiniCaoThap(int id)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("gameType", 23);
        data.Add("roomId", roomIDMiniCaoThap);
        data.Add("roomType", roomTypeMiniCaoThap);
        data.Add("choice", id);
        Managers.Instance.ClientSendEventToServer("mini_cao_thap_choice", data);
    }
    public void NewTurnMiniCaoThap() { Send("mini_cao_thap_new_turn", 23, roomIDMiniCaoThap, roomTypeMiniCaoThap); }
    public void LeaveRoomMiniCaoThap() { Send("mini_cao_thap_leave_room", 23, roomIDMiniCaoThap, roomTypeMiniCaoThap); }

    public void JoinRoomMiniBomTan(int id, int type) { Send("mini_bom_tan_join_room", 26, id, type); }
    public void StartMiniBomTan(int id, int type) { Send("mini_bom_tan_start", 26, id, type); }
    public void LeaveRoomMiniBomTan() { Send("mini_bom_tan_leave_room", 26, roomIDBomTan, roomTypeBomTan); }

    /// <summary>Reloads the money history of a service in gold (0) or silver (1).</summary>
    public void changeMoneyType(int service, int type)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("service", service);
        data.Add("moneyType", type);
        Managers.Instance.ClientSendEventToServer("get_money_history", data);
    }
}
