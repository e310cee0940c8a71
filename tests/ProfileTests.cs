/*
 * Exercises the profile, money and agency panels, with one new account per test and often a Peer
 * as the other party. server.Code reads the one-time codes for phone checks, safe withdrawals and
 * transfers from the server log. server.Say grants agent rights or creates gift codes, and the log
 * confirms each before it is used. Balances are checked as exact numbers, so each step depends on
 * the amounts moved before it. J25 starts from 1,000,000, and every later balance follows from the
 * deposit, withdrawal and transfer above it.
 */
using System.Text.Json;
using Xunit;

namespace Tests
{
    /// <summary>Profile, money and agency in the lobby.</summary>
    [Collection("server")]
    public class ProfileTests
    {
        readonly ServerFixture server;
        public ProfileTests(ServerFixture server) { this.server = server; }

        /// <summary>Verifies a peer's phone and sends diamond to a nickname through the OTP steps.</summary>
        void PeerTransfer(Peer peer, string to, long diamond)
        {
            // The peer verifies a phone first. It then requests a transfer and submits the code
            // the server logged, and status 0 means the diamond was sent.
            peer.Call("register_phone", new { phone = "0987654321" });
            peer.Call("enter_code_register_phone", new { phone = "0987654321", code = server.Code("register_phone", peer.Nickname) });
            // Sent with empty data, this requests the code that enter_code_transfer_money checks.
            peer.Call("transfer_money", new { });
            JsonElement r = peer.Call("enter_code_transfer_money", new { receiverNickname = to, diamond, code = server.Code("transfer_money", peer.Nickname) });
            Assert.Equal(0, r.GetProperty("status").GetInt32());
        }

        [Fact]
        public void J25_Profile_PasswordPhoneSafeTransferLogDetailsLockHistories()
        {
            string user = LogInTests.NewAccount(server);
            using (Peer peer = new Peer(server))
            using (Client c = LogInTests.LoggedIn(server, user))
            {
                // The profile panel shows the nickname, which equals the user name.
                c.Do("click DoProgress.displayPanelInfomation").Expect("[show] panelInfomation").Expect("[text] nickname1 = " + user);
                c.Do("click DoProgress.displayPanelSeeInfo 1").Expect("[text] nickname2 = " + user);

                // The wrong old password is refused. The right one then changes the password to
                // newpass1.
                c.Do("click ProfileUser.btnShowChangePassword", "type ProfileUser.txtMKcu wrong-one", "type ProfileUser.txtMKmoi newpass1",
                    "type ProfileUser.txtMKmoi_again newpass1", "click ProfileUser.btnChangePassword").Expect("[text] txtLog = Mật khẩu cũ không đúng");
                c.Do("type ProfileUser.txtMKcu secret1", "type ProfileUser.txtMKmoi newpass1", "type ProfileUser.txtMKmoi_again newpass1",
                    "click ProfileUser.btnChangePassword").Expect("[text] txtLog = Đổi mật khẩu thành công");

                c.Do("type ProfileUser.txtNhapSoDTXacThuc 0912345678", "click ProfileUser.btnXacThucTK").Expect("[show] panelNhapCodeXacThuc");
                c.Do("type ProfileUser.txtNhapCodeXacThuc 1", "click ProfileUser.btnNhapCodeXacThucTK").Expect("[text] txtLog = Mã xác thực không đúng");
                // Asking again issues a code, and the code read from the log afterwards is the one
                // entered.
                c.Do("click ProfileUser.btnXacThucTK").Expect("\"register_phone\",{\"status\":0");
                c.Do("type ProfileUser.txtNhapCodeXacThuc " + server.Code("register_phone", user), "click ProfileUser.btnNhapCodeXacThucTK").Expect("[text] txtLog = Xác thực thành công !");

                // 100,000 goes into the safe: 1,000,000 - 100,000 leaves 900,000 in hand.
                c.Do("click ProfileUser._ShowPanelGuiBonKetSat", "type ProfileUser.guiBonText 100000", "click ProfileUser._OkGuiBon").Expect("[text] diamondSafe =  100,000").Expect("[text] currentDiamond =  900,000");
                // A code is requested, then a wrong one, 1, is refused.
                c.Do("click ProfileUser._ShowPanelRutBonKetSat", "click ProfileUser._RutBonGetOtpClick", "wait 0.3", "type ProfileUser.rutBonText 40000",
                    "type ProfileUser.rutBonOtpText 1", "click ProfileUser._OkRutBonClick").Expect("[text] txtLog = Mã OTP không đúng");
                c.Do("click ProfileUser._RutBonGetOtpClick").Expect("\"get_otp_diamond_safe\",{\"status\":0");
                // 100,000 - 40,000 leaves 60,000 in the safe and brings the hand to 940,000.
                c.Do("type ProfileUser.rutBonText 40000", "type ProfileUser.rutBonOtpText " + server.Code("diamond_safe", user), "click ProfileUser._OkRutBonClick").Expect("[text] diamondSafe =  60,000");

                // For 12,345 the preview shows a fee of 246 and 12,098 received. These add up to
                // 12,344, one short of the amount sent.
                c.Do("click ProfileUser.btnShowChuyenTien", "type ProfileUser.tenNguoiNhan " + peer.Nickname, "type ProfileUser.soDiamondChuyen 12345",
                    "click ProfileUser.btnChuyenTien").Expect("Phí chuyển:  246").Expect("Số Bon nhận được:  12,098");
                c.Do("click ProfileUser._GetOTPCodeChuyenTien").Expect("[text] txtLog = Lấy mã OTP thành công");
                // The sender pays the full amount: 940,000 - 12,345 = 927,655.
                c.Do("type ProfileUser.codeChuyenTienText " + server.Code("transfer_money", user), "type ProfileUser.noiDungChuyenTienText quà",
                    "click ProfileUser._EnterCodeChuyenTienClick").Expect("[text] txtLog = Chuyển thành công 12098 Bon cho " + peer.Nickname).Expect("[text] currentDiamond =  927,655");
                c.Do("click ProfileUser._showMoneyTransferLog").Expect("toNickname = " + peer.Nickname).Expect("content = quà");
                // A nickname with no transfers gives an empty transferLogInfos list.
                c.Do("type ProfileUser.tenNguoiNhan nobody", "click ProfileUser._xemLichSuChuyenTienNickName").Expect("\"transferLogInfos\":[]");

                // details and lock/unlock are for agents
                c.Do("type ProfileUser.tenNguoiNhan " + peer.Nickname, "click ProfileUser._openChiTietNicknamePanel").Expect("Chỉ đại lý mới xem được");
                // Agent rights are granted, and the log confirms this before the retry.
                server.Say("agent " + user);
                Assert.True(server.Logged("[agent] " + user));
                // The peer's balance is 1,000,000 + 12,098 = 1,012,098, the amount it received.
                c.Do("click ProfileUser._openChiTietNicknamePanel").Expect("[text] userStateText = Đang hoạt động").Expect("[text] diamondText =  1,012,098");
                c.Do("click ProfileUser._khoaTaiKhoanButton").Expect("[text] userStateText = Đã bị khóa");
                // While the account is locked, the peer's login returns status 4.
                Assert.Equal(4, peer.Call("login", new { userName = peer.Nickname, password = "secret1", type = "ACCOUNT" }).GetProperty("status").GetInt32());
                c.Do("click ProfileUser._moTaiKhoanButton").Expect("[text] userStateText = Đang hoạt động");

                // History tab 3 requests get_money_history with service 10 and moneyType 0.
                c.Do("click DoProgress.displayPanelSeeInfo 3").Expect("\"get_money_history\",{\"status\":0,\"service\":10,\"moneyType\":0");
                // The transfer appears as a loss of 12,345.
                c.Do("click DoProgress.displayPanelChangeMoney").Expect("money = - 12,345");
                // changeMoneyType switches the request to service 1 and moneyType 1.
                c.Do("click DoProgress.changeMoneyType").Expect("\"service\":1,\"moneyType\":1");
                c.Do("click ProfileUser._historyTaiXiu").Expect("\"tai_xiu_play_history\"");
                c.Do("click ProfileUser._historyMiniPocker").Expect("\"mini_poker_play_history\"");
            }
        }

        [Fact]
        public void J26_Agency_ListAddAgentResult_Statistics()
        {
            string user = LogInTests.NewAccount(server);
            // Rights are granted before the client signs in, so the account is an agent from its
            // first screen.
            server.Say("agent " + user);
            Assert.True(server.Logged("[agent] " + user));
            using (Peer peer = new Peer(server))
            using (Client c = LogInTests.LoggedIn(server, user))
            {
                c.Do("click DoProgress.displayPanelInfomation").Expect("typeCharacter/1 = Nhân vật loại 1");
                c.Do("click DoProgress.displayPanelAgency").Expect("[show] panelAgency").Expect("nickname = " + user);
                // Adding the peer makes it a level-2 agent and adds its nickname to the list.
                c.Do("click DoProgress.addUserAgency", "type GameManager.inputAddAgency " + peer.Nickname, "click DoProgress.change_user_type")
                    .Expect("[show] panelResultMessAgency").Expect("[text] txtResultMessAgency = Đã thêm " + peer.Nickname + " làm đại lý cấp 2")
                    .Expect("nickname = " + peer.Nickname);
                // Adding the same peer again is refused because it is already an agent.
                c.Do("click DoProgress.addUserAgency", "type GameManager.inputAddAgency " + peer.Nickname, "click DoProgress.change_user_type")
                    .Expect("[text] txtResultMessAgency = " + peer.Nickname + " đã là đại lý");
                c.Do("click DoProgress.closePanelResultMessAgency").Expect("[hide] panelResultMessAgency");

                // The peer sends 7,000 to this agent, and the statistics panel then shows it.
                PeerTransfer(peer, user, 7000);
                c.Do("click DoProgress._showThongKeDaiLyPanel").Expect("[show] thongKeDaiLyPanel").Expect("diamondText =  7,000");
                foreach (var (group, length) in new[] { ("Minute", 16), ("Hour", 13), ("Day", 10), ("Month", 7) })
                {
                    c.Do("click ThongKeDaiLyManager._" + group + "Click").Expect("diamondText =  7,000");
                    // Each grouping still shows 7,000. The logged value after the 20-character
                    // prefix is 16, 13, 10, then 7 characters long, shrinking as the grouping
                    // widens.
                    Assert.Equal(length, c.Host.Lines.FindLast(l => l.StartsWith("[log] IN RA O DAY = ")).Length - 20);
                }
            }
        }

        [Fact]
        public void J27_GiftCodeOnce_ConvertMoney_Links_AddDiamond()
        {
            using (Client c = LogInTests.LoggedIn(server, LogInTests.NewAccount(server)))
            {
                // G plus 7 uppercase hex digits gives a code new to each run.
                string code = "G" + System.Guid.NewGuid().ToString("N").Substring(0, 7).ToUpper();
                // The code is created worth 50,000, and the log confirms it before use.
                server.Say("giftcode " + code + " 50000");
                Assert.True(server.Logged("[giftcode] " + code));
                c.Do("click DoProgress.disPlayGiftCode", "type GameManager.giftCodeText " + code, "click DoProgress._EnterGiftCode").Expect("[text] txtLog = Nhận thành công 50000 Bon");
                // The same code works only once.
                c.Do("click DoProgress.disPlayGiftCode", "type GameManager.giftCodeText " + code, "click DoProgress._EnterGiftCode").Expect("[text] txtLog = Mã quà tặng đã được sử dụng");
                // 2,000,000 is more than the account holds, 1,050,000 if it starts at 1,000,000 as
                // in J25, so the conversion is refused.
                c.Do("click DoProgress.displayPanelAddSilver", "type GameManager.txtGoldToConvert 2000000", "click DoProgress.addSilver").Expect("[text] txtLog = Số Bon không hợp lệ hoặc không đủ");
                // A valid 1,000 converts to silver and closes the panel.
                c.Do("type GameManager.txtGoldToConvert 1000", "click DoProgress.addSilver").Expect("[text] txtLog = Đổi thành công 1000 bạc").Expect("[hide] panelConvertMoney");
                // The phone link opens a tel: URL, and the message link opens one containing
                // /message.
                c.Do("click DoProgress.linkToFanPage", "click DoProgress.phone", "click DoProgress.linkToMessage").Expect("[open] tel:0900000000").Expect("/message");
                // Adding diamond is refused with a maintenance message.
                c.Do("click DoProgress._AddDiamond").Expect("[text] txtLog = Chức năng đang bảo trì!");
            }
        }
    }
}
