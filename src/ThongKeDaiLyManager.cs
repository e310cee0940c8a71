/*
 * A singleton panel that asks the socket server for an agency's diamond-transfer statistics and
 * lists the results. _OpenPanel stores the nickname and sends a request through _GetData, and the
 * time-group click handlers resend it with another grouping. Awake registers GET_THONG_KE_AGENCY
 * for the reply. That handler clears the old rows, hides the loading panel, and either builds one
 * row per entry or shows the server's message in the dialog. Requests are ignored until _OpenPanel
 * has set a nickname.
 */
using System.Collections.Generic;
using UnityEngine;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class ThongKeDaiLyManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to run Awake is stored here. Later instances still register their
    /// own reply listener.
    /// </summary>
    public static ThongKeDaiLyManager instance;

    [SerializeField] private GameObject thongKeDaiLyPanel;
    [SerializeField] private GameObject content;
    [SerializeField] private GameObject itemThongKePanel;

    [SerializeField] public GameObject thongKeScrollView;

    [SerializeField]
    private UnityEngine.UI.Text nicknameText;
    [SerializeField]
    private UnityEngine.UI.Text timeGroupText;

    private string nickname;

    /// <summary>
    /// This grouping is used by _OpenPanel, and _GetData overwrites it, so reopening the panel
    /// repeats the last grouping that was chosen.
    /// </summary>
    private string group = "week";
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // The listener is registered once in Awake, so replies are handled even while the panel is
        // closed.
        Managers.Instance.ClientListenEventFromServer("get_thong_ke_agency", GET_THONG_KE_AGENCY);
    }

    public void _ClosePanel()
    {
        thongKeDaiLyPanel.SetActive(false);
    }

    public void _OpenPanel(string nickname)
    {
        // The stored "usertype" must be integer text, otherwise int.Parse throws before the panel
        // opens. Type 1 also shows the agency panel and requests the agency list.
        if(int.Parse(PlayerPrefs.GetString("usertype")) == 1)
        {
            GameManager.instance.panelAgency.SetActive(true);

            Managers.instance.ClientSendNoEvent("get_list_agency");
        }
        else
        {
            GameManager.instance.panelAgency.SetActive(false);
        }
        this.nickname = nickname;
        thongKeDaiLyPanel.SetActive(true);
        nicknameText.text = nickname;
        _GetData(group);
    }

    public void _MinuteClick()
    {
        timeGroupText.text = "Minute";
        _GetData("minute");
    }
    public void _HourClick()
    {
        timeGroupText.text = "Hour";
        _GetData("hour");
    }

    public void _DayClick()
    {
        timeGroupText.text = "Day";
        _GetData("day");
    }
    
    public void _WeekClick()
    {
        timeGroupText.text = "Week";
        _GetData("week");
    }

    public void _MonthClick()
    {
        timeGroupText.text = "Month";
        _GetData("month");
    }

    public void _GetData(string group)
    {
        // Before _OpenPanel runs, nickname is null, so the click handlers change the label but
        // send nothing.
        if (nickname == null)
        {
            return;
        }
        this.group = group;
        // The loading overlay stays up until GET_THONG_KE_AGENCY hides it, so it remains if no
        // reply arrives.
        UIManager.Instance.ActiveObject(UIManager.Instance.panelLoading);
        Dictionary<string, object> pRequest = new Dictionary<string, object>();
        // The request always sends moneyType 0, together with the grouping and the stored
        // nickname.
        pRequest.Add("moneyType", 0);
        pRequest.Add("group", group);
        pRequest.Add("nickname", nickname);
        Managers.Instance.ClientSendEventToServer("get_thong_ke_agency", pRequest);
    }

    private void GET_THONG_KE_AGENCY(Socket socket, Packet packet, params object[] args)
    {
        if(content.transform.childCount > 0)
        {
            // Destroy takes effect after the current frame, so childCount stays the same during
            // the loop and each old row is visited.
            for(int i = 0; i < content.transform.childCount; i++)
            {
                Destroy(content.transform.GetChild(i).gameObject);
            }
        }
        UIManager.Instance.DeActiveObject(UIManager.Instance.panelLoading);
        JSONNode data = SimpleJSON.JSON.Parse(packet.ToString());
        if(data != null)
        {
            Debug.Log(data);
        }
        // The status and the data are read from the second element of the parsed packet, and
        // status 0 means success.
        int status = data[1]["status"].AsInt;
        if (status == 0)
        {
            if (data[1]["agencyTransferDiamondInfos"].Count == 0)
            {
                // An empty list leaves the content cleared with no rows.
                return;
            }
            for (int i = 0; i < data[1]["agencyTransferDiamondInfos"].Count; i++)
            {
                GameObject item = Instantiate(itemThongKePanel);
                item.transform.SetParent(content.transform);
                item.transform.localScale = Vector3.one;
                string time = data[1]["agencyTransferDiamondInfos"][i]["time"];
                Debug.Log("IN RA O DAY = " + time);
                item.transform.Find("timeText").GetComponent<UnityEngine.UI.Text>().text = time;
                item.transform.Find("diamondText").GetComponent<UnityEngine.UI.Text>().text = GameManager.instance._toPrettyString(data[1]["agencyTransferDiamondInfos"][i]["diamond"].AsLong);
                // Rows alternate by index: 0 and 2 are transparent and 1 and 3 are opaque white,
                // which gives striping.
                if(i%2 == 0)
                {
                    item.GetComponent<UnityEngine.UI.Image>().color = new Color32(255, 255, 255, 0);
                }
                else
                {
                    item.GetComponent<UnityEngine.UI.Image>().color = new Color32(255, 255, 255, 255);
                }
            }
        }
        else
        {
            // Any nonzero status shows the dialog with the server's message text instead of
            // building rows.
            UIManager.Instance.ActiveObject(UIManager.Instance.panelDialog);
            UIManager.Instance.txtLog.text = data[1]["message"];
        }
    }
}
