/*
 * Keeps one Socket.IO connection that survives scene loads, and shows a reconnecting overlay while
 * the device is offline or the socket disconnects. Awake keeps a single instance. Start writes
 * default preferences for any missing key, builds the URL from them and connects. ConnectServer
 * closes any previous manager, creates a new one, registers the connect, disconnect and error
 * handlers, and opens it. FixedUpdate polls connectivity each step: it creates the overlay copy
 * when offline and hides it once the manager reports Open. Other classes subscribe and emit
 * through the wrapper methods, which act on the current Socket, so ConnectServer must have run
 * first.
 */
using System.Collections.Generic;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.Transports;
using UnityEngine;

public class Managers : MonoBehaviour {
    private Socket Socket;

    public static Managers instance;
    public GameObject LogIn;
    public GameObject panelReconnecting;
    string linkServer;
    public static Managers Instance
    {
        get
        {
            if (instance == null)
            {
                // A lazy scene lookup covers access before this object's Awake has set the field.
                instance = GameObject.FindObjectOfType<Managers>();
            }

            return instance;
        }
    }
    
    private SocketOptions options = new SocketOptions();
    private List<string> onSocketList = new List<string>();

    private void Awake()
    {
        // Only 1 instance can be on the scene at most
        if (instance != null && instance.GetInstanceID() != GetInstanceID())
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start () {

        if (!PlayerPrefs.HasKey("http")) {
            PlayerPrefs.SetString ("http", "https");
        }

        if (!PlayerPrefs.HasKey ("server")) {
            PlayerPrefs.SetString ("server", "api.gameserver.example");
        }

        if (!PlayerPrefs.HasKey ("port")) {
            PlayerPrefs.SetString ("port", "443");
        }

        linkServer = PlayerPrefs.GetString ("http") + "://" + PlayerPrefs.GetString ("server") + ":" + PlayerPrefs.GetString ("port") + "/api-gateway/";

        if (linkServer == null || linkServer == string.Empty || linkServer == " ") {
            linkServer = "https://api.gameserver.example:443/api-gateway/";
        }

        if (LogIn==null) {
            LogIn = GameObject.Find("LogIn").gameObject;
        }

        if (panelReconnecting == null) {
            panelReconnecting = GameObject.Find ("Reconnecting").gameObject;
        }

        Debug.Log (linkServer);
          ConnectServer (linkServer);
        // At launch the original panel is shown directly, while FixedUpdate works with a separate
        // copy.
        if (InternetConnection.InternetActive () == false) {
            panelReconnecting.SetActive (true);
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void FixedUpdate () {
        if (InternetConnection.InternetActive () == false) {

            // The copy is created under the Canvas only once and then reused, and
            // ShowPanelReconnecting shares the same field.
            if (panelReconnectingCopy == null) {
                panelReconnectingCopy = Instantiate (panelReconnecting, Vector3.zero, Quaternion.identity,
                    GameObject.Find ("Canvas").gameObject.transform);
                panelReconnectingCopy.GetComponent<RectTransform> ().localPosition = Vector3.zero;
                panelReconnectingCopy.SetActive (true);
            }
        } else if (manager != null && manager.State.Equals (SocketManager.States.Open)) {
            HidePanelReconnecting ();
        }
    }

    public void OnApplicationQuit () {
        Socket.Disconnect ();
    }

    public SocketManager manager;
    private GameObject panelReconnectingCopy;

    public void ConnectServer(string _s)
    {
        Debug.Log ("ConnectServer");
        if (manager != null) {
            manager.Close ();
        }
        // The same options object is reused for every manager, and ConnectWith is set on it before
        // Open is called.
        manager = new SocketManager (new System.Uri (_s), options);
        Socket = manager.Socket;

        onSocketList = new List<string> ();
        
        options.ConnectWith = TransportTypes.WebSocket;

        // Handlers go on the new manager's socket each time, because the earlier socket belongs to
        // the closed manager.
        Socket.On (SocketIOEventTypes.Connect, OnConnected);
        Socket.On (SocketIOEventTypes.Disconnect, OnServerDisconnect);
        Socket.On (SocketIOEventTypes.Error, OnError);

        // Start connecting to the server
        manager.Open ();
    }

    void ShowPanelReconnecting () {
        if (panelReconnectingCopy != null) {
            panelReconnectingCopy.SetActive (true);
        } else {
            panelReconnectingCopy = Instantiate (panelReconnecting, Vector3.zero, Quaternion.identity,
                GameObject.Find ("Canvas").gameObject.transform);
            panelReconnectingCopy.GetComponent<RectTransform> ().localPosition = Vector3.zero;
            panelReconnectingCopy.SetActive (true);
        }
    }
    void HidePanelReconnecting () {
        if (panelReconnectingCopy != null) {
            // Both the original panel and the copy are hidden, but only after a copy exists.
            panelReconnecting.SetActive (false);
            panelReconnectingCopy.SetActive (false);
        }
    }

    /// <summary>
    /// Called when our connected to the server.
    /// See: http://socket.io/docs/server-api/#event-connect
    /// </summary>
    void OnConnected(Socket socket, Packet packet, params object[] args)
    {
        HidePanelReconnecting ();
        Debug.Log("Conected !!!");
        Debug.Log (manager.State);
        if (LogIn != null)
        {
            // Login listeners are registered again after every connect.
            LogIn.GetComponent<LogIn> ().LoginListener ();
        }
        // When LogInStatus is 1, the stored token is sent as login_token on each connect.
        if (PlayerPrefs.GetInt ("LogInStatus") == 1) {
            
            Dictionary<string, object> data = new Dictionary<string, object> ();
            data.Add ("token", PlayerPrefs.GetString ("token"));
            ClientSendEventToServer ("login_token", data);
        }
    }

    void OnReconnect(Socket socket, Packet packet, params object[] args)
    {
        HidePanelReconnecting ();
        Debug.Log("Reconected !!!");
       
    }

    /// <summary>
    /// Called when the client disconnected from the server.
    /// See: http://socket.io/docs/server-api/#event-disconnect
    /// </summary>
    void OnServerDisconnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Disconnected !!!");
        // This reuses the existing overlay copy or creates it under the Canvas.
        ShowPanelReconnecting ();
    }

    /// <summary>
    /// Called when an error occurs on client side.
    /// </summary>
    void OnError(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Error !!!");
        Debug.Log (manager.State);
    }


    public void ClientListenEventFromServer(string e, SocketIOCallback c)
    {
        
        // Off removes every callback for the event first, so the new callback replaces earlier
        // ones instead of adding a duplicate when a screen subscribes again.
        Socket.Off(e);
        Socket.On(e, c);
    }
    public void ClientListenEventFromServer_Once(string e, SocketIOCallback c)
    {
        // The callback is removed after its first call.
        Socket.Once(e, c);
    }
    public void ClientListenEventFromServer_OffCallback(string e, SocketIOCallback c)
    {
        // Only this callback is removed, and others on the same event remain.
        Socket.Off(e, c);
    }
    public void ClientListenEventFromServer_Off(string e)
    {

        Socket.Off(e);
    }
	public void ClientSendEventToServer(string e, Dictionary<string, object> d) {
        // Wrapping the dictionary in a one-element array sends it as a single event argument.
        Socket.Emit( e, new Dictionary<string, object>[] { d } );
	}
    public void ClientSendNoEvent(string e)
    {
        // Emits the event with no payload.
        Socket.Emit (e);
    }

}
