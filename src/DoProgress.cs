/*
 * Handles button presses for a Tai Xiu betting table and several mini-game panels, reading and
 * writing shared state on GameManager.instance and sending named events through Managers.Instance.
 * For Tai Xiu, clickOrderButton picks a side in idSet and zeroes both pending amounts,
 * ClickNumber, doProgress and ProgressOneNumber build the amount for that side, ReturnLastNumber
 * removes its last digit, and SetDoor sends both amounts in a tai_xiu_put event and then clears
 * them. The mini-game open methods activate an entry of allGamePlay, bring it to the front and
 * join a room with the stored room id and type. The convert methods flip a room type between 0 and
 * 1, join again and recolor the highlighted room buttons from gold or silver sprite sets. The
 * remaining methods toggle panels, request histories and rankings, and read user details and links
 * from PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;
using System.Linq;

/// <summary>
/// MonoBehaviour whose public methods are called from UI buttons; it keeps almost no state of its
/// own, so each handler reads and changes GameManager.instance fields and button labels, and
/// GameManager.instance must be set before any handler runs.
/// </summary>
public class DoProgress : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; it is assigned only when no live instance is already stored.
    /// </summary>
    public static DoProgress instance;
    public List<float> z;

    void Update()
    {
    }
    /// <summary>
    /// First-wins registration: a second component returns without replacing instance, and it is
    /// not destroyed here. Unity's overloaded != treats a destroyed component as null, so a new
    /// DoProgress replaces one that has already been destroyed.
    /// </summary>
    public void Awake()
    {
        if (instance != null)
            return;
        instance = this;
    }
    /// <summary>
    /// Selects the side being edited: id 0 sets idSet to 0 and any other id sets it to 1. It runs
    /// only while GameManager.indexState is 0; in any other state it opens UIManager's dialog with
    /// a message and changes nothing. It also puts the Tai Xiu panel at anchored y 44, the
    /// on-screen position that hideGamePlayTaiXiu also restores, and shows the big-number pad.
    /// </summary>
    public void clickOrderButton(int id)
    {
        if (GameManager.instance.indexState != 0){
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = "Không thể đặt cửa lúc này";
            return;
        }
        GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 44f, 0f);
        GameManager.instance.displayBigNumber();
        // Choosing a side zeroes both pending amounts, shows "0" on its button and "Đặt" on the
        // other, so one side is edited at a time.
        if (id == 0)
        {
            GameManager.instance.idSet = 0;
            GameManager.instance.currentDepositsTai = 0;
            GameManager.instance.currentDepositsXiu = 0;
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        }
        else
        {
            GameManager.instance.idSet = 1;
            GameManager.instance.currentDepositsXiu = 0;
            GameManager.instance.currentDepositsTai = 0;
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        }
    }
    /// <summary>
    /// Adds a chip amount to the pending amount of the side in idSet and is ignored unless
    /// indexState is 0. The digit check runs before the add, so a value of nine digits may still
    /// grow past nine: 999,999,999 plus 500,000 gives 1,000,499,999, after which further clicks on
    /// that side do nothing. Each accepted click also copies put_DepositsTai1 into
    /// put_DepositsTai2, or the Xiu pair, and writes the grouped value to that side's button label.
    /// </summary>
    public void ClickNumber(int amount)
    {
        if (GameManager.instance.indexState != 0){
            return;
        }
        if (GameManager.instance.idSet == 0)
        {
            if (GameManager.instance.currentDepositsTai.ToString().Length <= 9)
            {
                GameManager.instance.currentDepositsTai += amount;
                GameManager.instance.put_DepositsTai2 = GameManager.instance.put_DepositsTai1;
                GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(GameManager.instance.currentDepositsTai);
            }
        }
        else
        {
            if (GameManager.instance.currentDepositsXiu.ToString().Length <= 9)
            {
                GameManager.instance.currentDepositsXiu += amount;
                GameManager.instance.put_DepositsXiu2 = GameManager.instance.put_DepositsXiu1;

                GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = _toPrettyString(GameManager.instance.currentDepositsXiu);
            }
        }
    }
    /// <summary>
    /// Replaces the amount instead of adding to it. The side's amount and cached string are reset
    /// to 0 and empty first, so the length check that follows always passes and the result equals
    /// amount. For example, doProgress(50000) on Tai shows " 50,000" whatever was there. The string
    /// is kept in _strDepositsTai or _strDepositsXiu as well as on the label. An idSet other than 0
    /// or 1 leaves everything unchanged, and unlike ClickNumber this method does not check
    /// indexState.
    /// </summary>
    public void doProgress(int amount) {
        if (GameManager.instance.idSet == 0)
        {
            GameManager.instance.currentDepositsTai = 0;
            GameManager.instance._strDepositsTai = String.Empty;
            if (GameManager.instance.currentDepositsTai.ToString().Length <= 9)
            {
                Debug.Log("aount" + amount);
                GameManager.instance.currentDepositsTai += amount;
                Debug.Log("an binh" + GameManager.instance.currentDepositsTai);
                GameManager.instance._strDepositsTai = _toPrettyString(GameManager.instance.currentDepositsTai);
                GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._strDepositsTai;
            }
        }
        else if (GameManager.instance.idSet == 1)
        {
            GameManager.instance.currentDepositsXiu = 0;
            GameManager.instance._strDepositsXiu = string.Empty;
            if (GameManager.instance.currentDepositsXiu.ToString().Length <= 9)
            {
                GameManager.instance.currentDepositsXiu += amount;
                GameManager.instance._strDepositsXiu = _toPrettyString(GameManager.instance.currentDepositsXiu);
                GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._strDepositsXiu;
            }
        }
    }
    /// <summary>
    /// Submits the bet only while indexState is 0. It sends tai_xiu_put with roomType, taken from
    /// convertMoney, and a nested taiXiuPutted dictionary holding both the tai and xiu amounts.
    /// Because clickOrderButton zeroes both sides on every switch, the side that is not selected
    /// normally carries 0. The amounts go into the payload before they are cleared at the end.
    /// After sending, the selected side's label returns to "Đặt" only when its amount was nonzero,
    /// so a zero submission leaves the "0" label in place.
    /// </summary>
    public void SetDoor()
    {
        Debug.Log("stae" + GameManager.instance.indexState);
        if (GameManager.instance.indexState != 0)
        {
            return;
        }
        Debug.Log("dat tai");
        Dictionary<string, object> data = new Dictionary<string, object>();
        Dictionary<string, object> taiXiuPutted = new Dictionary<string, object>();
        taiXiuPutted.Add("tai", GameManager.instance.currentDepositsTai);
        Debug.Log("currentTai" + GameManager.instance.currentDepositsTai);
        taiXiuPutted.Add("xiu", GameManager.instance.currentDepositsXiu);
        data.Add("roomType", GameManager.instance.convertMoney);
        data.Add("taiXiuPutted", taiXiuPutted);
        Debug.Log("data = " + data);
        Managers.Instance.ClientSendEventToServer("tai_xiu_put", data);
        if (GameManager.instance.idSet == 0)
        {
            if (GameManager.instance.currentDepositsTai != 0)
            {
                GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
            }
        }
        else
        {
            if (GameManager.instance.currentDepositsXiu != 0)
            {
                GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
            }
        }
        // With no panelSetMoney assigned, the method stops here, so the number pad stays up and
        // both pending amounts keep their values after the send; otherwise the pad is hidden and
        // both amounts reset to 0.
        if (GameManager.instance.panelSetMoney == null)
        {
            return;
        }
        GameManager.instance.hideAllbtnNumber();
        GameManager.instance.currentDepositsTai = GameManager.instance.currentDepositsXiu = 0;
    }
    /// <summary>
    /// Clears both pending amounts and cached strings, relabels the two buttons for the current
    /// idSet as clickOrderButton does, and switches to the small-number pad. With an idSet that is
    /// neither 0 nor 1, the labels stay as they were. This method does not check indexState.
    /// </summary>
    public void otherNumber() {
        GameManager.instance._strDepositsTai = GameManager.instance._strDepositsXiu = string.Empty;
        GameManager.instance.currentDepositsXiu = GameManager.instance.currentDepositsTai = 0;
        if (GameManager.instance.idSet == 0)
        {
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        }
        if (GameManager.instance.idSet == 1)
        {
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        }
        GameManager.instance.displaySmallNumber();
    }
    /// <summary>
    /// Performs the same reset as otherNumber but ends by showing the big-number pad instead of the
    /// small one, again without an indexState check.
    /// </summary>
    public void OrderQuickly() {
        GameManager.instance._strDepositsTai = GameManager.instance._strDepositsXiu = string.Empty;
        GameManager.instance.currentDepositsXiu = GameManager.instance.currentDepositsTai = 0;
        if (GameManager.instance.idSet == 0)
        {
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        }
        if (GameManager.instance.idSet == 1)
        {
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "0";
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        }
        GameManager.instance.displayBigNumber();
    }
    /// <summary>
    /// Types one digit as text: the digit string is appended to the decimal form of the current
    /// amount and the result is parsed back. So 123 with id "4" becomes 1234, and 0 with "5"
    /// becomes "05", which parses as 5. It works only while GameManager.bowl is active in the
    /// hierarchy and the current amount has nine digits or fewer, so the largest reachable value
    /// has ten digits (9,999,999,999) and stays within long range. id must be digits, since
    /// long.Parse throws on any other text.
    /// </summary>
    public void ProgressOneNumber(string id) {
        string put = string.Empty;
        if (checkBowlActive())
        {
            if (GameManager.instance.idSet == 0)
            {
                if (GameManager.instance.currentDepositsTai.ToString().Length <= 9)
                {
                    put = GameManager.instance.currentDepositsTai.ToString() + id;
                    GameManager.instance.currentDepositsTai = long.Parse(put);
                    GameManager.instance._strDepositsTai = _toPrettyString(GameManager.instance.currentDepositsTai);
                    GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._strDepositsTai;
                }
            }
            else
            {
                if (GameManager.instance.currentDepositsXiu.ToString().Length <= 9)
                {
                    put = GameManager.instance.currentDepositsXiu.ToString() + id;
                    GameManager.instance.currentDepositsXiu = long.Parse(put);
                    GameManager.instance._strDepositsXiu = _toPrettyString(GameManager.instance.currentDepositsXiu);
                    GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._strDepositsXiu;
                }
            }
        }
    }
    /// <summary>
    /// Acts as backspace for the selected side and drops the last decimal digit, so 1234 becomes
    /// 123. A single digit becomes "0" instead of an empty string, so long.Parse always receives a
    /// number. Any idSet other than 0 edits the Xiu amount. Formatting here uses GameManager's
    /// _toPrettyString, not the one in this class.
    /// </summary>
    public void ReturnLastNumber() {
        string put = string.Empty;
        if (GameManager.instance.idSet == 0)
        {
            put = GameManager.instance.currentDepositsTai.ToString();
            if (put.Length > 1)
            {
                put = put.Trim().Substring(0, put.Length - 1);
            }
            else
            {
                put = "0";
            }
            GameManager.instance.currentDepositsTai = long.Parse(put);
            GameManager.instance._strDepositsTai = GameManager.instance._toPrettyString(GameManager.instance.currentDepositsTai);
            GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._toPrettyString(GameManager.instance.currentDepositsTai);
        }
        else
        {
            put = GameManager.instance.currentDepositsXiu.ToString();
            if (put.Length > 1)
            {
                put = put.Trim().Substring(0, put.Length - 1);
            }
            else
            {
                put = "0";
            }
            GameManager.instance.currentDepositsXiu = long.Parse(put);
            GameManager.instance._strDepositsXiu = GameManager.instance._toPrettyString(GameManager.instance.currentDepositsXiu);
            GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = GameManager.instance._toPrettyString(GameManager.instance.currentDepositsXiu);
        }
    }
    /// <summary>
    /// Hides the number pad, zeroes both pending amounts and labels both buttons "Đặt" regardless
    /// of idSet.
    /// </summary>
    public void _destroy()
    {
        GameManager.instance.hideAllbtnNumber();
        GameManager.instance.currentDepositsXiu = GameManager.instance.currentDepositsTai = 0;
        GameManager.instance.btnButton[0].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
        GameManager.instance.btnButton[1].transform.GetChild(0).GetComponent<Text>().text = "Đặt";
    }
    /// <summary>
    /// Uses activeInHierarchy rather than activeSelf, so an inactive parent of the bowl also blocks
    /// digit entry in ProgressOneNumber.
    /// </summary>
    public bool checkBowlActive()
    {
        return GameManager.instance.bowl.activeInHierarchy;
    }
    /// <summary>
    /// Custom format "#,0" groups thousands, and a literal space comes first. Example: 1234567
    /// gives " 1,234,567" and 5 gives " 5", with the separator taken from the current culture.
    /// </summary>
    public string _toPrettyString(double number) {
        return String.Format("{0: #,0}", number);
    }
    /// <summary>
    /// Reopens or raises the Tai Xiu panel. Anchored y 800 is the parked position set by
    /// closeButton. From there, the panel rejoins the room for the current convertMoney through
    /// tai_xiu_switch_room and moves back to y 44. At any other y it is already on screen and is
    /// only moved to the end of its parent's children, which draws it above its siblings. The exact
    /// float test matches because closeButton assigns exactly 800. The mini-game menu is hidden in
    /// both cases.
    /// </summary>
    public void hideGamePlayTaiXiu() {
        if (GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().anchoredPosition.y != 800f)
        {
            GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().SetAsLastSibling();
        }
        else
        {
            changeRoomTaiXiu(GameManager.instance.convertMoney);
            GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 44f, 0f);
        }
        GameManager.instance.allMiniGame.SetActive(false);
    }
    /// <summary>
    /// Toggles the mini-game menu: it is activated when it is not active in the hierarchy and
    /// deactivated otherwise.
    /// </summary>
    public void displayAllMiniGame()
    {
        if (!GameManager.instance.allMiniGame.activeInHierarchy)
        {
            GameManager.instance.allMiniGame.SetActive(true);
        }
        else
        {
            GameManager.instance.allMiniGame.SetActive(false);
        }
    }
    /// <summary>
    /// Sends tai_xiu_leave_room, parks the panel at y 800 and sets GameManager.checkPosition.
    /// hideGamePlayTaiXiu depends on that y value to know it must rejoin the room.
    /// </summary>
    public void closeButton() {
        leaveRoomTaiXiu();
        GameManager.instance.allGamePlayTaiXiu.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 800f, 0f);
        GameManager.instance.checkPosition = true;
    }
   
    public string formatString(double number) {
        return null;
    }
    /// <summary>
    /// Opens the Tai Xiu history list and requests tai_xiu_play_history, returning before sending
    /// when scrollResultHistory is not assigned. With a userId, the request carries that id and
    /// roomType 0. With null, it carries only the current convertMoney as roomType. The history
    /// methods for the other games build the same two payload shapes for their own events.
    /// </summary>
    public void displayResultHistory(string userId)
    {
        if (GameManager.instance.scrollResultHistory == null)
        {
            return;
        }
        GameManager.instance.scrollResultHistory.SetActive(true);
        Dictionary<string, object> data = new Dictionary<string, object>();
        if (userId != null)
        {
            data.Add("userId", userId);
            data.Add("roomType", 0);
        }
        else
        {
            data.Add("roomType", GameManager.instance.convertMoney);
        }

        Managers.Instance.ClientSendEventToServer("tai_xiu_play_history", data);
    }
    /// <summary>
    /// Shows the ranking panel and sends tai_xiu_top with an empty dictionary.
    /// displayScrollSortPlayer sends the same event name through ClientSendNoEvent instead.
    /// </summary>
    public void displayTopTaiXiu()
    {
        if (GameManager.instance.topTaiXiuPanel == null)
        {
            return;
        }
        GameManager.instance.topTaiXiuPanel.SetActive(true);
        Dictionary<string, object> data = new Dictionary<string, object>();
        Managers.Instance.ClientSendEventToServer("tai_xiu_top", data);
    }
    public void _closeTopTaiXiu()
    {
        if (GameManager.instance.topTaiXiuPanel == null)
        {
            return;
        }
        GameManager.instance.topTaiXiuPanel.SetActive(false);
    }
    public void displayScrollSortPlayer()
    {
        if (GameManager.instance.scrollSortPlayer == null)
        {
            return;
        }
        GameManager.instance.scrollSortPlayer.SetActive(true);
        Managers.Instance.ClientSendNoEvent("tai_xiu_top");
    }
    public void closeResultHistory()
    {
        GameManager.instance.scrollResultHistory.SetActive(false);
    }
    public void closeSortPlayer()
    {
        GameManager.instance.scrollSortPlayer.SetActive(false);
    }
    /// <summary>
    /// Destroys every child of t. Object.Destroy takes effect only at the end of the frame, so
    /// childCount and the child indices stay fixed while the loop runs, and each index reaches a
    /// different child. The childCount check only skips an empty loop.
    /// </summary>
    public void GeneralDestroy(GameObject t)
    {
        if (t.transform.childCount != 0)
        {
            for (int i = 0; i < t.transform.childCount; i++)
            {
                Destroy(t.transform.GetChild(i).gameObject);
            }
        }
    }
    public void displayHelp()
    {
        GameManager.instance.objectHelp.SetActive(true);
    }
    public void closeHelp() {
        GameManager.instance.objectHelp.SetActive(false);
    }
    /// <summary>
    /// LoadScene by name uses single mode by default, which unloads the current scene along with
    /// this component; loadGamePlayXiZach below does the same for its scene.
    /// </summary>
    public void loadGamePlay3Cay()
    {
        SceneManager.LoadScene("ThreeTrees");
    }
    public void loadGamePlayXiZach()
    {
        SceneManager.LoadScene("XiDach");
    }
    public void disPlayGiftCode()
    {
        GameManager.instance.panelGiftCode.SetActive(true);
    }
    public void closeGiftCode()
    {
        if (GameManager.instance.panelGiftCode != null)
        {
            GameManager.instance.panelGiftCode.SetActive(false);
        }
    }

    // các thông tin của người dùng
    public void displayPanelInfomation()
    {
        // Opens the user info panel on tab 0, but only when the stored "version" int is at least
        // GameManager.VERSION. PlayerPrefs.GetInt returns 0 for a missing key, so without a stored
        // version the method returns here whenever VERSION is above 0.
        if (PlayerPrefs.GetInt("version") < GameManager.VERSION)
            return;
        GameManager.instance.panelInfomation.SetActive(true);


        // Tab button 0 gets the highlighted sprite sprBtnPanelSeeInfo[1] and every other button
        // gets the plain sprite [0], the same rule displayPanelSeeInfo applies for any id.
        for (int i = 0; i < GameManager.instance.btnPanelSeeInfo.Length; i++)
        {
            if (i == 0)
            {
                GameManager.instance.btnPanelSeeInfo[i].GetComponent<Image>().sprite = GameManager.instance.sprBtnPanelSeeInfo[1];
            }
            else
            {
                GameManager.instance.btnPanelSeeInfo[i].GetComponent<Image>().sprite = GameManager.instance.sprBtnPanelSeeInfo[0];
            }
        }
        Debug.Log(PlayerPrefs.GetString("name"));
        GameManager.instance.panelSeeInfo[0].SetActive(true);
        // xác thưc viên
        int auth = PlayerPrefs.GetInt("auth"); 
        Debug.Log("auth = "+auth); 
        // An auth value of 1 hides ProfileUser's panelXacThuc and 0 shows it; a missing key reads
        // as 0, and any other value leaves the panel as it is.
        if (auth == 1)
        {
            
            if (ProfileUser.Instance.panelXacThuc != null)
            {
                Debug.Log("panelXacThuc != null");
                ProfileUser.Instance.panelXacThuc.SetActive(false);
            }
                
        }
        else if (auth == 0)
        {
            
            if (ProfileUser.Instance.panelXacThuc != null)
            {
                Debug.Log("panelXacThuc != null");
                ProfileUser.Instance.panelXacThuc.SetActive(true);
            }
        }
        // Tab 0 was activated above, so hiding indices 1 and up leaves exactly one content panel
        // on.
        for (int i = 1; i < GameManager.instance.panelSeeInfo.Length; i++)
        {
            GameManager.instance.panelSeeInfo[i].SetActive(false);
        }
        // activeInHierarchy is true here only if panelInfomation and its parents are also active.
        // The stored strings diamond, diamondSafe and usertype must hold integer text, because
        // long.Parse and int.Parse throw on an empty or missing value. A usertype of 1 or 2 shows
        // typeCharacter with its label, and any other number hides it.
        if (GameManager.instance.panelSeeInfo[0].activeInHierarchy)
        {
            GameManager.instance.nickname1.text = PlayerPrefs.GetString("name");
            GameManager.instance.currentDiamond.text = GameManager.instance._toPrettyString(long.Parse(PlayerPrefs.GetString("diamond")));
            GameManager.instance.diamondSafe.text = GameManager.instance._toPrettyString(long.Parse(PlayerPrefs.GetString("diamondSafe")));
            if (int.Parse(PlayerPrefs.GetString("usertype")) == 1)
            {
                GameManager.instance.typeCharacter.SetActive(true);
                GameManager.instance.typeCharacter.transform.GetChild(1).GetComponent<Text>().text = "Nhân vật loại 1";
            }
            else if (int.Parse(PlayerPrefs.GetString("usertype")) == 2)
            {
                GameManager.instance.typeCharacter.SetActive(true);
                GameManager.instance.typeCharacter.transform.GetChild(1).GetComponent<Text>().text = "Nhân vật loại 2";
            }
            else
            {
                GameManager.instance.typeCharacter.SetActive(false);
            }
        }
    }
    public void closePanelInfomation()
    {
        GameManager.instance.panelInfomation.SetActive(false);
    }
    /// <summary>
    /// Promotes a nickname to userType 2. The trimmed input text is first saved under the addAgency
    /// key, and the request is built from that stored value. When inputAddAgency is not assigned,
    /// whatever addAgency already held is sent. A nonempty value sends change_user_type with the
    /// nickname and userType 2, then requests get_list_agency to refresh the list. The input is
    /// cleared and the add panel hidden only when inputAddAgency exists.
    /// </summary>
    public void change_user_type()
    {
        if (GameManager.instance.inputAddAgency != null)
        {
            if (GameManager.instance.inputAddAgency.text != null)
            {
                PlayerPrefs.SetString("addAgency", GameManager.instance.inputAddAgency.text.Trim());
            }

        }
        Debug.Log(PlayerPrefs.GetString("addAgency"));
        if (PlayerPrefs.GetString("addAgency") != string.Empty)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            data.Add("nickname", PlayerPrefs.GetString("addAgency"));
            data.Add("userType", 2);
            Managers.Instance.ClientSendEventToServer("change_user_type", data);
            Managers.instance.ClientSendNoEvent("get_list_agency");
        }
        if(GameManager.instance.inputAddAgency != null)
        {
            GameManager.instance.inputAddAgency.text = string.Empty;
            GameManager.instance.panelAddAgency.SetActive(false);
        }

    }
    public void closePanelResultMessAgency()
    {
        GameManager.instance.panelResultMessAgency.SetActive(false);
    }
    public void closePanelAddAgency()
    {
        GameManager.instance.panelAddAgency.SetActive(false);
    }
    public void addUserAgency()
    {
        GameManager.instance.panelAddAgency.SetActive(true);
    }
    /// <summary>
    /// Shows the agency panel and asks for get_list_agency each time it opens.
    /// </summary>
    public void displayPanelAgency()
    {
        GameManager.instance.panelAgency.SetActive(true);
        Managers.instance.ClientSendNoEvent("get_list_agency");
    }
    /// <summary>
    /// Switches info tabs: button id gets the highlighted sprite, panel id is shown and every other
    /// panel is hidden. Tab 3 also sets indexService to 10, shows child 5 with the first conversion
    /// sprite, hides child 6, resets moneyType to 0 and calls GameManager.changeMoneyType(10, 0).
    /// Tab 0 refreshes nickname1 and the usertype badge, tab 1 refreshes nickname2, and other tabs
    /// load nothing here. An id outside the arrays leaves every button plain and every panel
    /// hidden.
    /// </summary>
    public void displayPanelSeeInfo(int id)
    {
        for (int i = 0; i < GameManager.instance.btnPanelSeeInfo.Length; i++)
        {
            if (id == i)
            {
                GameManager.instance.btnPanelSeeInfo[i].GetComponent<Image>().sprite = GameManager.instance.sprBtnPanelSeeInfo[1];
            }
            else
            {
                GameManager.instance.btnPanelSeeInfo[i].GetComponent<Image>().sprite = GameManager.instance.sprBtnPanelSeeInfo[0];
            }
        }
        for (int i = 0; i < GameManager.instance.panelSeeInfo.Length; i++)
        {
            if (i == id)
            {
                GameManager.instance.panelSeeInfo[i].SetActive(true);
                if (id == 3)
                {
                    GameManager.instance.indexService = 10;

                    GameManager.instance.panelSeeInfo[3].transform.GetChild(6).gameObject.SetActive(false);
                    GameManager.instance.panelSeeInfo[3].transform.GetChild(5).gameObject.SetActive(true);
                    GameManager.instance.panelSeeInfo[3].transform.GetChild(5).GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
                    GameManager.instance.moneyType = 0;
                    GameManager.instance.changeMoneyType(GameManager.instance.indexService, GameManager.instance.moneyType);
                }
            }
            else
            {
                GameManager.instance.panelSeeInfo[i].SetActive(false);
            }
        }
        if (id == 0)
        {
            GameManager.instance.nickname1.text = PlayerPrefs.GetString("name");
            if (int.Parse(PlayerPrefs.GetString("usertype")) == 1)
            {
                GameManager.instance.typeCharacter.SetActive(true);
                GameManager.instance.typeCharacter.transform.GetChild(1).GetComponent<Text>().text = "Nhân vật loại 1";
            }
            else if (int.Parse(PlayerPrefs.GetString("usertype")) == 2)
            {
                GameManager.instance.typeCharacter.SetActive(true);
                GameManager.instance.typeCharacter.transform.GetChild(1).GetComponent<Text>().text = "Nhân vật loại 2";
            }
            else
            {
                GameManager.instance.typeCharacter.SetActive(false);
            }
        }
        if (id == 1)
        {
            GameManager.instance.nickname2.text = PlayerPrefs.GetString("name");
        }
    }
    /// <summary>
    /// Provides a second way into panel 3, from panel 2. Here indexService becomes 1 instead of 10,
    /// child 5 is hidden and child 6 shown (the reverse of tab 3 in displayPanelSeeInfo), panel 2
    /// is hidden and GameManager.changeMoneyType(1, 0) runs. closePanelChangeMoney reverses the two
    /// panel states.
    /// </summary>
    public void displayPanelChangeMoney()
    {
        GameManager.instance.indexService = 1;
        GameManager.instance.panelSeeInfo[3].SetActive(true);
        GameManager.instance.panelSeeInfo[3].transform.GetChild(5).gameObject.SetActive(false);
        GameManager.instance.moneyType = 0;
        GameManager.instance.panelSeeInfo[3].transform.GetChild(6).gameObject.SetActive(true);
        GameManager.instance.panelSeeInfo[2].SetActive(false);
        GameManager.instance.changeMoneyType(GameManager.instance.indexService, GameManager.instance.moneyType);
    }
    public void closePanelChangeMoney()
    {
        GameManager.instance.panelSeeInfo[3].SetActive(false);
        GameManager.instance.panelSeeInfo[2].SetActive(true);
    }
    /// <summary>
    /// Flips moneyType between 0 and 1 and sets btnChangeMoneyType to the sprConvertMoney entry for
    /// the new value. It passes the current indexService together with the new value to
    /// GameManager.changeMoneyType, so the same button sends 10 after entering through tab 3 and 1
    /// after entering through the change-money panel. Any moneyType other than 0 is treated as 1
    /// and becomes 0.
    /// </summary>
    public void changeMoneyType()
    {
        if (GameManager.instance.moneyType == 0)
        {
            GameManager.instance.btnChangeMoneyType.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
            GameManager.instance.moneyType = 1;
            GameManager.instance.changeMoneyType(GameManager.instance.indexService, GameManager.instance.moneyType);
        }
        else
        {
            GameManager.instance.btnChangeMoneyType.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
            GameManager.instance.moneyType = 0;
            GameManager.instance.changeMoneyType(GameManager.instance.indexService, GameManager.instance.moneyType);
        }
    }
    public void closePopupInfoWhenTranferMoney()
    {
        GameManager.instance.popupInfoWhenTrnferMoney.SetActive(false);
    }
    // chuyển đổi loại chơi
    public void convertMoney()
    {
        // Flips the Tai Xiu room type held in GameManager.convertMoney. changeRoomTaiXiu receives
        // the new type as an argument because the field is updated only at the end of each branch.
        // Type 1 uses the second conversion sprite and white totals, and type 0 uses the first
        // sprite and the yellow Color32(230, 255, 0). Any nonzero value is treated as 1 and ends
        // as 0.
        if (GameManager.instance.convertMoney == 0)
        {
            changeRoomTaiXiu(1);
            GameManager.instance.btnConvert.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
            GameManager.instance.txtSumTai.GetComponent<Text>().color = Color.white;
            GameManager.instance.txtSumXiu.GetComponent<Text>().color = Color.white;
            GameManager.instance.convertMoney = 1;
        }
        else
        {
            changeRoomTaiXiu(0);
            GameManager.instance.btnConvert.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
            GameManager.instance.txtSumTai.GetComponent<Text>().color = new Color32(230, 255, 00, 255);
            GameManager.instance.txtSumXiu.GetComponent<Text>().color = new Color32(230, 255, 00, 255);
            GameManager.instance.convertMoney = 0;
        }
    }
    public void displayPanelAddSilver()
    {
        GameManager.instance.panelConvertMoney.SetActive(true);
    }
    public void closePanelAddSilver()
    {
        GameManager.instance.panelConvertMoney.SetActive(false);
    }
    /// <summary>
    /// Sends convert_money with the trimmed amount text parsed as a long, returning without sending
    /// when the field is unassigned or empty. Text that is not an integer, including text of only
    /// spaces, makes long.Parse throw.
    /// </summary>
    public void addSilver()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        if (GameManager.instance.txtGoldToConvert == null || GameManager.instance.txtGoldToConvert.text == string.Empty)
        {
            return;
        }

        data.Add("moneyToConvert", long.Parse(GameManager.instance.txtGoldToConvert.text.Trim()));
        Managers.instance.ClientSendEventToServer("convert_money", data);
    }
    // minibomtan
    public void displayGamePlayMiniBomTan()
    {
        // allGamePlay entries are used by index: 0 MiniPoker, 1 Mini3Cay, 2 MiniCaoThap, 3 BomTan,
        // 4 KimCuong. Opening a closed panel activates it, moves it to the end of its siblings so
        // it draws on top, and joins with the stored room id and type. An already open panel is
        // only raised, without a new join. The mini-game menu is hidden either way, and the other
        // open methods follow the same steps.
        if (!GameManager.instance.allGamePlay[3].activeInHierarchy)
        {
            GameManager.instance.allGamePlay[3].SetActive(true);
            GameManager.instance.allGamePlay[3].transform.GetComponent<RectTransform>().SetAsLastSibling();
            // reset kết quả khi trở về
            if (GameManager.instance.txtMoneyWinBomTan[2] != null && GameManager.instance.txtMoneyWinBomTan[2].activeInHierarchy)
            {
                // Win texts 0 and 1 are hidden only while win text 2 is active, and each element
                // is checked for null before use.
                if (GameManager.instance.txtMoneyWinBomTan[0] != null && GameManager.instance.txtMoneyWinBomTan[0].activeInHierarchy)
                {
                    GameManager.instance.txtMoneyWinBomTan[0].SetActive(false);
                }
                if (GameManager.instance.txtMoneyWinBomTan[1] != null && GameManager.instance.txtMoneyWinBomTan[1].activeInHierarchy)
                {
                    GameManager.instance.txtMoneyWinBomTan[1].SetActive(false);
                }
            }

            GameManager.instance.JoinRoomMiniBomTan(GameManager.instance.roomIDBomTan, GameManager.instance.roomTypeBomTan);
        }
        else
        {
            GameManager.instance.allGamePlay[3].transform.GetComponent<RectTransform>().SetAsLastSibling();
        }
        GameManager.instance.allMiniGame.SetActive(false);
    }
    public void displayGamePlayKimCuong()
    {
        if (!GameManager.instance.allGamePlay[4].activeInHierarchy)
        {
            GameManager.instance.allGamePlay[4].SetActive(true);
            GameManager.instance.allGamePlay[4].transform.GetComponent<RectTransform>().SetAsLastSibling();
            // KimCuongManager performs the join itself; no room id or type is passed from here.
            KimCuongManager.instance.JoinRoom();
        }
        else
        {
            GameManager.instance.allGamePlay[4].transform.GetComponent<RectTransform>().SetAsLastSibling();
        }
        GameManager.instance.allMiniGame.SetActive(false);
    }
    public void displayGamePlayMiniPoker()
    {
        if (!GameManager.instance.allGamePlay[0].activeInHierarchy)
        {
            GameManager.instance.allGamePlay[0].SetActive(true);
            GameManager.instance.allGamePlay[0].transform.GetComponent<RectTransform>().SetAsLastSibling();
            GameManager.instance.JoinMiniPoker(GameManager.instance.roomIDMiniPoker, GameManager.instance.roomTypeMiniPoker);
        }
        else
        {
            GameManager.instance.allGamePlay[0].transform.GetComponent<RectTransform>().SetAsLastSibling();
        }
        GameManager.instance.allMiniGame.SetActive(false);
    }
    public void dislayGamePlayMini3Cay()
    {
        if (!GameManager.instance.allGamePlay[1].activeInHierarchy)
        {
            GameManager.instance.allGamePlay[1].SetActive(true);
            GameManager.instance.allGamePlay[1].transform.GetComponent<RectTransform>().SetAsLastSibling();
            GameManager.instance.JoinMini3Cay(GameManager.instance.roomIDMini3Cay, GameManager.instance.roomTypeMini3Cay);
        }
        else
        {
            GameManager.instance.allGamePlay[1].transform.GetComponent<RectTransform>().SetAsLastSibling();
        }
        GameManager.instance.allMiniGame.SetActive(false);
    }
    /// <summary>
    /// Toggles GameManager.checkTangToc3Cay, showing sprBtnAutoRoatateBomTan[1] when on and [0]
    /// when off. TangtocPoker does the same for the poker flag, and both share that sprite pair
    /// with BomTan.
    /// </summary>
    public void Tangtoc3Cay()
    {
        if (!GameManager.instance.checkTangToc3Cay)
        {
            GameManager.instance.checkTangToc3Cay = true;
            GameManager.instance.btnTangToc3Cay.GetComponent<Image>().sprite = GameManager.instance.sprBtnAutoRoatateBomTan[1];
        }
        else
        {
            GameManager.instance.btnTangToc3Cay.GetComponent<Image>().sprite = GameManager.instance.sprBtnAutoRoatateBomTan[0];
            GameManager.instance.checkTangToc3Cay = false;
        }
    }
    public void TangtocPoker()
    {
        if (!GameManager.instance.checkTangtocPoker)
        {
            GameManager.instance.checkTangtocPoker = true;
            GameManager.instance.btnTangTocPoker.GetComponent<Image>().sprite = GameManager.instance.sprBtnAutoRoatateBomTan[1];
        }
        else
        {
            GameManager.instance.btnTangTocPoker.GetComponent<Image>().sprite = GameManager.instance.sprBtnAutoRoatateBomTan[0];
            GameManager.instance.checkTangtocPoker = false;
        }
    }

    /// <summary>
    /// Restores the last MiniCaoThap room from the PlayerPrefs keys roomIDCaoThap and
    /// roomTypeCaoThap into both the current and temp fields; missing keys read as 0. Only the
    /// button whose index equals the saved id keeps its highlight child active. For type 0 or 1,
    /// the conversion button, indexConverMiniCaoThap and the highlight sprite follow the gold or
    /// silver set. Any other saved type leaves those unchanged, although the highlight child is
    /// still shown. A saved id with no matching button leaves every highlight hidden.
    /// </summary>
    public void returnOldRoom()
    {
        GameManager.instance.roomIDMiniCaoThap = GameManager.instance.roomIDTempCaoThap = PlayerPrefs.GetInt("roomIDCaoThap");
        GameManager.instance.roomTypeMiniCaoThap = GameManager.instance.roomTypeTempCaoThap = PlayerPrefs.GetInt("roomTypeCaoThap");
        for (int i = 0; i < GameManager.instance.btnOrderMiniCaoThap.Length; i++)
        {
            if (i == PlayerPrefs.GetInt("roomIDCaoThap"))
            {
                GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).gameObject.SetActive(true);
                // ổn định icon cửa
                switch (PlayerPrefs.GetInt("roomTypeCaoThap"))
                {
                    case 0:
                        GameManager.instance.btnConvertMoneyMiniCaoThap.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
                        GameManager.instance.indexConverMiniCaoThap = 0;
                        GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).GetComponent<Image>().sprite = GameManager.instance.lightButtonOrderGoldMiniCaoThap[i];
                        break;
                    case 1:
                        GameManager.instance.btnConvertMoneyMiniCaoThap.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
                        GameManager.instance.indexConverMiniCaoThap = 1;
                        GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).GetComponent<Image>().sprite = GameManager.instance.lightButtonOrderSilverMiniCaoThap[i];
                        break;
                    default:
                        break;
                }
            }
            else
            {
                GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// returnOldRoom runs before JoinRoomMiniCaoThap so the join uses the restored id and type, not
    /// whatever the fields held before.
    /// </summary>
    public void dislayGamePlayMiniCaoThap()
    {
        if (!GameManager.instance.allGamePlay[2].activeInHierarchy)
        {
            GameManager.instance.allGamePlay[2].SetActive(true);
            returnOldRoom();
            GameManager.instance.allGamePlay[2].transform.GetComponent<RectTransform>().SetAsLastSibling();
            // gọi API tham gia phòng
            GameManager.instance.JoinRoomMiniCaoThap(GameManager.instance.roomIDMiniCaoThap, GameManager.instance.roomTypeMiniCaoThap);
        }
        else
        {
            GameManager.instance.allGamePlay[2].transform.GetComponent<RectTransform>().SetAsLastSibling();
        }
        GameManager.instance.allMiniGame.SetActive(false);
    }
    /// <summary>
    /// Leaves the room first, then turns speed-up and auto-spin off (both flags, the counter and
    /// both button sprites) so the next open starts in manual play. It then hides the panel and the
    /// mini-game menu.
    /// </summary>
    public void closeGamePlayMiniPoker()
    {
        GameManager.instance.LeaveRoomMiniPoker();
        GameManager.instance.btnTangTocPoker.GetComponent<Image>().sprite = GameManager.instance.sprBtnAutoRoatateBomTan[0];
        GameManager.instance.checkTangtocPoker = false;
        GameManager.instance.checkAutoRotateMiniPoker = false;
        GameManager.instance.indexAutoRatateMiniPoker = 0;
        GameManager.instance.btnAutoRotate.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[0];
        GameManager.instance.allGamePlay[0].SetActive(false);
        GameManager.instance.allMiniGame.SetActive(false);
    }
    /// <summary>
    /// Starts a manual spin. It is refused while auto-spin is on (indexAutoRatateMiniPoker is 1)
    /// and while checkCardAnimMiniPoker is true.
    /// </summary>
    public void startMiniPoker()
    {
        if (GameManager.instance.indexAutoRatateMiniPoker == 1)
        {
            return;
        }
        if (!GameManager.instance.checkCardAnimMiniPoker)
        {
            GameManager.instance.eventToServerMiniPoker();
        }
    }
    /// <summary>
    /// Turning auto-spin on sets the flag and sends one spin at once through
    /// eventToServerMiniPoker, then sets the counter to 1. Turning it off only clears the flag and
    /// counter and sends nothing. Any nonzero counter counts as on. autoRotateMini3Cay follows the
    /// same pattern with its own fields.
    /// </summary>
    public void autoRotate()
    {
        if (GameManager.instance.indexAutoRatateMiniPoker == 0)
        {
            GameManager.instance.btnAutoRotate.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[1];
            GameManager.instance.checkAutoRotateMiniPoker = true;
            GameManager.instance.eventToServerMiniPoker();
            GameManager.instance.indexAutoRatateMiniPoker = 1;
        }
        else
        {
            GameManager.instance.btnAutoRotate.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[0];
            GameManager.instance.checkAutoRotateMiniPoker = false;
            GameManager.instance.indexAutoRatateMiniPoker = 0;
        }
    }
    public void autoRotateMini3Cay()
    {
        if (GameManager.instance.indexAutoRatateMini3Cay == 0)
        {
            GameManager.instance.btnAutoRotateMini3Cay.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[1];
            GameManager.instance.checkAutoRotateMini3Cay = true;
            GameManager.instance.eventToServerMini3Cay();
            GameManager.instance.indexAutoRatateMini3Cay = 1;
        }
        else
        {
            GameManager.instance.btnAutoRotateMini3Cay.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[0];
            GameManager.instance.checkAutoRotateMini3Cay = false;
            GameManager.instance.indexAutoRatateMini3Cay = 0;
        }
    }
    public void closePanelAgency()
    {
        GameManager.instance.panelAgency.SetActive(false);
    }
    /// <summary>
    /// Flips the poker room type, leaves the current room and joins the same room id with the new
    /// type. Every button whose highlight child is active then gets sprite i of the matching set
    /// from changeImageBetweenGoldToSilver, so button i maps to sprite i. convertMoneyMini3Cay
    /// repeats these steps for 3Cay, while the CaoThap and BomTan versions join again without
    /// calling leave first.
    /// </summary>
    public void convertMoneyMiniPoker()
    {
        if (GameManager.instance.indexConverMiniPoker == 0)
        {
            GameManager.instance.btnConvertMoneyMiniPoker.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
            GameManager.instance.roomTypeMiniPoker = 1;
            GameManager.instance.indexConverMiniPoker = 1;
            GameManager.instance.LeaveRoomMiniPoker();
            GameManager.instance.JoinMiniPoker(GameManager.instance.roomIDMiniPoker, GameManager.instance.roomTypeMiniPoker);
        }
        else
        {
            GameManager.instance.btnConvertMoneyMiniPoker.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
            GameManager.instance.roomTypeMiniPoker = 0;
            GameManager.instance.indexConverMiniPoker = 0;
            GameManager.instance.LeaveRoomMiniPoker();
            GameManager.instance.JoinMiniPoker(GameManager.instance.roomIDMiniPoker, GameManager.instance.roomTypeMiniPoker);

        }
        for (int i = 0; i < GameManager.instance.btnOrderMiniPoker.Length; i++)
        {
            if (GameManager.instance.btnOrderMiniPoker[i].transform.GetChild(0).gameObject.activeInHierarchy)
            {
                GameManager.instance.btnOrderMiniPoker[i].transform.GetChild(0).GetComponent<Image>().sprite = changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMiniPoker)[i];
            }
        }
    }
    public void convertMoneyMini3Cay()
    {
        if (GameManager.instance.indexConverMini3Cay == 0)
        {
            GameManager.instance.btnConvertMoneyMini3Cay.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
            GameManager.instance.roomTypeMini3Cay = 1;
            GameManager.instance.indexConverMini3Cay = 1;
            GameManager.instance.LeaveRoomMini3Cay();
            GameManager.instance.JoinMini3Cay(GameManager.instance.roomIDMini3Cay, GameManager.instance.roomTypeMini3Cay);
        }
        else
        {
            GameManager.instance.btnConvertMoneyMini3Cay.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
            GameManager.instance.roomTypeMini3Cay = 0;
            GameManager.instance.indexConverMini3Cay = 0;
            GameManager.instance.LeaveRoomMini3Cay();
            GameManager.instance.JoinMini3Cay(GameManager.instance.roomIDMini3Cay, GameManager.instance.roomTypeMini3Cay);

        }
        for (int i = 0; i < GameManager.instance.btnOrderMini3Cay.Length; i++)
        {
            if (GameManager.instance.btnOrderMini3Cay[i].transform.GetChild(0).gameObject.activeInHierarchy)
            {
                GameManager.instance.btnOrderMini3Cay[i].transform.GetChild(0).GetComponent<Image>().sprite = changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMini3Cay)[i];
            }
        }
    }
    /// <summary>
    /// Stores id as the room, joins with the current room type, and highlights only button id with
    /// its gold or silver sprite. The loop runs over the three entries of the sprite array, so it
    /// touches buttons 0 to 2, and an id outside that range leaves all three unhighlighted after
    /// the join.
    /// </summary>
    public void JoinRoomMini3Cay(int id)
    {
        GameManager.instance.roomIDMini3Cay = id;
        GameManager.instance.JoinMini3Cay(GameManager.instance.roomIDMini3Cay, GameManager.instance.roomTypeMini3Cay);
        for (int i = 0; i < changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMini3Cay).Length; i++)
        {
            if (i == id)
            {
                GameManager.instance.btnOrderMini3Cay[i].transform.GetChild(0).gameObject.SetActive(true);
                GameManager.instance.btnOrderMini3Cay[i].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMini3Cay)[i];
            }
            else
            {
                GameManager.instance.btnOrderMini3Cay[i].transform.GetChild(0).gameObject.SetActive(false);
            }

        }
    }
    /// <summary>
    /// Follows the same steps as JoinRoomMini3Cay, using the MiniPoker room fields and buttons.
    /// </summary>
    public void JoinRoomMiniPoker(int id)
    {
        GameManager.instance.roomIDMiniPoker = id;
        GameManager.instance.JoinMiniPoker(GameManager.instance.roomIDMiniPoker, GameManager.instance.roomTypeMiniPoker);
        for (int i = 0; i < changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMiniPoker).Length; i++)
        {
            if (i == id)
            {
                GameManager.instance.btnOrderMiniPoker[i].transform.GetChild(0).gameObject.SetActive(true);
                GameManager.instance.btnOrderMiniPoker[i].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = changeImageBetweenGoldToSilver(GameManager.instance.roomTypeMiniPoker)[i];
            }
            else
            {
                GameManager.instance.btnOrderMiniPoker[i].transform.GetChild(0).gameObject.SetActive(false);
            }

        }
    }
    // call api
    public void changeRoomTaiXiu(int roomType)
    {
        // Sends tai_xiu_switch_room with the given type. convertMoney uses it to switch rooms, and
        // hideGamePlayTaiXiu uses it to rejoin after closeButton.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("roomType", roomType);
        Managers.Instance.ClientSendEventToServer("tai_xiu_switch_room", data);
    }
    public void leaveRoomTaiXiu()
    {
        Managers.Instance.ClientSendNoEvent("tai_xiu_leave_room");
    }
    /// <summary>
    /// Builds a new three-element array from the first three lightButtonOrderGold sprites for id 0,
    /// or the first three lightButtonOrderSilver sprites for id 1. Any other id returns three null
    /// entries, and each source array must hold at least three sprites. The BomTan version below
    /// has the same body, while the CaoThap version takes five sprites from its own sets.
    /// </summary>
    public Sprite[] changeImageBetweenGoldToSilver(int id)
    {
        Sprite[] sprite = new Sprite[3];
        switch (id)
        {
            case 0:
                for (int i = 0; i < sprite.Length; i++)
                {
                    sprite[i] = GameManager.instance.lightButtonOrderGold[i];
                }
                break;
            case 1:
                for (int i = 0; i < sprite.Length; i++)
                {
                    sprite[i] = GameManager.instance.lightButtonOrderSilver[i];
                }
                break;

        }
        return sprite;
    }
    public void displayPanelGuideMiniPoker()
    {
        GameManager.instance.panelGuideMiniPoker.SetActive(true);
    }
    public void closePanelGuideMiniPoker()
    {
        GameManager.instance.panelGuideMiniPoker.SetActive(false);
    }
    public void displayPanelRewardTable()
    {
        GameManager.instance.panelRewardTable.SetActive(true);
    }
    public void closePanelRewardTable()
    {
        GameManager.instance.panelRewardTable.SetActive(false);
    }
    /// <summary>
    /// Builds the same payload shapes as displayResultHistory, with roomTypeMiniPoker and
    /// mini_poker_play_history; here the panel is used without a null check.
    /// </summary>
    public void displayResultHistoryMinipoker(string userId)
    {
        GameManager.instance.panelHistoryMiniPoker.SetActive(true);
        Dictionary<string, object> data = new Dictionary<string, object>();
        if (userId != null)
        {
            data.Add("userId", userId);
            data.Add("roomType", 0);
        }
        else
        {
            data.Add("roomType", GameManager.instance.roomTypeMiniPoker);
        }
        Managers.Instance.ClientSendEventToServer("mini_poker_play_history", data);
    }
    public void closeResultHistoryMinipoker()
    {
        GameManager.instance.panelHistoryMiniPoker.SetActive(false);
    }
    public void displayPanelGuideMiniCaoThap()
    {
        GameManager.instance.panelGuideMiniCaoThap.SetActive(true);
    }
    public void closePanelGuideMiniCaoThap()
    {
        GameManager.instance.panelGuideMiniCaoThap.SetActive(false);
    }
    /// <summary>
    /// Spins only when checkCardAnimMini3Cay is false; unlike startMiniPoker, it does not look at
    /// the auto-spin counter.
    /// </summary>
    public void startMini3Cay()
    {
        if (!GameManager.instance.checkCardAnimMini3Cay)
        {
            GameManager.instance.eventToServerMini3Cay();
        }
    }
    public void displayPanelGuideMini3Cay()
    {
        GameManager.instance.panelGuideMini3Cay.SetActive(true);
    }
    public void closePanelGuideMini3Cay()
    {
        GameManager.instance.panelGuideMini3Cay.SetActive(false);
    }
    /// <summary>
    /// Leaves through GameManager, then resets the speed-up and auto-spin flags, counter and
    /// sprites and hides panel 1. It mirrors closeGamePlayMiniPoker but leaves the mini-game menu
    /// as it is.
    /// </summary>
    public void LeaveRoomMini3Cay()
    {
        GameManager.instance.LeaveRoomMini3Cay();
        GameManager.instance.btnTangToc3Cay.GetComponent<Image>().sprite = GameManager.instance.sprBtnAutoRoatateBomTan[0];
        GameManager.instance.checkTangToc3Cay = false;
        GameManager.instance.checkAutoRotateMini3Cay = false;
        GameManager.instance.indexAutoRatateMini3Cay = 0;
        GameManager.instance.btnAutoRotateMini3Cay.GetComponent<Image>().sprite = GameManager.instance.sprAutoRoatate[0];
        GameManager.instance.allGamePlay[1].SetActive(false);
    }
    /// <summary>
    /// Resets timeCountDownCaoThap to 60 after asking GameManager to start.
    /// </summary>
    public void StartMiniCaoThap()
    {
        GameManager.instance.StartMiniCaoThap();
        GameManager.instance.timeCountDownCaoThap = 60;
    }
    /// <summary>
    /// Works like JoinRoomMini3Cay, but loops over five buttons and uses the CaoThap gold or silver
    /// sprite sets.
    /// </summary>
    public void JoinRoomMiniCaoThap(int id)
    {
        GameManager.instance.roomIDMiniCaoThap = id;
        GameManager.instance.JoinRoomMiniCaoThap(GameManager.instance.roomIDMiniCaoThap, GameManager.instance.roomTypeMiniCaoThap);
        for (int i = 0; i < changeImageBetweenGoldToSilverMiniCaoThap(GameManager.instance.roomTypeMiniCaoThap).Length; i++)
        {
            if (i == id)
            {
                GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).gameObject.SetActive(true);
                GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = changeImageBetweenGoldToSilverMiniCaoThap(GameManager.instance.roomTypeMiniCaoThap)[i];
            }
            else
            {
                GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).gameObject.SetActive(false);
            }

        }
    }
    /// <summary>
    /// Tracks the current type in indexConverMiniCaoThap, which returnOldRoom also sets, and joins
    /// again with the new roomTypeMiniCaoThap.
    /// </summary>
    public void convertMoneyMiniCaoThap()
    {
        if (GameManager.instance.indexConverMiniCaoThap == 0)
        {
            GameManager.instance.btnConvertMoneyMiniCaoThap.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
            GameManager.instance.roomTypeMiniCaoThap = 1;
            GameManager.instance.indexConverMiniCaoThap = 1;
            GameManager.instance.JoinRoomMiniCaoThap(GameManager.instance.roomIDMiniCaoThap, GameManager.instance.roomTypeMiniCaoThap);
        }
        else
        {
            GameManager.instance.btnConvertMoneyMiniCaoThap.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
            GameManager.instance.roomTypeMiniCaoThap = 0;
            GameManager.instance.indexConverMiniCaoThap = 0;
            GameManager.instance.JoinRoomMiniCaoThap(GameManager.instance.roomIDMiniCaoThap, GameManager.instance.roomTypeMiniCaoThap);

        }
        for (int i = 0; i < GameManager.instance.btnOrderMiniCaoThap.Length; i++)
        {
            if (GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).gameObject.activeInHierarchy)
            {
                GameManager.instance.btnOrderMiniCaoThap[i].transform.GetChild(0).GetComponent<Image>().sprite = changeImageBetweenGoldToSilverMiniCaoThap(GameManager.instance.roomTypeMiniCaoThap)[i];
            }
        }
    }
    /// <summary>
    /// Saves the choice under indexChoice in PlayerPrefs as well as on GameManager before passing
    /// it on. If the countdown text exists and is visible, the countdown is stopped by clearing
    /// checkTimeCountDownCaoThap, and the text is hidden.
    /// </summary>
    public void choiceMiniCaoThap(int id)
    {
        GameManager.instance.indexChoice = id;
        PlayerPrefs.SetInt("indexChoice", GameManager.instance.indexChoice);
        GameManager.instance.ChoiceMiniCaoThap(id);
        if (GameManager.instance.txtTimeCountDownCaoThap != null)
        {
            if (GameManager.instance.txtTimeCountDownCaoThap.gameObject.activeInHierarchy)
            {
                GameManager.instance.checkTimeCountDownCaoThap = false;
                GameManager.instance.txtTimeCountDownCaoThap.gameObject.SetActive(false);
            }
        }

    }
    public void newTurnMiniCaoThap()
    {
        GameManager.instance.NewTurnMiniCaoThap();
    }
    public void leaveRoomMiniCaoThap()
    {
        GameManager.instance.LeaveRoomMiniCaoThap();
        GameManager.instance.allGamePlay[2].SetActive(false);
    }
    /// <summary>
    /// Five-element counterpart of changeImageBetweenGoldToSilver over the CaoThap light sprites;
    /// any id other than 0 or 1 gives five null entries.
    /// </summary>
    public Sprite[] changeImageBetweenGoldToSilverMiniCaoThap(int id)
    {
        Sprite[] sprite = new Sprite[5];
        switch (id)
        {
            case 0:
                for (int i = 0; i < sprite.Length; i++)
                {
                    sprite[i] = GameManager.instance.lightButtonOrderGoldMiniCaoThap[i];
                }
                break;
            case 1:
                for (int i = 0; i < sprite.Length; i++)
                {
                    sprite[i] = GameManager.instance.lightButtonOrderSilverMiniCaoThap[i];
                }
                break;

        }
        return sprite;
    }
    public void displayHistoryMiniCaoThap(string userId)
    {
        // Uses the same payload shapes for mini_cao_thap_play_history. With a userId, the room
        // type sent is 0 whatever room is open; without one, it is roomTypeMiniCaoThap.
        GameManager.instance.panelHisroryMiniCaoThap.SetActive(true);
        Dictionary<string, object> data = new Dictionary<string, object>();
        if (userId != null)
        {
            data.Add("roomType", 0);
            data.Add("userId", userId);
        }
        else
        {
            data.Add("roomType", GameManager.instance.roomTypeMiniCaoThap);
        }
        Managers.Instance.ClientSendEventToServer("mini_cao_thap_play_history", data);
    }
    public void closePanelHistoryMiniCaoThap()
    {
        GameManager.instance.panelHisroryMiniCaoThap.SetActive(false);
    }
    public void displayHistoryMini3Cay(string userId)
    {
        GameManager.instance.panelHitoryMini3Cay.SetActive(true);
        Dictionary<string, object> data = new Dictionary<string, object>();
        if (userId != null)
        {
            data.Add("roomType", 0);
            data.Add("userId", userId);
        }
        else
        {
            data.Add("roomType", GameManager.instance.roomTypeMini3Cay);
        }
        Managers.Instance.ClientSendEventToServer("mini_ba_cay_play_history", data);
    }
    public void closePanelHistoryMini3Cay()
    {
        GameManager.instance.panelHitoryMini3Cay.SetActive(false);
    }
    public void linkToFanPage()
    {
        // Opens the fanPageLink stored in PlayerPrefs with the platform URL handler, only when the
        // stored value is not empty; linkToMessage does the same for messageLink.
        if (PlayerPrefs.GetString("fanPageLink") != string.Empty)
        {
            Application.OpenURL(PlayerPrefs.GetString("fanPageLink"));
        }
    }
    public void phone()
    {
        // Prefixes the stored number with the tel: URI scheme so the device handles it as a phone
        // number; it returns when no number is stored.
        if(PlayerPrefs.GetString("phoneNumber") == string.Empty)
        {
            return;
        }
        Application.OpenURL("tel:" + PlayerPrefs.GetString("phoneNumber"));
    }
    public void linkToMessage()
    {
        if (PlayerPrefs.GetString("messageLink") != string.Empty)
        {
            Application.OpenURL(PlayerPrefs.GetString("messageLink"));
        }
    }
    // bom tan
    public void StartBomTan()
    {
        // Spins BomTan once with the stored room id and type, without the auto-spin check that
        // RotateBomTan makes.
        GameManager.instance.StartMiniBomTan(GameManager.instance.roomIDBomTan, GameManager.instance.roomTypeBomTan);
    }
    public void JoinRoomBomTan()
    {
        GameManager.instance.JoinRoomMiniBomTan(GameManager.instance.roomIDBomTan, GameManager.instance.roomTypeBomTan);
    }
    public void displayHistoryBomTan(string userId)
    {
        GameManager.instance.panelHisroryMiniBomTan.SetActive(true);
        Dictionary<string, object> data = new Dictionary<string, object>();
        if (userId != null)
        {
            data.Add("roomType", 0);
            data.Add("userId", userId);
        }
        else
        {
            data.Add("roomType", GameManager.instance.roomTypeBomTan);
        }
        Managers.Instance.ClientSendEventToServer("mini_bom_tan_play_history", data);
    }
    public void closePanelHistoryBomTan()
    {
        GameManager.instance.panelHisroryMiniBomTan.SetActive(false);
    }
    public void closePanelHelpBomTan()
    {
        GameManager.instance.panelHelpBomTan.SetActive(false);
    }
    public void displayPanelHelpBomTan()
    {
        GameManager.instance.panelHelpBomTan.SetActive(true);
    }
    /// <summary>
    /// Starts a manual spin, which is ignored while checkAutoRotateBomTan is on. It sets
    /// checkRotateBomTan before starting, and leaveRoomBomTan clears that flag.
    /// </summary>
    public void RotateBomTan()
    {
        if (!GameManager.instance.checkAutoRotateBomTan)
        {
            GameManager.instance.checkRotateBomTan = true;
            GameManager.instance.StartMiniBomTan(GameManager.instance.roomIDBomTan, GameManager.instance.roomTypeBomTan);
        }

    }
    public void autoRotateBomTan()
    {
        // Toggles checkTangTocBomTan, not the auto-spin flag, showing sprBtnAutoRoatateBomTan[1]
        // when on and [0] when off.
        if (!GameManager.instance.checkTangTocBomTan)
        {
            GameManager.instance.checkTangTocBomTan = true;
            GameManager.instance.btnAutoRotateBomTan.GetComponent<Image>().sprite = GameManager.instance.sprBtnAutoRoatateBomTan[1];

        }
        else
        {
            GameManager.instance.btnAutoRotateBomTan.GetComponent<Image>().sprite = GameManager.instance.sprBtnAutoRoatateBomTan[0];
            GameManager.instance.checkTangTocBomTan = false;
        }

    }
    public void StopAutoRotateBomTan()
    {
        // Toggles auto-spin. From counter 0, it shows sprBtnStopBomTan[1], sets
        // checkAutoRotateBomTan, starts one spin and sets the counter to 1. From any other
        // counter, it restores the sprite and clears both the flag and the counter. While
        // auto-spin is on, RotateBomTan refuses manual spins.
        if (GameManager.instance.indexAutoRatateMiniBomTan == 0)
        {
            GameManager.instance.btnStopBomTan.GetComponent<Image>().sprite = GameManager.instance.sprBtnStopBomTan[1];
            GameManager.instance.checkAutoRotateBomTan = true;
            GameManager.instance.StartMiniBomTan(GameManager.instance.roomIDBomTan, GameManager.instance.roomTypeBomTan);
            GameManager.instance.indexAutoRatateMiniBomTan = 1;
        }
        else
        {
            GameManager.instance.btnStopBomTan.GetComponent<Image>().sprite = GameManager.instance.sprBtnStopBomTan[0];
            GameManager.instance.checkAutoRotateBomTan = false;
            GameManager.instance.indexAutoRatateMiniBomTan = 0;
        }
    }
    public void JoinRoomMiniBomTan(int id)
    {
        // Follows the JoinRoomMini3Cay pattern with the BomTan room fields, over the three BomTan
        // buttons.
        GameManager.instance.roomIDBomTan = id;
        GameManager.instance.JoinRoomMiniBomTan(GameManager.instance.roomIDBomTan, GameManager.instance.roomTypeBomTan);
        for (int i = 0; i < changeImageBetweenGoldToSilverMiniBomTan(GameManager.instance.roomTypeBomTan).Length; i++)
        {
            if (i == id)
            {
                GameManager.instance.btnOrderMiniBomTan[i].transform.GetChild(0).gameObject.SetActive(true);
                GameManager.instance.btnOrderMiniBomTan[i].transform.GetChild(0).gameObject.GetComponent<Image>().sprite = changeImageBetweenGoldToSilverMiniBomTan(GameManager.instance.roomTypeBomTan)[i];
            }
            else
            {
                GameManager.instance.btnOrderMiniBomTan[i].transform.GetChild(0).gameObject.SetActive(false);
            }

        }
    }
    public Sprite[] changeImageBetweenGoldToSilverMiniBomTan(int id)
    {
        Sprite[] sprite = new Sprite[3];
        switch (id)
        {
            case 0:
                for (int i = 0; i < sprite.Length; i++)
                {
                    sprite[i] = GameManager.instance.lightButtonOrderGold[i];
                }
                break;
            case 1:
                for (int i = 0; i < sprite.Length; i++)
                {
                    sprite[i] = GameManager.instance.lightButtonOrderSilver[i];
                }
                break;

        }
        return sprite;
    }
    public void convertMoneyMiniBomTan()
    {
        // Decides the direction from roomTypeBomTan itself, with no separate index field, and
        // joins again without leaving first.
        if (GameManager.instance.roomTypeBomTan == 0)
        {
            GameManager.instance.btnConvertMiniBomTan.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[1];
            GameManager.instance.roomTypeBomTan = 1;
            GameManager.instance.JoinRoomMiniBomTan(GameManager.instance.roomIDBomTan, GameManager.instance.roomTypeBomTan);
        }
        else
        {
            GameManager.instance.btnConvertMiniBomTan.GetComponent<Image>().sprite = GameManager.instance.sprConvertMoney[0];
            GameManager.instance.roomTypeBomTan = 0;
            GameManager.instance.JoinRoomMiniBomTan(GameManager.instance.roomIDBomTan, GameManager.instance.roomTypeBomTan);

        }
        for (int i = 0; i < GameManager.instance.btnOrderMiniBomTan.Length; i++)
        {
            if (GameManager.instance.btnOrderMiniBomTan[i].transform.GetChild(0).gameObject.activeInHierarchy)
            {
                GameManager.instance.btnOrderMiniBomTan[i].transform.GetChild(0).GetComponent<Image>().sprite = changeImageBetweenGoldToSilverMiniBomTan(GameManager.instance.roomTypeBomTan)[i];
            }
        }
    }
    public void leaveRoomBomTan()
    {
        // The panel is hidden before the leave event, and auto-spin, speed-up and manual-spin
        // flags and buttons go back to off.
        GameManager.instance.allGamePlay[3].SetActive(false);
        GameManager.instance.btnAutoRotateBomTan.GetComponent<Image>().sprite = GameManager.instance.sprBtnAutoRoatateBomTan[0];
        GameManager.instance.btnStopBomTan.GetComponent<Image>().sprite = GameManager.instance.sprBtnStopBomTan[0];
        GameManager.instance.btnQuayBomTan.GetComponent<Image>().sprite = GameManager.instance.sprBtnQuayBomTan[0];
        GameManager.instance.indexAutoRatateMiniBomTan = 0;
        GameManager.instance.checkAutoRotateBomTan = false;
        GameManager.instance.checkTangTocBomTan = false;
        GameManager.instance.checkRotateBomTan = false;
        GameManager.instance.LeaveRoomMiniBomTan();
    }
    //  mở soi cầu
    public void closePanelSoiCau()
    {
        // Hides every child of every column in GameManager.col, then shrinks the panel to scale
        // zero instead of deactivating it, so it stays active in the hierarchy and the open
        // methods bring it back by scale. The Count check only skips an empty loop.
        if (GameManager.instance.col.Count != 0)
        {
            for (int i = 0; i < GameManager.instance.col.Count; i++)
            {
                for (int j = 0; j < GameManager.instance.col[i].transform.childCount; j++)
                {
                    GameManager.instance.col[i].transform.GetChild(j).gameObject.SetActive(false);
                }
            }
        }


        GameManager.instance.panelSoiCau.transform.localScale = Vector3.zero;
    }
    public void openPanelSoiCau1()
    {
        // Both subpanels are kept active and only one has scale one: view 1 here and view 2 in
        // openPanelSoiCau2. Switching views changes only scale, never the subpanels' active state.
        GameManager.instance.panelSoiCau.SetActive(true);
        GameManager.instance.panelSoiCau.transform.localScale = Vector3.one;
        GameManager.instance.panelSoiCau1.SetActive(true);
        GameManager.instance.panelSoiCau2.SetActive(true);
        GameManager.instance.panelSoiCau1.transform.localScale = Vector3.one;
        GameManager.instance.panelSoiCau2.transform.localScale = Vector3.zero;
    }
    public void openPanelSoiCau2()
    {
        GameManager.instance.panelSoiCau.SetActive(true);
        GameManager.instance.panelSoiCau.transform.localScale = Vector3.one;
        GameManager.instance.panelSoiCau1.SetActive(true);
        GameManager.instance.panelSoiCau2.SetActive(true);
        GameManager.instance.panelSoiCau1.transform.localScale = Vector3.zero;
        GameManager.instance.panelSoiCau2.transform.localScale = Vector3.one;
    }
    public void _AddTaiXiuChat(string nickname, string text)
    {
        // Appends a chat line with the nickname wrapped in a rich-text color tag and followed by
        // the message text. SetParent keeps world scale by default, so local scale is reset to one
        // to match the other items inside content.
        GameObject item = Instantiate(GameManager.instance.itemTemplate);
        item.GetComponent<Text>().text = "<color=#FED501>" + nickname + ":</color> " + text;
        item.transform.SetParent(GameManager.instance.content.transform);
        item.transform.localScale = Vector3.one;
        // The first forced canvas update lays out the new item so that setting
        // verticalNormalizedPosition to 0 scrolls to the real bottom, and the second applies that
        // scroll within the same frame.
        Canvas.ForceUpdateCanvases();
        GameManager.instance.chatScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 0.0f;
        Canvas.ForceUpdateCanvases();
    }
    public void _EnterGiftCode()
    {
        // Sends the code text exactly as typed, without trimming, then clears the field and closes
        // the gift panel through closeGiftCode.
        Debug.Log("_EnterGiftCode " + GameManager.instance.giftCodeText.text);
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("code", GameManager.instance.giftCodeText.text);
        Managers.Instance.ClientSendEventToServer("enter_gift_code", data);
        GameManager.instance.giftCodeText.text = string.Empty;
        closeGiftCode();
    }
    public void _AddDiamond()
    {
        UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
        UIManager.Instance.txtLog.text = "Chức năng đang bảo trì!";
    }
    /*-- Quản lí API thống kê đại lí --*/
    public void _showThongKeDaiLyPanel()
    {
        // Opens the agency statistics panel for the nickname stored under name in PlayerPrefs.
        ThongKeDaiLyManager.instance._OpenPanel(PlayerPrefs.GetString("name"));
    }


    /*-- Classs phụ trợ --*/
    public static class AbbrevationUtility
    {

        // Dictionary so we can translate number to symbol. 
        private static readonly SortedDictionary<int, string> abbrevations = new SortedDictionary<int, string>
    {
        {1000, "K"},
        {1000000, "M"},
        {1000000000, "B"}
    };

        /// <summary>
        /// Abbreviates number to shortest string version using above dictionary
        /// </summary>
        /// <param name="number">input number to abbreviate</param>
        /// <returns></returns>
        public static string AbbreviateNumber(float number)
        {
            // Walks the thresholds from largest to smallest; SortedDictionary keeps keys
            // ascending, so ElementAt(Count - 1) is the billion entry. It returns at the first
            // threshold the absolute value reaches. The quotient is floored, so 2,500,000 gives
            // 2M, 999,999 gives 999K, and -2,500 gives -3K because FloorToInt rounds toward
            // negative infinity. Values with magnitude under 1,000 fall through to the float's
            // ToString.
            for (int i = abbrevations.Count - 1; i >= 0; i--)
            {
                var pair = abbrevations.ElementAt(i);
                if (Mathf.Abs(number) >= pair.Key)
                {
                    return Mathf.FloorToInt(number / pair.Key) + pair.Value;
                }
            }
            return number.ToString();
        }
    }
}
