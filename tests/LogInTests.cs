/*
 * Tests the login screen through a scripted client: registering, logging in with a password, a
 * saved token or Facebook, picking a nickname, resetting a password, maintenance notices, logging
 * out, and switching servers from a hidden panel. The lobby and profile tests also use Register,
 * NewAccount and LoggedIn. NewAccount completes one host run that ends with a nicknamed account,
 * and LoggedIn starts a new run signed into it. Names come from a GUID, so tests sharing the
 * server do not clash. Reset codes and login events are read from the server fixture's log.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class LogInTests
    {
        readonly ServerFixture server;
        public LogInTests(ServerFixture server) { this.server = server; }

        /// <summary>
        /// This is "u" plus 8 hex digits, 9 characters in all, such as u1a2b3c4d. That is inside
        /// the 4-20 nickname range, and so is the name with "x" added.
        /// </summary>
        static string NewName() { return "u" + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>Registers through the login screen.</summary>
        internal static void Register(Client c, string user, string password)
        {
            // If registration is refused, a different message prints and this Expect fails.
            c.Do("click LogIn.btnRegister", "type LogIn.txtTenDN_DK " + user, "type LogIn.txtMatKhau_DK " + password,
                "type LogIn.txtNhapLaiMK_DK " + password, "click LogIn.btnSuccess").Expect("Đăng ký thành công");
        }

        /// <summary>An account with a nickname (user name = nickname), made through a first run of the host.</summary>
        internal static string NewAccount(ServerFixture server, string password = "secret1")
        {
            string user = NewName();
            using (Client c = new Client(server))
            {
                Register(c, user, password);
                // No name is typed because the login field still holds the name just registered. A
                // new account has no nickname, so the name panel opens.
                c.Do("click LogIn.btnLogIn", "type LogIn.txtMatKhau " + password, "click LogIn.btnLogInNormal").Expect("[show] panelNhapTen");
                // The nickname is set equal to the user name, which callers compare against
                // nickname texts.
                c.Do("type LogIn.tenNV " + user, "click LogIn.btnNhapTen").Expect("[scene] TaiXiu");
            }
            return user;
        }

        [Fact]
        public void J3_AccountLogin_LoadsLobby_WrongPasswordShowsMessageAndCaptcha()
        {
            string user = NewAccount(server);
            using (Client c = new Client(server))
            {
                // A wrong password shows the error and empties the password field.
                c.Do("click LogIn.btnLogIn", "type LogIn.txtTenDN " + user, "type LogIn.txtMatKhau wrong-one", "click LogIn.btnLogInNormal")
                    .Expect("[text] txtLog = Sai tên đăng nhập hoặc mật khẩu").Expect("[text] txtMatKhau = ");
                // After a failed login the captcha image loads from a URL holding /captcha/.
                c.Do("wait 0.5", "show LogIn.imgCapcha").Expect("/captcha/");

                c.Do("type LogIn.txtMatKhau secret1", "click LogIn.btnLogInNormal").Expect("[scene] TaiXiu");
                // A good login saves the name and LogInStatus 1. J1 relies on these for a token
                // login on restart.
                Assert.Equal(user, PlayerPrefs.GetString("name"));
                Assert.Equal(1, PlayerPrefs.GetInt("LogInStatus"));
            }
        }

        /// <summary>Logs a nicknamed account in through the login screen, up to the lobby.</summary>
        internal static Client LoggedIn(ServerFixture server, string user, string password = "secret1")
        {
            Client c = new Client(server);
            // The Client is returned undisposed, so callers wrap it in a using.
            c.Do("click LogIn.btnLogIn", "type LogIn.txtTenDN " + user, "type LogIn.txtMatKhau " + password, "click LogIn.btnLogInNormal")
                .Expect("[scene] TaiXiu").Do("wait 0.2");
            return c;
        }

        [Fact]
        public void J1_Connect_OverlayWhileDisconnected_ReloginWithSavedToken()
        {
            string user = NewAccount(server);
            using (Client c = LoggedIn(server, user))
            {
                // A new start with LogInStatus 1 saved signs in with the token, with no typing.
                c.Restart().Expect("Conected !!!").Expect("[scene] TaiXiu");
                c.Do("wait 0.2");
                // The server drops the connection. The overlay must show and hide, and the client
                // must send login_token again.
                server.Say("drop");
                c.Expect("[show] Reconnecting(Clone)").Expect("[hide] Reconnecting(Clone)").Expect("\"login_token\"");
                Assert.Equal(user, PlayerPrefs.GetString("name"));
            }
        }

        [Fact]
        public void J2_LongPressOnLogo_OpensPanel_ChangeServerReconnects()
        {
            using (ServerFixture second = new ServerFixture())
            using (Client c = new Client(server))
            {
                // A 0.3 s hold is too short to open the panel. The 1.2 s hold below opens it.
                c.Do("click LogoChangeLink.Down", "press", "wait 0.3", "release", "wait 0.1");
                Assert.False(c.Printed("[show] panelChangeLink"));
                // The port field is filled in with the port of the server in use.
                c.Do("press", "wait 1.2", "release", "wait 0.1", "click LogoChangeLink.Up")
                    .Expect("[show] panelChangeLink").Expect("[text] txtPortServer = " + server.Port);
                // an address that does not parse is not saved, and the connection stays
                c.Do("click LogoChangeLink.btnServerOther", "click LogoChangeLink.btnChuyenServer", "wait 0.3");
                Assert.Equal("127.0.0.1", PlayerPrefs.GetString("server"));
                Assert.False(c.Printed("[error]"));
                // The host name is typed with spaces around it, yet is saved as 127.0.0.1. Http
                // saves http as the scheme, and the port typed is the second server's.
                c.Do("click LogoChangeLink.btnServerOther", "type LogoChangeLink.txtTenServer  127.0.0.1 ",
                    "type LogoChangeLink.txtPortServer " + second.Port, "click LogoChangeLink.Http", "click LogoChangeLink.btnChuyenServer")
                    .Expect("[hide] panelChangeLink").Expect("Conected !!!");
                Assert.Equal("127.0.0.1", PlayerPrefs.GetString("server"));
                Assert.Equal("http", PlayerPrefs.GetString("http"));

                // The login screen's replies come from the new server: the account exists only there.
                string user = NewName();
                Register(c, user, "secret1");
                c.Do("click LogIn.btnLogIn", "type LogIn.txtMatKhau secret1", "click LogIn.btnLogInNormal").Expect("[show] panelNhapTen");
                // Only the second server logs this login, so the switch took effect.
                Assert.True(second.Logged("[event] login {\"userName\":\"" + user));
            }
        }

        [Fact]
        public void J4_Register_RefusesMismatchEmptyAndTakenNames()
        {
            string user = NewAccount(server);
            using (Client c = new Client(server))
            {
                // secret1 and secret2 differ, so the confirmation check refuses.
                c.Do("click LogIn.btnRegister", "type LogIn.txtTenDN_DK someone", "type LogIn.txtMatKhau_DK secret1",
                    "type LogIn.txtNhapLaiMK_DK secret2", "click LogIn.btnSuccess").Expect("[text] txtLog = Xác nhận mật khẩu không khớp");
                // Nothing is typed this time, so the empty-field refusal requires that reopening
                // the panel clears the name typed above.
                c.Do("click LogIn.btnRegister", "click LogIn.btnSuccess").Expect("[text] txtLog = Tên đăng nhập và mật khẩu không được để trống");
                // The name from NewAccount already exists on the server.
                c.Do("click LogIn.btnRegister", "type LogIn.txtTenDN_DK " + user, "type LogIn.txtMatKhau_DK secret1",
                    "type LogIn.txtNhapLaiMK_DK secret1", "click LogIn.btnSuccess").Expect("[text] txtLog = Tên đăng nhập đã tồn tại");
            }
        }

        [Fact]
        public void J5_Nickname_CheckedLocallyAndByServer_ThenLobby()
        {
            string taken = NewAccount(server), user = NewName();
            using (Client c = new Client(server))
            {
                Register(c, user, "secret1");
                c.Do("click LogIn.btnLogIn", "type LogIn.txtMatKhau secret1", "click LogIn.btnLogInNormal").Expect("[show] panelNhapTen");
                // ab.cd has 5 characters, inside 4-20, so it is refused for its content, not its
                // length.
                c.Do("type LogIn.tenNV ab.cd", "click LogIn.btnNhapTen").Expect("Tên có độ dài 4-20 ký tự");
                // A well-formed name that another account holds is refused with the server's
                // message.
                c.Do("type LogIn.tenNV " + taken, "click LogIn.btnNhapTen").Expect("[text] txtLogNhapTen = Tên nhân vật đã tồn tại");
                // user plus "x" is 10 characters and unused, so the lobby loads.
                c.Do("type LogIn.tenNV " + user + "x", "click LogIn.btnNhapTen").Expect("[scene] TaiXiu");
            }
        }

        [Fact]
        public void J6_FacebookLogin_NewAccountGetsNamePanel()
        {
            // This is set on FB before the client starts, so the Facebook login uses this id. Tick
            // counts make it differ between runs.
            Facebook.Unity.FB.LocalUserId = DateTime.UtcNow.Ticks.ToString();
            using (Client c = new Client(server))
            {
                c.Do("click LogIn.btnLogInFacebook").Expect("Login Facebook !!!").Expect("[show] panelNhapTen");
                Assert.Equal(Facebook.Unity.FB.LocalUserId, PlayerPrefs.GetString("fbId"));
                // Substring(8) drops the first 8 digits. With an 18-digit tick count the nickname
                // is "fb" plus 10 digits, 12 characters.
                c.Do("type LogIn.tenNV fb" + Facebook.Unity.FB.LocalUserId.Substring(8), "click LogIn.btnNhapTen").Expect("[scene] TaiXiu");
            }
        }

        [Fact]
        public void J7_ForgotPassword_CodeFromServerLog_WrongCodeRefused()
        {
            string user = NewAccount(server);
            using (Client c = new Client(server))
            {
                c.Do("click LogIn.btnShowForgotPassword", "type LogIn.txtQuenMK_userName " + user, "click LogIn.btnForgotPassword")
                    .Expect("[show] panelNhapCode_QuenMK");
                // The reset code is read from the server log for this user.
                string code = server.Code("forgot_password", user);
                // The wrong code must differ from the real one: 000000, or 111111 when the real
                // code is 000000.
                c.Do("type LogIn.txtNhapCode_QuenMK " + (code == "000000" ? "111111" : "000000"),
                    "type LogIn.txtNhapPass_QuenMK newpass1", "type LogIn.txtNhapPass_QuenMK_NhapLai newpass1",
                    "click LogIn.btnEnterCodeForgotPassword").Expect("= Mã xác nhận không đúng");
                c.Do("type LogIn.txtNhapCode_QuenMK " + code, "click LogIn.btnEnterCodeForgotPassword").Expect("= Đổi mật khẩu thành công !");
            }
            // Signing in with newpass1 proves the change took, and the empty using only disposes
            // the client.
            using (Client c = LoggedIn(server, user, "newpass1")) { }
        }

        [Fact]
        public void J8_MaintenanceNotice_ShowsAndCloses()
        {
            using (Client c = new Client(server))
            {
                c.Do("wait 0.1");
                // The notice is broadcast once the client is running, and its text reaches the
                // dialog.
                server.Say("maintenance Bảo trì lúc 23h");
                c.Expect("[show] Panel_Dialog").Expect("= Bảo trì lúc 23h");
                c.Do("click LogIn.closePanel_SYSTEM_MAINTENANCE_NOTIFY").Expect("[hide] Panel_Dialog");
            }
        }

        [Fact]
        public void J9_LogOut_BackToLogin_NoAutoRelogin()
        {
            string user = NewAccount(server);
            using (Client c = LoggedIn(server, user))
            {
                // Logging out returns to the LogIn scene and sets LogInStatus to 0.
                c.Do("click ProfileUser.btnLogOut").Expect("[scene] LogIn").Expect("Logout !!!");
                Assert.Equal(0, PlayerPrefs.GetInt("LogInStatus"));
                c.Do("wait 0.3");
                // With LogInStatus 0 saved, no token login follows.
                Assert.False(c.Printed("login_token"));

                // A new sign-in in the same run, to an account with no nickname: tài xỉu sessions reach it on the
                // name panel, whose log out button goes back to the main panel.
                Register(c, user + "x", "secret1");
                c.Do("click LogIn.btnLogIn", "type LogIn.txtMatKhau secret1", "click LogIn.btnLogInNormal").Expect("[show] panelNhapTen");
                // The logout reply must carry status 0 and bring back panelMain.
                c.Do("wait 1.5", "click LogIn.btnLogOut").Expect("\"logout\",{\"status\":0").Expect("[scene] LogIn").Expect("[show] panelMain");
                Assert.Equal(0, PlayerPrefs.GetInt("LogInStatus"));
                // No step of this logout and second sign-in may print an error line.
                Assert.DoesNotContain(c.Host.Lines, l => l.StartsWith("[error]"));
            }
        }
    }
}
