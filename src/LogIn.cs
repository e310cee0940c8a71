/*
 * Runs the sign-in screen: account login, registration, Facebook login, first-time nickname entry
 * and a two-step password reset, all sent through Managers to a Socket.IO server. Button handlers
 * read the input fields, send an event with a parameter dictionary and usually show a loading
 * panel. The server's reply arrives in an On... handler attached by ListenServer, which parses the
 * packet as JSON, reads index 1 as the payload, treats status 0 as success, then moves panels or
 * loads scene 1. Most panels are shown and hidden by moving their RectTransform on or off screen
 * rather than deactivating them. PlayerPrefs carries the saved username, the token and the
 * LogInStatus flag that decides whether the main panel appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;

using BestHTTP;
using BestHTTP.SocketIO;

using Facebook.Unity;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LogIn : MonoBehaviour
{
	/// <summary>
	/// Copy of the LogInStatus pref taken in LoginListener. CheckLogIn reads it one frame later,
	/// and 1 hides the main panel.
	/// </summary>
	private int LoginStatus;
	public Image imgCapcha;
	public GameObject panelMain;
	[Header("QuenMK")]
	public InputField txtQuenMK_userName;
	public GameObject panelQuenMK;
	public GameObject panelNhapCode_QuenMK;
	public InputField txtNhapCode_QuenMK;
	public InputField txtNhapPass_QuenMK;
	public InputField txtNhapPass_QuenMK_NhapLai;
	public GameObject panelDialog;
	public Text txtDiaLog;

	/// <summary>
	/// Status of the latest login reply; 0 means success and anything else takes the error branch
	/// of OnLogIn.
	/// </summary>
	private int _statusLogin;
	private int countReLogin = 0;

	public GameObject panelLoadAutoLogin;

	/// <summary>
	/// btnNhapTen rejects a nickname that contains any of these characters anywhere.
	/// </summary>
	private char[] badChars = { '[', ']', '{', '}', '!', '@', '#', '$', '%', '.', '&', '*', '(', ')' };
	/// <summary>
	/// Main, login and register panels are shown by moving them to posEnable and hidden at
	/// posDisable, so they stay active while out of view. Other panels use Vector3.zero to show and
	/// a y of 2000 or 3000 to hide.
	/// </summary>
	private Vector3 posEnable = new Vector3(525f, 0, 0);
	private Vector3 posDisable = new Vector3(1000, 2000, 0);

	[Header("LogIn")]
	public InputField txtTenDN;
	public InputField txtMatKhau;
	public InputField txtCapcha;

	[Header("Register")]
	/*---------------Đăng ký--------------*/
	public InputField txtTenDN_DK;
	public InputField txtMatKhau_DK;
	public InputField txtNhapLaiMK_DK;

	[Header("Other")]
	/*--------------------------- Move Object ---------------------------- */
	public GameObject panelLogIn;
	public GameObject panelRegister;
	public GameObject panelNhapTen;
	public GameObject buttonBack;
	public GameObject panelLoadingWhenLogIn;
	public Text txtLog;
	public InputField tenNV;
	public Text txtLogNhapTen;

	void Awake()
	{

		// Guarded so that loading this scene again does not call FB.Init a second time.
		if (!FB.IsInitialized)
		{
			// Initialize the Facebook SDK
			FB.Init(FBInitCallback, OnHideUnity);
		}
	}

	/// <summary>
	/// The Facebook SDK calls this when its own UI hides or reveals the game. A timeScale of 0
	/// freezes time-based updates until the game is shown again.
	/// </summary>
	private void OnHideUnity(bool isGameShown)
	{
		if (isGameShown)
		{
			Time.timeScale = 1;
		}
		else
		{
			Time.timeScale = 0;
		}
	}

	private void FBInitCallback()
	{
		if (FB.IsInitialized)
		{
			// Signal an app activation App Event
			FB.ActivateApp();
			Debug.Log("In it Facebook");
		}
		else
		{
			Debug.LogError("Failed to Initialize the Facebook SDK");
		}
	}

	void Start()
	{
		// Drops earlier "register" and "login" handlers before ListenServer below attaches this
		// instance's handlers.
		Managers.Instance.ClientListenEventFromServer_Off("register");
		Managers.Instance.ClientListenEventFromServer_Off("login");

		if (txtLog == null)
		{
			txtLog = GameObject.Find("txtLog").GetComponent<Text>();
		}
		// GetInt returns 0 for a key that was never set. A first run therefore also shows the main
		// panel, prefilled with the last saved username.
		if (PlayerPrefs.GetInt("LogInStatus") == 0)
		{
			panelMain.GetComponent<RectTransform>().localPosition = posEnable;
			txtTenDN.text = PlayerPrefs.GetString("username");
		}
		if (panelLoadingWhenLogIn != null)
		{
			panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 2000, 0);
		}
		panelRegister.GetComponent<RectTransform>().localPosition = posDisable;
		panelLogIn.GetComponent<RectTransform>().localPosition = posDisable;
		// Publishes this object through Managers so other code can reach the login screen.
		Managers.Instance.LogIn = gameObject;
		ListenServer();
	}

	/// <summary>
	/// Attaches this scene's replies to the current socket: on Start, and again on every connect,
	/// since a changed server gets a new socket.
	/// </summary>
	void ListenServer()
	{
		Managers.Instance.ClientListenEventFromServer("login", OnLogIn);
		Managers.Instance.ClientListenEventFromServer("register", OnRegister);
		Managers.Instance.ClientListenEventFromServer("register_nickname", OnRegisterNickname);
		Managers.Instance.ClientListenEventFromServer("system_maintenance_notify", SYSTEM_MAINTENANCE_NOTIFY);
		Managers.Instance.ClientListenEventFromServer("forgot_password", OnForgotPassword);
		Managers.Instance.ClientListenEventFromServer("enter_code_forgot_password", OnEnterCodeForgotPassword);
		Managers.Instance.ClientListenEventFromServer("logout", ProfileUser.OnLogOut);
	}

	void SYSTEM_MAINTENANCE_NOTIFY(Socket socket, Packet packet, params object[] args)
	{
		// The dialog is found by its object name each time. The message goes into the Text on the
		// third child of its first child, and the panel is brought on screen by setting its
		// anchoredPosition to zero.
		var result = JSON.Parse(packet.ToString());
		GameObject panel_Dialog = GameObject.Find("Panel_Dialog");

		if (panel_Dialog != null)
		{
			panel_Dialog.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			panel_Dialog.transform.GetChild(0).GetChild(2).GetComponent<Text>().text = result[1]["message"];
		}

		Debug.Log(result);
	}
	public void closePanel_SYSTEM_MAINTENANCE_NOTIFY()
	{
		GameObject close_panel_Dialog = GameObject.Find("Panel_Dialog");
		if (close_panel_Dialog != null)
		{
			// Undoes SYSTEM_MAINTENANCE_NOTIFY: moves the same dialog 2000 units up and empties
			// the same Text child.
			close_panel_Dialog.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 2000, 0);
			close_panel_Dialog.transform.GetChild(0).GetChild(2).GetComponent<Text>().text = string.Empty;
		}
	}

	public void LoginListener()
    {
		if(panelLoadAutoLogin != null)
        {
			panelLoadAutoLogin.SetActive(true);
		}
		// Token login replies reuse OnLogIn, so they take the same success path as account and
		// Facebook logins.
		Managers.Instance.ClientListenEventFromServer("login_token", OnLogIn);
		ListenServer();

		LoginStatus = PlayerPrefs.GetInt("LogInStatus");
		// The panel shown above is hidden again by CheckLogIn at the end of this frame.
		StartCoroutine(CheckLogIn());
	}

	public IEnumerator DisablePanelDialog()
	{
		// Clears the message 2.5 seconds after a failure path starts this coroutine. If another
		// message is written in the meantime, it is cleared as well.
		yield return new WaitForSeconds(2.5f);
		if (txtLog != null)
		{
			txtLog.text = string.Empty;
		}
	}

	void OnConnected(Socket socket, Packet packet, params object[] args)
	{
		Debug.Log("Conected !!!");
	}

	void OnServerDisconnect(Socket socket, Packet packet, params object[] args)
	{
		Debug.Log("Disconnected !!!");
	}

	void OnRegisterNickname(Socket socket, Packet packet, params object[] args)
	{
		var result = JSON.Parse(packet.ToString());
		Debug.Log(result);
		// On success the gold and diamond values are saved as strings and scene 1 is loaded behind
		// the loading panel. On failure the server message is shown and the typed name is cleared
		// so it can be entered again.
		int status = result[1]["status"].AsInt;

		if (status == 0)
		{
			var info = result[1]["userInfo"];

			PlayerPrefs.SetString("gold", info["gold"]);
			PlayerPrefs.SetString("diamond", info["diamond"]);

            if (panelLoadingWhenLogIn != null)
            {
				panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = Vector3.zero;
			}
			SceneManager.LoadScene(1);
		}
		else
		{
            if (panelLoadingWhenLogIn != null)
            {
				panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 2000, 0);
			}

            if (txtLogNhapTen != null)
            {
				txtLogNhapTen.text = result[1]["message"];
			}
            if (tenNV != null)
            {
				tenNV.text = string.Empty;
			}
		}
	}

	void OnEcho(Socket socket, Packet packet, params object[] args)
	{
		Debug.Log("Echo !!!");
	}

	void OnError(Socket socket, Packet packet, params object[] args)
	{
		Debug.Log("Error !!!");
	}
    void OnLogIn(Socket socket, Packet packet, params object[] args)
	{
		// Shared reply handler for "login" and "login_token". The loading panel is hidden first on
		// every reply, then shown again only if the scene change goes ahead.
		var result = JSON.Parse(packet.ToString());
		Debug.Log(result);
		_statusLogin = result[1]["status"].AsInt;

        if (panelLoadingWhenLogIn != null)
        {
			panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 2000, 0);
		}

		if (_statusLogin == 0)
		{
			var info = result[1]["userInfo"];
			var _appConfig = result[1]["appConfig"];

			// Replaces any token stored earlier, such as the Facebook access token saved by
			// AuthCallback, with the token from the server.
			PlayerPrefs.SetString("token", info["token"]);

			string name = info["nickname"];
			PlayerPrefs.SetInt("userId", info["userId"].AsInt);

			//Singleton
			ProfileUser.Instance.setInfo(info["nickname"], info["userId"], info["token"], info["gold"].AsLong, info["diamond"].AsLong, info["userType"].AsInt, info["auth"].AsInt);

			PlayerPrefs.SetString("gold", info["gold"]);
			PlayerPrefs.SetString("diamond", info["diamond"]);
			PlayerPrefs.SetString("diamondSafe", info["diamondSafe"]);
			PlayerPrefs.SetString("name", info["nickname"]);
			PlayerPrefs.SetString("fanPageLink", _appConfig["fanPageLink"]);
			PlayerPrefs.SetString("messageLink", _appConfig["messageLink"]);
			PlayerPrefs.SetString("phoneNumber", _appConfig["phoneNumber"]);
			PlayerPrefs.SetInt("isShowAgency", _appConfig["isShowAgency"].AsInt);
			PlayerPrefs.SetInt("version", _appConfig["version"].AsInt);
			PlayerPrefs.SetInt("auth", info["auth"].AsInt);

			// A nickname that is null or exactly one space counts as missing. The user then goes
			// to panelNhapTen, and LogInStatus is not set to 1 until a later login succeeds with a
			// nickname.
			if (name == null || name == " ")
			{
				if (panelNhapTen != null)
				{
					panelNhapTen.SetActive(true);
				}
			}
			else
			{
				// Marks the user as logged in, so the next start of this scene keeps the main
				// panel hidden.
				PlayerPrefs.SetInt("LogInStatus", 1);
				if (panelLoadingWhenLogIn != null)
				{
					panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = Vector3.zero;
				}
				SceneManager.LoadScene(1);
			}
		}
		else
		{
			if (txtLog != null)
			{
				txtLog.text = result[1]["message"];
				if (!buttonBack.activeSelf)
				{
					buttonBack.SetActive(true);
				}

				// Only the password is cleared; the username stays for the next attempt.
				txtMatKhau.text = string.Empty;

				StartCoroutine(DisablePanelDialog());
			}

			// A failed reply may carry a captcha image URL. The image is then downloaded and
			// shown, and btnLogInNormal sends the typed captcha with the next attempt.
			if (imgCapcha != null && result[1]["captchaImageUrl"] != null)
			{
				imgCapcha.gameObject.SetActive(true);
				StartCoroutine(LoadCapchaImg(result[1]["captchaImageUrl"], imgCapcha));
			}


		}
	}

	void OnRegister(Socket socket, Packet packet, params object[] args)
	{
		Debug.Log(packet);
		var result = JSON.Parse(packet.ToString());
		int status = result[1]["status"].AsInt;

		if (panelLoadingWhenLogIn != null)
		{
			panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 2000, 0);
		}

		// On success the register panel is replaced by the login panel. If a panel or field
		// reference has been lost, it is looked up again by object name or tag.
		if (status == 0)
		{
			if (panelRegister != null)
			{
				
				panelRegister.GetComponent<RectTransform>().localPosition = posDisable;
			}
			else
			{
				panelRegister = GameObject.Find("PanelRegister").gameObject;
				panelRegister.GetComponent<RectTransform>().localPosition = posDisable;
			}

			if (panelLogIn != null)
			{
				panelLogIn.GetComponent<RectTransform>().localPosition = posEnable;
			}
			else
			{
				panelLogIn = GameObject.Find("PanelLogIn").gameObject;
				panelLogIn.GetComponent<RectTransform>().localPosition = posEnable;
			}

			if (txtTenDN != null)
			{
				// This is the username saved by btnSuccess when the registration request was sent.
				txtTenDN.text = PlayerPrefs.GetString("username");
			}
			else
			{
				txtTenDN = GameObject.FindGameObjectWithTag("txtTenDN").GetComponent<InputField>();
				txtTenDN.text = PlayerPrefs.GetString("username");
			}

			txtLog.text = result[1]["message"];
		}
		else
		{
			if (buttonBack != null)
			{
				buttonBack.SetActive(true);
			}

			if (txtLog != null)
			{
				txtLog.text = result[1]["message"];
			}
			else
			{
				txtLog = GameObject.Find("txtLog").GetComponent<Text>();
				if (txtLog.text != null)
				{
					txtLog.text = result[1]["message"];
				}
			}
		}
	}
	void AuthCallback(ILoginResult result)
	{
		if (panelLoadingWhenLogIn != null)
		{
			panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = Vector3.zero;
		}
		if (FB.IsLoggedIn)
		{
			// The profile request runs asynchronously, and ProfileCallback stores fbId and fbName
			// apart from the login reply.
			FB.API("/me", HttpMethod.GET, this.ProfileCallback, (IDictionary<string, string>)null);
			PlayerPrefs.SetString("token", AccessToken.CurrentAccessToken.TokenString);
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("userName", string.Empty);
			// The Facebook access token is sent as the password with an empty userName and type
			// FACEBOOK. The reply is handled by OnLogIn like an account login.
			parameters.Add("password", PlayerPrefs.GetString("token"));
			parameters.Add("type", "FACEBOOK");
			Managers.Instance.ClientSendEventToServer("login", parameters);
			Debug.Log("Login Facebook !!!");
		}
		else
		{
			txtLog.text = "Đăng nhập thất bại";
			if (panelLoadingWhenLogIn != null)
			{
				panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = new Vector3(0, 2000, 0);
			}
		}
	}

	void ProfileCallback(IResult result)
	{
		if (result.Error == null)
		{
			PlayerPrefs.SetString("fbId", result.ResultDictionary["id"].ToString());
			PlayerPrefs.SetString("fbName", result.ResultDictionary["name"].ToString());
		}
	}

	IEnumerator CheckLogIn()
	{
		// Waits until the end of the current frame, so the auto-login panel turned on in
		// LoginListener shows for at least one frame.
		yield return new WaitForEndOfFrame();
		if (panelLoadAutoLogin != null)
        {
			panelLoadAutoLogin.SetActive(false);
        }
		if (LoginStatus == 1)
		{
			panelMain.GetComponent<RectTransform>().localPosition = posDisable;
		}
		else
		{
			panelMain.GetComponent<RectTransform>().localPosition = posEnable;
		}
	}


	public void btnLogIn()
	{
		panelMain.GetComponent<RectTransform>().localPosition = posDisable;
		panelLogIn.GetComponent<RectTransform>().localPosition = posEnable;
		buttonBack.SetActive(true);

		if (txtTenDN != null)
		{
			txtTenDN.text = PlayerPrefs.GetString("username");
		}

	}
	/// <summary>
	/// Sends the request only when both username and password are non-empty. The username is saved
	/// before any reply, so even a failed attempt is prefilled next time.
	/// </summary>
	public void btnLogInNormal()
	{
		string strTenDN = txtTenDN.text;
		string strMatKhau = txtMatKhau.text;

		if (strTenDN != null && strTenDN != string.Empty && strMatKhau != null && strMatKhau != string.Empty)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("userName", txtTenDN.text);
			PlayerPrefs.SetString("username", txtTenDN.text);
			parameters.Add("password", txtMatKhau.text);
			parameters.Add("type", "ACCOUNT");
			parameters.Add("uid", string.Empty);
			parameters.Add("token", string.Empty);

			if (txtCapcha != null)
			{
				// The captcha answer is sent only when a captcha field is assigned in the scene.
				parameters.Add("captchaPassword", txtCapcha.text);
			}

			panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = Vector3.zero;
			Managers.Instance.ClientSendEventToServer("login", parameters);
		}
		else
		{
			txtLog.text = "Lỗi đăng nhập, mời bạn đăng nhập lại";
			if (txtCapcha != null)
			{
				txtCapcha.text = string.Empty;
			}
			txtMatKhau.text = string.Empty;
			StartCoroutine(DisablePanelDialog());
		}
	}

	public void btnRegister()
    {
		txtTenDN_DK.text = string.Empty;
		txtMatKhau_DK.text = string.Empty;
		txtNhapLaiMK_DK.text = string.Empty;

		panelRegister.GetComponent<RectTransform>().localPosition = posEnable;
		buttonBack.SetActive(true);
		panelMain.GetComponent<RectTransform>().localPosition = posDisable;
	}

	public void btnSuccess()
    {
		// The request is sent only when the confirmation exactly matches the password. The
		// username is saved first so that OnRegister can prefill the login field.
		if (txtNhapLaiMK_DK.text == txtMatKhau_DK.text)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("userName", txtTenDN_DK.text);
			parameters.Add("password", txtMatKhau_DK.text);
			parameters.Add("type", "ACCOUNT");

			Managers.Instance.ClientSendEventToServer("register", parameters);
			//Khởi tạo player prefs để lưu tk ở MenuScene
			PlayerPrefs.SetString("username", txtTenDN_DK.text);
		}
		else
		{
			txtLog.text = "Xác nhận mật khẩu không khớp";
			txtMatKhau_DK.text = string.Empty;
			txtNhapLaiMK_DK.text = string.Empty;
			StartCoroutine(DisablePanelDialog());
		}
	}
	public void btnLogInFacebook()
	{
		LogInFaceBook();
	}

	void LogInFaceBook()
	{
		// Read permissions requested from Facebook; the result arrives in AuthCallback.
		var perms = new List<string>() { "public_profile", "email", "user_friends" };
		FB.LogInWithReadPermissions(perms, AuthCallback);
	}
	public void btnBack()
    {
		panelMain.GetComponent<RectTransform>().localPosition = posEnable;
		buttonBack.SetActive(false);
		panelRegister.GetComponent<RectTransform>().localPosition = posDisable;
		panelLogIn.GetComponent<RectTransform>().localPosition = posDisable;

		if (txtLog != null)
        {
			txtLog.text = string.Empty;
		}
    }

	public void btnNhapTen()
    {
		string tenNgV = tenNV.text;
		// A nickname must be 4 to 20 characters long and contain none of the characters in
		// badChars. For example, "abc" is rejected for length and "ab.cd" is rejected for '.'.
		if (tenNgV != null && tenNgV != string.Empty && tenNgV.Length >= 4 && tenNgV.Length <= 20
				&& tenNgV.IndexOfAny(badChars) < 0)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("nickname", tenNV.text);
			Managers.Instance.ClientSendEventToServer("register_nickname", parameters);
			// Saved locally before the server confirms; OnRegisterNickname decides whether scene 1
			// is loaded.
			PlayerPrefs.SetString("name", tenNV.text);
			if (panelLoadingWhenLogIn != null)
			{
				panelLoadingWhenLogIn.GetComponent<RectTransform>().localPosition = Vector3.zero;
			}
		}
		else
		{
			tenNV.text = string.Empty;
			txtLogNhapTen.text = "Tên có độ dài 4-20 ký tự và không có ký tự đặc biệt";
		}
	}

	public void btnLogOut()
    {
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		// The reply to "logout" goes to ProfileUser.OnLogOut, which ListenServer attached.
		parameters.Add("userName", txtTenDN_DK.text);
		Managers.Instance.ClientSendEventToServer("logout", parameters);
	}


    #region Quên mật khẩu
	public void btnShowForgotPassword()
    {
        if (panelQuenMK != null)
        {
			ActiveObject(panelQuenMK);
        }
    }
	/// <summary>
	/// Step one of the reset: shows the loading panel, then asks the server to send a code for the
	/// typed username.
	/// </summary>
	public void btnForgotPassword()//Bấm gửi "quên mật khẩu"
	{
		if (panelLoadingWhenLogIn != null)
		{
			ActiveObject(panelLoadingWhenLogIn);
		}
		ForgotPassword();

	}
	void ForgotPassword()
	{
		// When the username field is empty, nothing is sent.
		if (txtQuenMK_userName != null && txtQuenMK_userName.text != string.Empty)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("userName", txtQuenMK_userName.text);
			Managers.Instance.ClientSendEventToServer("forgot_password", parameters);
			Debug.Log("Sent forgot_password !!!");
		}
	}

	public void btnEnterCodeForgotPassword()//Bấm gửi "Mã xác nhận và mật khẩu"
	{
		if (panelLoadingWhenLogIn != null)
		{
			ActiveObject(panelLoadingWhenLogIn);
		}

		EnterCodeForgotPassword();

	}
	/// <summary>
	/// Step two of the reset: the code, the new password and its repeat must all be non-empty, and
	/// both password fields must match.
	/// </summary>
	void EnterCodeForgotPassword()
	{
		if (txtNhapCode_QuenMK != null && txtNhapCode_QuenMK.text != string.Empty
			&& txtNhapPass_QuenMK != null && txtNhapPass_QuenMK.text != string.Empty
			&& txtNhapPass_QuenMK_NhapLai != null && txtNhapPass_QuenMK_NhapLai.text != string.Empty
			&& txtNhapPass_QuenMK_NhapLai.text == txtNhapPass_QuenMK.text)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			// The username is read again from the step-one field, so that field must still hold
			// the name.
			parameters.Add("userName", txtQuenMK_userName.text);
			parameters.Add("code", txtNhapCode_QuenMK.text);
			parameters.Add("password", txtNhapPass_QuenMK.text);
			Managers.Instance.ClientSendEventToServer("enter_code_forgot_password", parameters);
			Debug.Log("Sent enter_code_forgot_password !!!");
		}
		else
		{
			if (panelDialog != null)
			{
				ActiveObject(panelDialog);
			}

			if (txtDiaLog != null)
			{
				txtDiaLog.text = "Mật khẩu không hợp lệ !";
			}
		}
	}

	void OnForgotPassword(Socket socket, Packet packet, params object[] args)
	{
		var result = JSON.Parse(packet.ToString());
		if (result != null)
		{
			Debug.Log(result);
		}
		int status = result[1]["status"].AsInt;

		if (panelLoadingWhenLogIn != null)
		{
			DeActiveObject(panelLoadingWhenLogIn);
		}

		// Success moves the user from the username panel to the code panel. Failure shows the
		// server message in the shared dialog.
		if (status == 0)
		{
			if (panelNhapCode_QuenMK != null)
			{
				ActiveObject(panelNhapCode_QuenMK);
			}

			if (panelQuenMK != null)
			{
				DeActiveObject(panelQuenMK);
			}

		}
		else
		{
			if (panelDialog != null)
			{
				ActiveObject(panelDialog);
			}
			if (txtDiaLog != null)
			{
				txtDiaLog.text = result[1]["message"];
			}
		}
	}
	void OnEnterCodeForgotPassword(Socket socket, Packet packet, params object[] args)
	{
		var result = JSON.Parse(packet.ToString());
		if (result != null)
		{
			Debug.Log(result);
		}
		int status = result[1]["status"].AsInt;

		if (panelLoadingWhenLogIn != null)
		{
			DeActiveObject(panelLoadingWhenLogIn);
		}

		// On success the code panel closes, a fixed message is shown, and the code and new
		// password fields are cleared.
		if (status == 0)
		{
			if (panelNhapCode_QuenMK != null)
			{
				DeActiveObject(panelNhapCode_QuenMK);
			}

			if (panelDialog != null)
			{
				ActiveObject(panelDialog);
			}

			if (txtDiaLog != null)
			{
				txtDiaLog.text = "Đổi mật khẩu thành công !";
			}

			if (txtNhapPass_QuenMK != null)
			{
				txtNhapPass_QuenMK.text = string.Empty;
			}
			if (txtNhapCode_QuenMK != null)
			{
				txtNhapCode_QuenMK.text = string.Empty;
			}
		}
		else
		{
			if (panelDialog != null)
			{
				ActiveObject(panelDialog);
			}

			if (txtDiaLog != null)
			{
				txtDiaLog.text = result[1]["message"];
			}

		}

    }
    #endregion

    #region Function Active,DeActive Object
    /// <summary>
    /// Vector3.zero is the centre of the parent's local space, which is where every panel shown
    /// this way is placed.
    /// </summary>
    public void ActiveObject(GameObject _g)
	{
		_g.GetComponent<RectTransform>().localPosition = Vector3.zero;
	}

	/// <summary>
	/// Moves the panel 3000 units up, out of view, while leaving it active.
	/// </summary>
	public void DeActiveObject(GameObject _g)
	{
		_g.GetComponent<RectTransform>().localPosition = new Vector3(0f, 3000f, 0f);
	}
	#endregion

	/// <summary>
	/// Runs over several frames: it waits for the download, then fills the Image with a sprite
	/// covering the whole texture.
	/// </summary>
	IEnumerator LoadCapchaImg(string _url, Image image)
	{
		using (WWW www = new WWW(_url))
		{
			yield return www;
			// A pivot of Vector2.zero puts the sprite's origin at its bottom-left corner.
			image.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
		}
	}
}
