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

        static string NewName() { return "u" + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>Registers through the login screen.</summary>
        internal static void Register(Client c, string user, string password)
        {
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
                c.Do("click LogIn.btnLogIn", "type LogIn.txtMatKhau " + password, "click LogIn.btnLogInNormal").Expect("[show] panelNhapTen");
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
                c.Do("click LogIn.btnLogIn", "type LogIn.txtTenDN " + user, "type LogIn.txtMatKhau wrong-one", "click LogIn.btnLogInNormal")
                    .Expect("[text] txtLog = Sai tên đăng nhập hoặc mật khẩu").Expect("[text] txtMatKhau = ");
                c.Do("wait 0.5", "show LogIn.imgCapcha").Expect("/captcha/");

                c.Do("type LogIn.txtMatKhau secret1", "click LogIn.btnLogInNormal").Expect("[scene] TaiXiu");
                Assert.Equal(user, PlayerPrefs.GetString("name"));
                Assert.Equal(1, PlayerPrefs.GetInt("LogInStatus"));
            }
        }
    }
}
