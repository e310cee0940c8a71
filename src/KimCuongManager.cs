/*
 * Runs a three-column slot mini-game over a Socket.IO connection. It joins a room described by
 * gameType, roomID and roomType, sends spin requests carrying the chosen lines, and animates each
 * result the server sends back. Start joins, selects all 20 lines and registers five server
 * handlers. btnQuay sends "mini_kim_cuong_start"; OnGameStart then fills the symbol sprites and
 * win lists and starts Quay or QuayNhanh, which scroll, reveal the columns one by one, highlight
 * wins and set isXong back to true. Update calls btnQuay again whenever auto-spin is on and isXong
 * is true, and shows the jackpot from moneyHu, which OnGameUpdateSection tweens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BestHTTP;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class KimCuongManager : MonoBehaviour
{
    /// <summary>
    /// Shared static reference; Awake replaces it only when it is null.
    /// </summary>
    public static KimCuongManager instance = new KimCuongManager();
    /// <summary>
    /// Returns early when instance already holds a value, so it then keeps its current reference.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            return;
        }
        instance = this;
    }
    /// <summary>
    /// Sprites indexed by the symbol ids in the server's "slotMachines" array; each id must be a
    /// valid index here.
    /// </summary>
    public List<Sprite> diamondImage;
    /// <summary>
    /// The nine visible symbols. Quay reveals indices 0, 3, 6 with column 0, then 1, 4, 7 with
    /// column 1, then 2, 5, 8 with column 2, so index i sits in column i % 3.
    /// </summary>
    public List<GameObject> diamondElement;
    /// <summary>
    /// One button per bet line. Child 1 of each is the win highlight, and the selection methods
    /// index the first 20, so the list needs at least 20 entries.
    /// </summary>
    public List<GameObject> btnDuongElement;
    /// <summary>
    /// Toggled by ChangeRoom: true maps to roomType 0, false to roomType 1.
    /// </summary>
    private bool isChangeRoomType = true;
    private long moneyHu;
    /// <summary>
    /// Room index 0, 1 or 2, set by ChangeBet and sent with every join and spin request.
    /// </summary>
    private int roomID;
    private bool isTuQuay;
    /// <summary>
    /// 0 or 1; sent with join, spin and history requests, and it picks which child set of each bet
    /// button supplies its textures.
    /// </summary>
    private int roomType;
    private int result;
    private long moneyWin;
    /// <summary>
    /// Every server handler except the history handler returns at once unless this is 25, and it is
    /// sent as "gameType" in join and spin requests.
    /// </summary>
    private int gameType = 25;
    /// <summary>
    /// Zero-based indices of the selected lines, sent as "choiceLines". An empty list blocks a spin
    /// in btnQuay.
    /// </summary>
    public List<int> lstChoiceLines;
    /// <summary>
    /// Winning line indices from the last result. They are cleared in btnQuay before the request,
    /// filled in OnGameStart, and highlighted when the spin coroutine ends.
    /// </summary>
    public List<int> lstReceiveChoiceLines;
    /// <summary>
    /// Per-symbol win flags as strings. Entry i plays the win animation on diamondElement[i] when
    /// it equals "true".
    /// </summary>
    public List<string> lstWinSlot;
    public List<GameObject> panelButtonDongDatCuocElement;
    public List<GameObject> historyElement;
    public Text txtHu;
    public GameObject imgNoHu;
    public Text txtMoneyWin;
    public GameObject SlotHitoryElement;
    public List<GameObject> lstSlotHistoryElement;

    [Header("Panel In Game")]
    public GameObject panelDongDatCuoc;
    public GameObject panelHistory;
    public GameObject panelHelp;


    [Header("Button In Game")]
    public GameObject _btnTuQuay;
    public GameObject _btnDongDatCuoc;
    public GameObject _btnQuay;
    public GameObject _btnChangeRoomType;
    public GameObject _btnQuayNhanh;

    [Header("Button Change Bet")]
    public GameObject[] _btnChangeBet;


    [Header("Scroll Fake")]
    public ScrollRect scrollFake0;
    public ScrollRect scrollFake1;
    public ScrollRect scrollFake2;
    public Transform content;
    public Sprite temp;

    /// <summary>
    /// 0 until auto-spin has fired its first immediate spin; btnTuQuay resets it when auto-spin is
    /// turned off.
    /// </summary>
    private int dem;

    /// <summary>
    /// Seconds left before the next auto-spin. Update counts it down only while a spin is not
    /// running.
    /// </summary>
    private float timer = 2.5f;
    private int countdownQuay;
    private int stopScroll_0;
    private int stopScroll_1;
    private int stopScroll_2;
    /// <summary>
    /// ActiveObject and DeActiveObject show or hide panels by moving them between these local
    /// positions. posDisable puts a panel 2000 units up instead of deactivating it.
    /// </summary>
    Vector3 posEnable = Vector3.zero;
    Vector3 posDisable = new Vector3(0, 2000, 0);
    private bool isQuayNhanh;
    private float currCountdownValue;
    /// <summary>
    /// Column stop flags, each 0 while its scroll column is moving and 1 once it has stopped. The
    /// spin coroutines set them and reset them to 0 at the end.
    /// </summary>
    private int isScroll_0;
    private int isScroll_1;
    private int isScroll_2;
    /// <summary>
    /// True when no spin is waiting on the server or animating. Update only starts auto-spins while
    /// it is true, and btnQuay sets it false when a request goes out.
    /// </summary>
    private bool isXong = true;

    /// <summary>
    /// Hides the static symbols before JoinRoom, which shows them again.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < diamondElement.Count; i++)
        {
            diamondElement[i].SetActive(false);
        }
        isChangeRoomType = true;
        isTuQuay = true;
        isQuayNhanh = false;
        countdownQuay = 100;
        stopScroll_0 = 70;
        stopScroll_1 = 40;
        stopScroll_2 = 10;
        // JoinRoom sets isTuQuay back to false, so auto-spin starts off even though the line above
        // sets it true.
        JoinRoom();
        isXong = true;
        dem = 0;

        // Handlers are registered after the join request is sent; ChoseAll needs btnDuongElement
        // and panelButtonDongDatCuocElement to hold at least 20 entries.
        ChoseAll();
        ListenOnServer();
    }

    /// <summary>
    /// Each handler is keyed by the event name the server emits. OnGameStart and
    /// OnGameUpdateSection carry the game logic.
    /// </summary>
    private void ListenOnServer()
    {
        Managers.Instance.ClientListenEventFromServer("mini_kim_cuong_join_room", OnGameJoinRoom);
        Managers.Instance.ClientListenEventFromServer("mini_kim_cuong_start", OnGameStart);
        Managers.Instance.ClientListenEventFromServer("mini_kim_cuong_leave_room", OnGameLeave);
        Managers.Instance.ClientListenEventFromServer("mini_kim_cuong_play_history", OnGamePlayHistory);
        Managers.instance.ClientListenEventFromServer("mini_kim_cuong_update_section", OnGameUpdateSection);
    }

    private void OnGameJoinRoom(Socket socket, Packet packet, params object[] args)
    {
        if (gameType != 25)
        {
            return;
        }

        var data = JSON.Parse(packet.ToString());

    }

    /// <summary>
    /// Handles a spin result. data[1] is the payload object, and "status" 0 means the spin went
    /// through.
    /// </summary>
    private void OnGameStart(Socket socket, Packet packet, params object[] args)
    {
        if (gameType != 25)
        {
            return;
        }
        // Clears the previous spin's line highlights before anything else is shown.
        for (int i = 0; i < btnDuongElement.Count; i++)
        {
            btnDuongElement[i].transform.GetChild(1).gameObject.SetActive(false);
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);

        // The else branch below treats any other status as a refusal.
        int status = data[1]["status"].AsInt;
        if (status == 0)
        {

            #region Xoay Scroll
            // Hides the static symbols so that only the scrolling columns show until each column
            // stops.
            for (int i = 0; i < diamondElement.Count; i++)
            {
                diamondElement[i].SetActive(false);
            }
            for (int i = 0; i < btnDuongElement.Count; i++)
            {
                btnDuongElement[i].transform.GetChild(1).gameObject.SetActive(false);
            }
            // StartCoroutine runs only until the first end-of-frame yield. The win lists filled
            // below are read only after the coroutine's loop ends, so they are ready in time.
            if (isQuayNhanh)
            {
                StartCoroutine(QuayNhanh());
            }
            else
            {
                StartCoroutine(Quay());
            }
            #endregion

            #region Thong Tin Quay
            // On success, "winLines", "slotMachines" and "winSlot" are read as arrays from the
            // same payload.
            var lstWinLines = data[1]["winLines"];
            var lstKimCuongIcon = data[1]["slotMachines"];
            var lstSoundWinIcon = data[1]["winSlot"];
            result = data[1]["result"].AsInt;
            moneyWin = data[1]["moneyWin"].AsLong;

            // Sets diamondElement[i] to the sprite for symbol id i. For example, slotMachines [3,
            // 0, 5, ...] gives slot 0 diamondImage[3] and slot 1 diamondImage[0]. diamondElement
            // must have at least as many entries as the array.
            for (int i = 0; i < lstKimCuongIcon.Count; i++)
            {
                diamondElement[i].GetComponent<Image>().sprite = diamondImage[lstKimCuongIcon[i].AsInt];
            }

            // Entries are appended. btnQuay clears this list before each request, so it holds only
            // this result.
            for (int i = 0; i < lstWinLines.Count; i++)
            {
                lstReceiveChoiceLines.Add(lstWinLines[i].AsInt);
            }

            // Each entry is stored as its string form, so the coroutine's "true" check matches
            // only JSON true values.
            for (int i = 0; i < lstSoundWinIcon.Count; i++)
            {
                lstWinSlot.Add(lstSoundWinIcon[i]);
            }




            #endregion
        }
        else
        {
            // On refusal, auto-spin stops, the server's message is shown in the dialog, and the
            // reels and buttons return to their idle state. This mirrors the empty-selection
            // branch of btnQuay.
            isXong = true;
            isTuQuay = false;
            UIManager.Instance.txtLog.text = data[1]["message"];

            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
            _btnTuQuay.GetComponent<Button>().enabled = true;
            _btnQuay.GetComponent<Button>().enabled = true;

            for (int i = 0; i < diamondElement.Count; i++)
            {
                diamondElement[i].SetActive(true);
            }
            scrollFake0.gameObject.SetActive(false);
            scrollFake1.gameObject.SetActive(false);
            scrollFake2.gameObject.SetActive(false);
            _btnQuay.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            _btnTuQuay.transform.GetChild(0).gameObject.SetActive(false);
            _btnQuay.GetComponent<Button>().enabled = true;

            _btnDongDatCuoc.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            _btnDongDatCuoc.GetComponent<Button>().enabled = true;
        }

    }

    private void OnGameLeave(Socket socket, Packet packet, params object[] args)
    {
        if (gameType != 25)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
    }

    /// <summary>
    /// Fills the history panel. Unlike the other handlers it does not check gameType, and it always
    /// hides the loading panel that getKimCuongPlayHistory showed.
    /// </summary>
    private void OnGamePlayHistory(Socket socket, Packet packet, params object[] args)
    {
        // Runs before the status check, so a failed reply also removes the loading panel.
        UIManager.Instance.DeActiveObject(UIManager.Instance.panelLoading);

        var data = JSON.Parse(packet.ToString());
        Debug.Log(data);
        int status = data[1]["status"].AsInt;
        if (status == 0)
        {
            var miniKimCuongHistory = data[1]["miniKimCuongPlayHistories"];
            if (miniKimCuongHistory.Count > 0)
            {
                // The row pool only grows. Extra rows are instantiated under content until there
                // is one row for each returned entry, and rows past the entries are hidden.
                ClearHistory();
                int tru = miniKimCuongHistory.Count - lstSlotHistoryElement.Count;
                if (tru > 0)
                {
                    for (int i = 0; i < tru; i++)
                    {
                        GameObject ele = Instantiate(SlotHitoryElement, content, false);
                        lstSlotHistoryElement.Add(ele);
                    }
                }
                for (int i = 0; i < miniKimCuongHistory.Count; i++)
                {
                    if (lstSlotHistoryElement[i] != null)
                    {
                        lstSlotHistoryElement[i].SetActive(true);
                        // Even rows are set to white. Odd rows are left with whatever color the
                        // row already has.
                        if (i % 2 == 0)
                        {
                            lstSlotHistoryElement[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        }
                        // The bet shown is the per-line bet times the number of lines chosen. For
                        // example, bet 100 with numberLineChoiced 20 shows 2000.
                        lstSlotHistoryElement[i].GetComponent<HistoryElement>().SetInfoElement(miniKimCuongHistory[i]["session"], miniKimCuongHistory[i]["bet"].AsInt * miniKimCuongHistory[i]["numberLineChoiced"].AsInt, miniKimCuongHistory[i]["time"], miniKimCuongHistory[i]["result"].AsInt, miniKimCuongHistory[i]["receiveMoney"].AsLong, miniKimCuongHistory[i]["surplusMoney"].AsLong);
                    }
                }
            }
            else
            {
                ClearHistory();
            }

        }


    }

    /// <summary>
    /// Receives jackpot updates. On status 0 the jackpot value is animated toward the new amount
    /// rather than set at once.
    /// </summary>
    private void OnGameUpdateSection(Socket socket, Packet packet, params object[] args)
    {
        if (gameType != 25)
        {
            return;
        }
        var data = JSON.Parse(packet.ToString());
        int status = data[1]["status"].AsInt;
        if (status == 0)
        {
            // Tweens moneyHu from its current value to the new amount over 2 seconds. Update
            // writes the intermediate values to txtHu every frame; for example, going from 1000 to
            // 2000 passes about 1500 after 1 second.
            DOTween.To(() => moneyHu, x => moneyHu = x, data[1]["miniKimCuongMoney"].AsLong, 2f);
        }
        Debug.Log(data);
    }

    /// <summary>
    /// Formats with the current culture's group separator, e.g. 1234567 becomes "1,234,567" in an
    /// English culture, and 5 becomes "5".
    /// </summary>
    public string _toPrettyString(long number)
    {
        string valueString = string.Empty;
        if (number != 0)
        {
            valueString = number.ToString("#,0");
        }
        else
        {
            valueString = "0";
        }
        return valueString.Trim();
    }

    /// <summary>
    /// Selects bet room 0, 1 or 2; any other argument falls back to 0. Then it repaints the bet
    /// buttons and rejoins.
    /// </summary>
    public void ChangeBet(int numberbtn)
    {
        switch (numberbtn)
        {
            case 0:
                roomID = 0;
                break;
            case 1:
                roomID = 1;
                break;
            case 2:
                roomID = 2;
                break;
            default:
                roomID = 0;
                break;

        }
        // Child 0 of each bet button holds the textures for roomType 1 and child 1 holds those for
        // roomType 0. Within either, grandchild 0 is the selected look and grandchild 1 the
        // unselected look.
        for (int i = 0; i < _btnChangeBet.Length; i++)
        {
            if (roomType == 1)
            {
                if (i == roomID)
                {
                    _btnChangeBet[i].GetComponent<RawImage>().texture = _btnChangeBet[i].transform.GetChild(0).GetChild(0).GetComponent<RawImage>().texture;
                }
                else
                {
                    _btnChangeBet[i].GetComponent<RawImage>().texture = _btnChangeBet[i].transform.GetChild(0).GetChild(1).GetComponent<RawImage>().texture;
                }
            }
            else if (roomType == 0)
            {
                if (i == roomID)
                {
                    _btnChangeBet[i].GetComponent<RawImage>().texture = _btnChangeBet[i].transform.GetChild(1).GetChild(0).GetComponent<RawImage>().texture;
                }
                else
                {
                    _btnChangeBet[i].GetComponent<RawImage>().texture = _btnChangeBet[i].transform.GetChild(1).GetChild(1).GetComponent<RawImage>().texture;
                }
            }

        }
        // Rejoins so the server sees the new roomId with the current roomType.
        JoinRoom();
    }


    /// <summary>
    /// Switches between roomType 0 and 1, swaps which child of _btnChangeRoomType is shown, then
    /// reapplies the bet selection and rejoins.
    /// </summary>
    public void ChangeRoom()
    {
        isChangeRoomType = !isChangeRoomType;
        Debug.Log(isChangeRoomType);
        if (isChangeRoomType)
        {
            // Every bet button first gets the selected texture for the new type. ChangeBet below
            // then sets the unselected texture on all but roomID.
            roomType = 0;
            _btnChangeRoomType.transform.GetChild(1).gameObject.SetActive(true);
            _btnChangeRoomType.transform.GetChild(0).gameObject.SetActive(false);
            for (int i = 0; i < _btnChangeBet.Length; i++)
            {
                _btnChangeBet[i].GetComponent<RawImage>().texture = _btnChangeBet[i].transform.GetChild(1).GetChild(0).GetComponent<RawImage>().texture;
            }
        }
        else
        {
            roomType = 1;
            _btnChangeRoomType.transform.GetChild(1).gameObject.SetActive(false);
            _btnChangeRoomType.transform.GetChild(0).gameObject.SetActive(true);
            for (int i = 0; i < _btnChangeBet.Length; i++)
            {
                _btnChangeBet[i].GetComponent<RawImage>().texture = _btnChangeBet[i].transform.GetChild(0).GetChild(0).GetComponent<RawImage>().texture;
            }
        }
        // Passes the current roomID, so switching type keeps the same bet index.
        ChangeBet(roomID);
    }

    /// <summary>
    /// Resets the spin state to idle and sends "mini_kim_cuong_join_room". Auto-spin is turned off,
    /// the column stop flags are cleared, the scroll columns are hidden and the static symbols
    /// shown. Coroutines already running are not stopped here.
    /// </summary>
    public void JoinRoom()
    {
        isTuQuay = false;
        isXong = true;
        isScroll_0 = 0;
        isScroll_1 = 0;
        isScroll_2 = 0;
        scrollFake0.gameObject.SetActive(false);
        scrollFake1.gameObject.SetActive(false);
        scrollFake2.gameObject.SetActive(false);

        for (int i = 0; i < diamondElement.Count; i++)
        {
            diamondElement[i].SetActive(true);
        }
        _btnQuay.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        _btnTuQuay.transform.GetChild(0).gameObject.SetActive(false);
        _btnQuay.GetComponent<Button>().enabled = true;

        _btnDongDatCuoc.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        _btnDongDatCuoc.GetComponent<Button>().enabled = true;


        // The join request carries only gameType, roomId and roomType.
        var doc = new Dictionary<string, object>();
        doc.Add("gameType", gameType);
        doc.Add("roomId", roomID);
        doc.Add("roomType", roomType);
        Managers.instance.ClientSendEventToServer("mini_kim_cuong_join_room", doc);
    }

    /// <summary>
    /// Selects all 20 lines. Both button sets get the same isChoice value so the in-game buttons
    /// and the panel's copies stay in step, and lstChoiceLines ends as 0 through 19.
    /// </summary>
    public void ChoseAll()
    {
        lstChoiceLines.Clear();
        for (int i = 0; i < 20; i++)
        {
            btnDuongElement[i].GetComponent<InfoNumberElement>().isChoice = true;
            btnDuongElement[i].GetComponent<InfoNumberElement>().Click();
            panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().isChoice = true;
            panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().Click();
            // Adds i after Clear above, so the list holds each index once, in ascending order.
            lstChoiceLines.Add(i);
        }
        Debug.Log(lstChoiceLines.Count);
        // The label shows only the count here, "20", while RemoveAll, ChoseChan and ChoseLe append
        // " DÒNG".
        _btnDongDatCuoc.transform.GetChild(0).GetComponent<Text>().text = lstChoiceLines.Count.ToString();
    }

    public void RemoveAll()
    {
        lstChoiceLines.Clear();
        for (int i = 0; i < 20; i++)
        {
            btnDuongElement[i].GetComponent<InfoNumberElement>().isChoice = false;
            btnDuongElement[i].GetComponent<InfoNumberElement>().Click();
            panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().isChoice = false;
            panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().Click();
        }
        Debug.Log(lstChoiceLines.Count);
        _btnDongDatCuoc.transform.GetChild(0).GetComponent<Text>().text = lstChoiceLines.Count + " DÒNG";
    }

    /// <summary>
    /// Selects the odd indices 1, 3, ..., 19 (ten lines) and deselects the rest in both button
    /// sets.
    /// </summary>
    public void ChoseChan()
    {
        lstChoiceLines.Clear();
        for (int i = 0; i < 20; i++)
        {
            if (i % 2 == 1)
            {
                btnDuongElement[i].GetComponent<InfoNumberElement>().isChoice = true;
                btnDuongElement[i].GetComponent<InfoNumberElement>().Click();
                panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().isChoice = true;
                panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().Click();
                lstChoiceLines.Add(i);
            }
            else
            {
                btnDuongElement[i].GetComponent<InfoNumberElement>().isChoice = false;
                btnDuongElement[i].GetComponent<InfoNumberElement>().Click();
                panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().isChoice = false;
                panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().Click();
            }
        }
        Debug.Log(lstChoiceLines.Count);
        _btnDongDatCuoc.transform.GetChild(0).GetComponent<Text>().text = lstChoiceLines.Count + " DÒNG";
    }

    /// <summary>
    /// Selects the even indices 0, 2, ..., 18 (ten lines) and deselects the rest in both button
    /// sets.
    /// </summary>
    public void ChoseLe()
    {
        lstChoiceLines.Clear();
        for (int i = 0; i < 20; i++)
        {
            if (i % 2 == 0)
            {
                btnDuongElement[i].GetComponent<InfoNumberElement>().isChoice = true;
                btnDuongElement[i].GetComponent<InfoNumberElement>().Click();
                panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().isChoice = true;
                panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().Click();
                lstChoiceLines.Add(i);
            }
            else
            {
                btnDuongElement[i].GetComponent<InfoNumberElement>().isChoice = false;
                btnDuongElement[i].GetComponent<InfoNumberElement>().Click();
                panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().isChoice = false;
                panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().Click();
            }
        }
        Debug.Log(lstChoiceLines.Count);
        _btnDongDatCuoc.transform.GetChild(0).GetComponent<Text>().text = lstChoiceLines.Count + " DÒNG";
    }
    /// <summary>
    /// Starts one spin, from the spin button or from Update during auto-spin. With no lines chosen
    /// it shows a dialog and turns auto-spin off instead of sending.
    /// </summary>
    public void btnQuay()
    {
        if (lstChoiceLines.Count == 0)
        {
            // Uses this class's ActiveObject, which moves the dialog to posEnable, not UIManager's
            // method.
            ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = "Bạn chưa chọn Line";
            isXong = true;
            isTuQuay = false;
            _btnTuQuay.GetComponent<Button>().enabled = true;
            _btnQuay.GetComponent<Button>().enabled = true;

            for (int i = 0; i < diamondElement.Count; i++)
            {
                diamondElement[i].SetActive(true);
            }
            scrollFake0.gameObject.SetActive(false);
            scrollFake1.gameObject.SetActive(false);
            scrollFake2.gameObject.SetActive(false);
            _btnQuay.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            _btnTuQuay.transform.GetChild(0).gameObject.SetActive(false);
            _btnQuay.GetComponent<Button>().enabled = true;

            _btnDongDatCuoc.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            _btnDongDatCuoc.GetComponent<Button>().enabled = true;
        }
        else
        {
            // Setting isXong false stops Update from sending another request until the coroutine
            // sets it back to true.
            isXong = false;
            lstReceiveChoiceLines.Clear();
            lstWinSlot.Clear();

            // The spin button is dimmed (alpha 90 of 255) and disabled while the request and
            // animation run. The spin coroutines restore it when they finish.
            _btnQuay.GetComponent<Image>().color = new Color32(255, 255, 255, 90);
            _btnQuay.GetComponent<Button>().enabled = false;
            _btnTuQuay.GetComponent<Button>().enabled = true;
            _btnDongDatCuoc.GetComponent<Button>().enabled = false;
            for (int i = 0; i < diamondElement.Count; i++)
            {
                diamondElement[i].transform.localScale = Vector3.one;
                diamondElement[i].transform.rotation = Quaternion.identity;

            }

            var doc = new Dictionary<string, object>();
            doc.Add("gameType", gameType);
            doc.Add("roomId", roomID);
            doc.Add("roomType", roomType);
            // The list object itself is passed to the send call.
            doc.Add("choiceLines", lstChoiceLines);

            Managers.instance.ClientSendEventToServer("mini_kim_cuong_start", doc);
        }


    }

    /// <summary>
    /// Toggles line index in both button sets and adds it to or removes it from lstChoiceLines.
    /// Indices outside the lists change nothing but the label.
    /// </summary>
    public void Click(int index)
    {
        for (int i = 0; i < btnDuongElement.Count; i++)
        {
            if (i == index)
            {
                if (btnDuongElement[i].GetComponent<InfoNumberElement>().isChoice)
                {
                    btnDuongElement[i].GetComponent<InfoNumberElement>().isChoice = false;
                    btnDuongElement[i].GetComponent<InfoNumberElement>().Click();
                    // Scans the whole list and removes each entry equal to index.
                    for (int j = 0; j < lstChoiceLines.Count; j++)
                    {
                        if (lstChoiceLines[j] == index)
                        {
                            lstChoiceLines.RemoveAt(j);
                        }
                    }
                }
                else
                {
                    btnDuongElement[i].GetComponent<InfoNumberElement>().isChoice = true;
                    btnDuongElement[i].GetComponent<InfoNumberElement>().Click();
                    lstChoiceLines.Add(index);
                }

            }
        }

        // Flips the panel copy's isChoice value on its own. It stays matched only while both sets
        // started with the same value for this index.
        for (int i = 0; i < panelButtonDongDatCuocElement.Count; i++)
        {
            if (i == index)
            {
                if (panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().isChoice)
                {
                    panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().isChoice = false;
                    panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().Click();
                }
                else
                {
                    panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().isChoice = true;
                    panelButtonDongDatCuocElement[i].GetComponent<InfoNumberElement>().Click();
                }
            }
        }

        // Writes the new count to the button label, with no " DÒNG" suffix.
        _btnDongDatCuoc.transform.GetChild(0).GetComponent<Text>().text = lstChoiceLines.Count + string.Empty;
    }

    /// <summary>
    /// Refreshes the jackpot text every frame, then runs the auto-spin timer.
    /// </summary>
    void Update()
    {
        if (txtHu != null)
        {
            txtHu.text = _toPrettyString(moneyHu);
        }

        // Nothing is scheduled unless auto-spin or fast mode is on.
        if (isTuQuay == false && isQuayNhanh == false)
        {
            return;
        }
        // The timer counts down only between spins, while isXong is true.
        if (isTuQuay == true && isXong == true)
        {
            timer -= Time.deltaTime;
            // On the first pass after enabling, the timer is zeroed so the next frame's
            // subtraction makes it negative and a spin fires at once. Later spins wait the 2
            // seconds set below.
            if (dem == 0) { timer = 0; dem++; }
            else if (timer < 0)
            {
                btnQuay();
                // The coroutine sets isXong true before its 1.8 second pause, so this 2 second
                // delay ends about 0.2 seconds after the win display is cleared.
                timer = 2f;
            }
        }
        else if (isTuQuay == true && isQuayNhanh == true && isXong == true)
        {
            Debug.Log("QuayNhanh");
            timer -= Time.deltaTime;
            if (dem == 0) { timer = 0; dem++; }
            else if (timer < 0)
            {
                btnQuay();
                timer = 1f;
            }

        }



    }
    /// <summary>
    /// Toggles auto-spin. While it is on, the manual spin button stays dimmed and disabled, and
    /// Update issues the spins.
    /// </summary>
    public void btnTuQuay()
    {
        isTuQuay = !isTuQuay;
        if (isTuQuay)
        {
            // Turning auto-spin on clears fast mode, but does not change the fast-mode button's
            // indicator.
            isQuayNhanh = false;
            _btnTuQuay.transform.GetChild(0).gameObject.SetActive(true);
            _btnQuay.GetComponent<Image>().color = new Color32(255, 255, 255, 90);
            _btnQuay.GetComponent<Button>().enabled = false;
        }
        else
        {
            // Resetting dem makes the next enable spin immediately instead of waiting out the
            // timer.
            dem = 0;
            _btnTuQuay.transform.GetChild(0).gameObject.SetActive(false);
            _btnQuay.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            _btnQuay.GetComponent<Button>().enabled = true;
        }
    }

    /// <summary>
    /// Toggles fast mode, which makes OnGameStart run QuayNhanh instead of Quay, and shows or hides
    /// the button's indicator.
    /// </summary>
    public void btnQuayNhanh()
    {
        isQuayNhanh = !isQuayNhanh;
        if (isQuayNhanh)
        {
            countdownQuay = 100;
            stopScroll_0 = 70;
            stopScroll_1 = 40;
            stopScroll_2 = 10;
            _btnQuayNhanh.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            countdownQuay = 50;
            stopScroll_0 = 40;
            stopScroll_1 = 20;
            stopScroll_2 = 10;
            _btnQuayNhanh.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void btnDongDatCuoc()
    {
        panelDongDatCuoc.SetActive(true);
    }

    public void btnHistory()
    {

        getKimCuongPlayHistory(null);
    }

    /// <summary>
    /// Requests play history. With a userId it asks for that user in roomType 0; with null it asks
    /// using the current roomType.
    /// </summary>
    public void getKimCuongPlayHistory(string userId)
    {

        Dictionary<string, object> doc = new Dictionary<string, object>();
        if (userId != null)
        {
            doc.Add("userId", userId);
            doc.Add("roomType", 0);
        }
        else
        {
            doc.Add("roomType", roomType);
        }
        Managers.instance.ClientSendEventToServer("mini_kim_cuong_play_history", doc);


        // Shows the loading panel until OnGamePlayHistory removes it.
        UIManager.Instance.ActiveObject(UIManager.Instance.panelLoading);
        GameManager.instance.panelHistoryKimCuong.SetActive(true);
    }

    public void btnHelp()
    {
        panelHelp.SetActive(true);
    }

    /// <summary>
    /// Hides any panel passed in. Only the panel named "PanelKimCuong" also leaves the room, stops
    /// running spin coroutines and turns auto-spin off.
    /// </summary>
    public void Close(GameObject obj)
    {
        obj.SetActive(false);
        // The match is on the GameObject's name, so renaming that panel changes this behavior.
        if (obj.name == "PanelKimCuong")
        {
            Dictionary<string, object> doc = new Dictionary<string, object>();
            Managers.instance.ClientSendEventToServer("mini_kim_cuong_leave_room", doc);
            StopAllCoroutines();
            isTuQuay = false;
        }
    }
    /// <summary>
    /// Empties and hides every pooled history row. Rows are kept for reuse, not destroyed.
    /// </summary>
    public void ClearHistory()
    {
        for (int i = 0; i < lstSlotHistoryElement.Count; i++)
        {
            lstSlotHistoryElement[i].GetComponent<HistoryElement>().Clear();
            lstSlotHistoryElement[i].SetActive(false);
        }
    }



    /// <summary>
    /// Normal-speed spin animation, counted in frames: the loop yields once per frame. Column 0
    /// stops once the count reaches 70 (after 30 frames), column 1 at 40 (60 frames) and column 2
    /// at 10 (90 frames).
    /// </summary>
    private IEnumerator Quay(float countdownValue = 100)
    {

        scrollFake0.gameObject.SetActive(true);
        scrollFake1.gameObject.SetActive(true);
        scrollFake2.gameObject.SetActive(true);


        // currCountdownValue is a shared field, so only one spin coroutine should run at a time.
        currCountdownValue = countdownValue;
        while (currCountdownValue > 0)
        {

            if (isScroll_0 == 0)
            {
                if (scrollFake0.verticalNormalizedPosition > 0)
                {
                    // The position falls by 1.5 times the frame time and wraps to 1 at 0. At 60
                    // fps that is 0.025 per frame, about 40 frames for a full pass.
                    scrollFake0.verticalNormalizedPosition -= Time.deltaTime * 1.5f;
                }
                else
                {
                    scrollFake0.verticalNormalizedPosition = 1;
                }
            }
            else
            {
                if (scrollFake0.gameObject.activeSelf == true)
                {
                    scrollFake0.gameObject.SetActive(false);
                }
                // Once column 0 has stopped, its scroll view is hidden and symbols 0, 3 and 6 are
                // shown with the sprites OnGameStart assigned.
                for (int i = 0; i <= 6; i = i + 3)
                {
                    diamondElement[i].SetActive(true);
                }
            }



            if (isScroll_1 == 0)
            {
                if (scrollFake1.verticalNormalizedPosition > 0)
                {
                    scrollFake1.verticalNormalizedPosition -= Time.deltaTime * 1.5f;
                }
                else
                {
                    scrollFake1.verticalNormalizedPosition = 1;
                }
            }
            else
            {
                if (scrollFake1.gameObject.activeSelf == true)
                {
                    scrollFake1.gameObject.SetActive(false);
                }
                for (int i = 1; i <= 7; i = i + 3)
                {
                    diamondElement[i].SetActive(true);
                }
            }


            if (isScroll_2 == 0)
            {
                if (scrollFake2.verticalNormalizedPosition > 0)
                {
                    scrollFake2.verticalNormalizedPosition -= Time.deltaTime * 1.5f;
                }
                else
                {
                    scrollFake2.verticalNormalizedPosition = 1;
                }
            }
            else
            {
                if (scrollFake2.gameObject.activeSelf == true)
                {
                    scrollFake2.gameObject.SetActive(false);
                }
                for (int i = 2; i <= 8; i = i + 3)
                {
                    diamondElement[i].SetActive(true);
                }

            }
            // One iteration per frame; the stop flags are set after the count decreases, so a
            // column stops on the frame after its threshold is reached.
            yield return new WaitForEndOfFrame();
            currCountdownValue--;
            // These stop checks run after each decrement. Once a column's threshold is passed, its
            // flag stays 1 until the reset after the loop.
            if (currCountdownValue <= 10)
            {
                isScroll_2 = 1;
            }
            if (currCountdownValue <= 40)
            {
                isScroll_1 = 1;
            }
            if (currCountdownValue <= 70)
            {
                isScroll_0 = 1;
            }
        }


        // Highlights each winning line; each index must be a valid btnDuongElement index.
        for (int i = 0; i < lstReceiveChoiceLines.Count; i++)
        {
            btnDuongElement[lstReceiveChoiceLines[i]].transform.GetChild(1).gameObject.SetActive(true);
        }
        // Entry i applies to diamondElement[i], so winSlot must not be longer than diamondElement.
        for (int i = 0; i < lstWinSlot.Count; i++)
        {
            if (lstWinSlot[i] == "true")
            {
                diamondElement[i].GetComponent<Animator>().Play("KimCuong");
            }
        }


        isScroll_0 = 0;
        isScroll_1 = 0;
        isScroll_2 = 0;

        // During auto-spin the spin button stays dimmed, but it is still enabled just below.
        if (isTuQuay == false)
        {
            _btnQuay.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        _btnTuQuay.GetComponent<Button>().enabled = true;
        _btnQuay.GetComponent<Button>().enabled = true;
        _btnDongDatCuoc.GetComponent<Button>().enabled = true;
        // Marks the spin finished, which lets Update start its next auto-spin countdown.
        isXong = true;

        // Shown only for a nonzero win, as "+" followed by the plain number, for example "+2500".
        if (moneyWin != 0)
        {
            txtMoneyWin.text = "+" + moneyWin.ToString();
            txtMoneyWin.gameObject.SetActive(true);
            txtMoneyWin.GetComponent<Animator>().Play("moneyWinKimCuong");
        }
        // A result of 1 plays the jackpot animation. Nothing later in this coroutine hides imgNoHu
        // again.
        if (result == 1)
        {
            imgNoHu.SetActive(true);
            imgNoHu.GetComponent<Animator>().Play("NoHuKimCuong");
        }

        // Win effects stay up for 1.8 seconds. Then the highlights and win animations are cleared
        // and each symbol's scale and rotation are reset.
        yield return new WaitForSeconds(1.8f);
        for (int i = 0; i < btnDuongElement.Count; i++)
        {
            btnDuongElement[i].transform.GetChild(1).gameObject.SetActive(false);
        }
        for (int i = 0; i < lstWinSlot.Count; i++)
        {
            if (lstWinSlot[i] == "true")
            {
                diamondElement[i].GetComponent<Animator>().Play("default");
            }
        }

        txtMoneyWin.gameObject.SetActive(false);
        for (int i = 0; i < diamondElement.Count; i++)
        {
            diamondElement[i].transform.localScale = Vector3.one;
            diamondElement[i].transform.rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Fast version of Quay with the same flow over 50 frames. Column 0 stops at 35 (after 15
    /// frames), column 1 at 20 (30 frames) and column 2 at 10 (40 frames).
    /// </summary>
    private IEnumerator QuayNhanh(float countdownValue = 50)
    {

        scrollFake0.gameObject.SetActive(true);
        scrollFake1.gameObject.SetActive(true);
        scrollFake2.gameObject.SetActive(true);


        // Shares currCountdownValue and the isScroll flags with Quay.
        currCountdownValue = countdownValue;
        while (currCountdownValue > 0)
        {

            if (isScroll_0 == 0)
            {
                if (scrollFake0.verticalNormalizedPosition > 0)
                {
                    scrollFake0.verticalNormalizedPosition -= Time.deltaTime * 1.5f;
                }
                else
                {
                    scrollFake0.verticalNormalizedPosition = 1;
                }
            }
            else
            {
                if (scrollFake0.gameObject.activeSelf == true)
                {
                    scrollFake0.gameObject.SetActive(false);
                }
                for (int i = 0; i <= 6; i = i + 3)
                {
                    diamondElement[i].SetActive(true);
                }
            }



            if (isScroll_1 == 0)
            {
                if (scrollFake1.verticalNormalizedPosition > 0)
                {
                    scrollFake1.verticalNormalizedPosition -= Time.deltaTime * 1.5f;
                }
                else
                {
                    scrollFake1.verticalNormalizedPosition = 1;
                }
            }
            else
            {
                if (scrollFake1.gameObject.activeSelf == true)
                {
                    scrollFake1.gameObject.SetActive(false);
                }
                for (int i = 1; i <= 7; i = i + 3)
                {
                    diamondElement[i].SetActive(true);
                }
            }


            if (isScroll_2 == 0)
            {
                if (scrollFake2.verticalNormalizedPosition > 0)
                {
                    scrollFake2.verticalNormalizedPosition -= Time.deltaTime * 1.5f;
                }
                else
                {
                    scrollFake2.verticalNormalizedPosition = 1;
                }
            }
            else
            {
                if (scrollFake2.gameObject.activeSelf == true)
                {
                    scrollFake2.gameObject.SetActive(false);
                }
                for (int i = 2; i <= 8; i = i + 3)
                {
                    diamondElement[i].SetActive(true);
                }

            }
            // Each iteration is still one frame; only the count and thresholds differ from Quay.
            yield return new WaitForEndOfFrame();
            currCountdownValue--;
            // Thresholds 10, 20 and 35 against a start of 50.
            if (currCountdownValue <= 10)
            {
                isScroll_2 = 1;
            }
            if (currCountdownValue <= 20)
            {
                isScroll_1 = 1;
            }
            if (currCountdownValue <= 35)
            {
                isScroll_0 = 1;
            }
        }


        for (int i = 0; i < lstReceiveChoiceLines.Count; i++)
        {
            btnDuongElement[lstReceiveChoiceLines[i]].transform.GetChild(1).gameObject.SetActive(true);
        }
        for (int i = 0; i < lstWinSlot.Count; i++)
        {
            if (lstWinSlot[i] == "true")
            {
                diamondElement[i].GetComponent<Animator>().Play("KimCuong");
            }
        }


        isScroll_0 = 0;
        isScroll_1 = 0;
        isScroll_2 = 0;

        if (isTuQuay == false)
        {
            _btnQuay.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        _btnTuQuay.GetComponent<Button>().enabled = true;
        _btnQuay.GetComponent<Button>().enabled = true;
        _btnDongDatCuoc.GetComponent<Button>().enabled = true;
        isXong = true;

        if (moneyWin != 0)
        {
            txtMoneyWin.text = "+" + moneyWin.ToString();
            txtMoneyWin.gameObject.SetActive(true);
            txtMoneyWin.GetComponent<Animator>().Play("moneyWinKimCuong");
        }
        if (result == 1)
        {
            imgNoHu.SetActive(true);
            imgNoHu.GetComponent<Animator>().Play("NoHuKimCuong");
        }

        // The same 1.8 second hold as Quay before the win display is cleared.
        yield return new WaitForSeconds(1.8f);
        for (int i = 0; i < btnDuongElement.Count; i++)
        {
            btnDuongElement[i].transform.GetChild(1).gameObject.SetActive(false);
        }
        for (int i = 0; i < lstWinSlot.Count; i++)
        {
            if (lstWinSlot[i] == "true")
            {
                diamondElement[i].GetComponent<Animator>().Play("default");
            }
        }

        txtMoneyWin.gameObject.SetActive(false);
        for (int i = 0; i < diamondElement.Count; i++)
        {
            diamondElement[i].transform.localScale = Vector3.one;
            diamondElement[i].transform.rotation = Quaternion.identity;
        }

    }

    /// <summary>
    /// Shows a panel by moving its RectTransform to posEnable; the panel's active state is not
    /// changed.
    /// </summary>
    private void ActiveObject(GameObject _g)
    {
        _g.GetComponent<RectTransform>().localPosition = posEnable;
    }

    /// <summary>
    /// Hides a panel by moving it to posDisable, 2000 units up, while leaving it active.
    /// </summary>
    private void DeActiveObject(GameObject _g)
    {
        _g.GetComponent<RectTransform>().localPosition = posDisable;
    }
}
