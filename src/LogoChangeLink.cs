/*
 * A hidden long press opens a panel for choosing the server host, port and scheme, and the choice
 * is applied by reconnecting. Down and Up set a flag that FixedUpdate checks; FixedUpdate counts
 * while the mouse button is held and, on release, opens the panel if the count reached the
 * threshold. The panel is filled from saved preferences, and the preset buttons only fill the
 * fields. btnChuyenServer checks the address, saves it and reconnects through
 * Managers.Instance.ConnectServer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LogoChangeLink : MonoBehaviour {
    private float _time;
    public InputField txtTenServer;
    public InputField txtPortServer;
    public GameObject panelChangeLink;
    bool isEnablePanel;
    bool isClick;
    string httpORhttps = "https";

    void Start () {
	}

	void FixedUpdate () {
        if (isClick == true && InternetConnection.InternetActive () == true) {
            if (Input.GetMouseButton (0)) {
                // Each fixed step with the button held adds 0.01, so the 0.5 threshold needs 50
                // held steps.
                _time += 0.01f;
            }

            // The isEnablePanel check stops the panel from reopening while it is already shown.
            if (Input.GetMouseButtonUp (0) && isEnablePanel == false) {
                Debug.Log (_time);
                if (_time >= 0.5f) {
                    isEnablePanel = true;
                    EnablePanelSelectLink ();
                }
                // The count resets on every release, so short taps never add up to a long press.
                _time = 0;
            }
        }
    }

    public void Down () {
        isClick = true;
    }

    public void Up () {
        isClick = false;
    }

    void EnablePanelSelectLink () {
        isEnablePanel = true;
        panelChangeLink.SetActive (true);
        txtTenServer.text = PlayerPrefs.GetString ("server");
        txtPortServer.text = PlayerPrefs.GetString ("port");
        httpORhttps = PlayerPrefs.GetString ("http");
    }

    public void btnBack () {
        panelChangeLink.SetActive (false);
        isEnablePanel = false;
    }

    public void btnServerVip86 () {
        txtTenServer.text = "api.gameserver.example";
        txtPortServer.text = "443";
    }

    public void btnServer2 () {
        txtTenServer.text = "192.168.1.44";
        txtPortServer.text = "9999";
    }

    public void btnServer3 () {
        txtTenServer.text = "192.168.1.6";
        txtPortServer.text = "9999";
    }

    /// <summary>
    /// Clears the host so it can be typed in, while the port field is still set.
    /// </summary>
    public void btnServerOther () {
        txtTenServer.text = string.Empty;
        txtPortServer.text = "9999";
    }

    public void Http () {
        httpORhttps = "http";
    }

    public void Http_s () {
        httpORhttps = "https";
    }

    public void btnChuyenServer () {
        // Values are trimmed before saving, and the URL is built from the saved values. An address
        // that does not parse is not saved, and the current connection stays.
        if (!System.Uri.TryCreate (httpORhttps + "://" + txtTenServer.text.Trim () + ":" + txtPortServer.text.Trim () + "/api-gateway/", System.UriKind.Absolute, out _)) {
            return;
        }
        PlayerPrefs.SetString ("server", txtTenServer.text.Trim ());
        PlayerPrefs.SetString ("port", txtPortServer.text.Trim ());
        PlayerPrefs.SetString ("http", httpORhttps);
        // The URL is rebuilt from the saved preferences in the same form Managers.Start uses, so
        // the next launch connects to the same address.
        Managers.Instance.ConnectServer (httpORhttps + "://" + PlayerPrefs.GetString ("server") + ":" + PlayerPrefs.GetString ("port") + "/api-gateway/");

        // Clearing isEnablePanel together with hiding the panel lets a later long press open it
        // again.
        if (panelChangeLink.activeSelf == true) {
            panelChangeLink.SetActive (false);
            isEnablePanel = false;
        }
    }
}
