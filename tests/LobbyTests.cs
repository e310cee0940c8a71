/*
 * Drives the lobby scene end to end through a scripted client. Each test signs in a new account,
 * clicks named handlers, and expects lines the host prints, such as text changes, objects shown or
 * hidden, and server replies logged as JSON. A Peer on the same server adds the other side where a
 * test needs bets or chat from another player. Auto spin is checked by counting logged start
 * replies before and after a wait. After the printed output confirms a step, some checks read game
 * objects straight from the GameManager or KimCuongManager instance.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The lobby (scene TaiXiu): tài xỉu, the mini games and the jackpots.</summary>
    [Collection("server")]
    public class LobbyTests
    {
        readonly ServerFixture server;
        public LobbyTests(ServerFixture server) { this.server = server; }

        /// <summary>
        /// Each call makes a new account in one host run and signs it in on a second run, so
        /// balances start from a new account's amount. In J17, 995,000 after a 5,000 bet implies
        /// 1,000,000. The caller owns the returned Client and disposes it.
        /// </summary>
        Client Lobby() { return LogInTests.LoggedIn(server, LogInTests.NewAccount(server)); }

        /// <summary>How many replies to a spin event the client has logged.</summary>
        static int Spins(Client c, string e) { return c.Host.Lines.Count(l => l.Contains("[\"" + e + "\"")); }

        /// <summary>No reply to the spin event comes in the next seconds: auto spin has ended.</summary>
        static void NoMoreSpins(Client c, string e, string seconds)
        {
            // The count is taken before the wait. For e = mini_poker_start, any new line holding
            // ["mini_poker_start" logged during the wait raises the second count and fails the
            // assert.
            int spins = Spins(c, e);
            c.Do("wait " + seconds);
            Assert.Equal(spins, Spins(c, e));
        }

        [Fact]
        public void J17_TaiXiu_BetWhileOpen_ResultPaysOut_ClosedRefused_SwitchRoom_LeaveReopen()
        {
            using (Peer other = new Peer(server))
            using (Client c = Lobby())
            {
                c.Do().Expect("txtTimeTaiXiu = 5", 12);
                // The peer's 9,000 on xỉu in room 0 is what txtSumXiu shows below, so the sum
                // includes other players' bets.
                other.Call("tai_xiu_put", new { roomType = 0, taiXiuPutted = new { tai = 0, xiu = 9000 } });
                // clickOrderButton 0 picks tài, since the stake appears in txtMyBetTai. The 5,000
                // staked takes the balance from 1,000,000 to 995,000.
                c.Do("click DoProgress.clickOrderButton 0", "click DoProgress.ClickNumber 1000", "click DoProgress.doProgress 5000", "click DoProgress.SetDoor")
                    .Expect("[text] txtMyBetTai =  5,000").Expect("[text] txtMoneyTaiXiu =  995,000").Expect("txtSumXiu =  9,000");
                c.Do().Expect("[text] txtResultTaiXiu = ", 10);
                // The server logs each room-0 round's outcome, and its last such line ends in tai
                // when tài won.
                string line = server.Log.Last(l => l.StartsWith("[tai_xiu] room 0"));
                // A tài win returns twice the 5,000 stake: 995,000 + 10,000 = 1,005,000. Any other
                // outcome leaves 995,000.
                c.Do("wait 0.3", "show GameManager.txtMoneyTaiXiu").Expect("[show] GameManager.txtMoneyTaiXiu =  " + (line.EndsWith("tai") ? "1,005,000" : "995,000"));
                // Once the result is out, betting is closed, so a second bet is refused through
                // txtLog.
                c.Do("click DoProgress.clickOrderButton 1").Expect("[text] txtLog = Không thể đặt cửa lúc này");
                // convertMoney asks the server to switch to roomType 1, and the reply's status 0
                // confirms the switch.
                c.Do("click DoProgress.convertMoney").Expect("\"tai_xiu_switch_room\",{\"status\":0,\"roomType\":1");
                c.Do("click DoProgress.closeButton").Expect("[hide] allGamePlayTaiXiu");
                // Reopening the panel sends a new tai_xiu_switch_room, so leaving and reopening
                // rejoins a room.
                c.Do("click DoProgress.hideGamePlayTaiXiu").Expect("[show] allGamePlayTaiXiu").Expect("\"tai_xiu_switch_room\"");
            }
        }

        [Fact]
        public void J18_TaiXiu_HistoryTopSoiCauChatHelp()
        {
            using (Peer other = new Peer(server))
            using (Client c = Lobby())
            {
                c.Do().Expect("txtTimeTaiXiu = 5", 12);
                // clickOrderButton 1 picks xỉu here. This 2,000 stake is the row the history later
                // shows as txtCuoc 2,000 on Xỉu.
                c.Do("click DoProgress.clickOrderButton 1", "click DoProgress.doProgress 2000", "click DoProgress.SetDoor").Expect("[text] txtMyBetXiu =  2,000");
                // The peer's 2,000 on tài puts a bet on each side of the round.
                other.Call("tai_xiu_put", new { roomType = 0, taiXiuPutted = new { tai = 2000, xiu = 0 } });
                c.Do().Expect("[text] txtResultTaiXiu = ", 10);
                // A finished round draws the first cell of the soi cầu grid, col0/0.
                Assert.Contains(c.Host.Lines, l => l.StartsWith("[show] col0/0"));
                c.Do("click DoProgress.closePanelSoiCau", "click DoProgress.openPanelSoiCau2").Expect("[show] panelSoiCau2");
                // After the panel switch, panelSoiCau must still be active and at full scale, read
                // directly from GameManager.
                Assert.True(GameManager.instance.panelSoiCau.activeSelf);
                Assert.Equal(1f, GameManager.instance.panelSoiCau.transform.localScale.x);
                c.Do("click DoProgress.displayResultHistory").Expect("txtCuoc = 2,000").Expect("txtDat = Xỉu");
                c.Do("click DoProgress.displayTopTaiXiu").Expect("\"tai_xiu_top\"");
                // The client's own message comes back formatted with a colored nickname.
                c.Do("type GameManager.inputChat xin chào", "click GameManager.btnSendChat").Expect(":</color> xin chào");
                other.Send("tai_xiu_chat", new { message = "chào bạn" });
                // A chat sent by the peer reaches this client with the peer's nickname inside the
                // color tag.
                c.Expect("<color=#FED501>" + other.Nickname + ":</color> chào bạn");
                c.Do("click DoProgress.displayHelp").Expect("[show] objectHelp");
            }
        }

        [Fact]
        public void J19_MiniPoker_SpinAutoSpinSpeedGuideRewardHistoryClose()
        {
            using (Client c = Lobby())
            {
                c.Do("click DoProgress.displayGamePlayMiniPoker").Expect("\"mini_poker_join_room\"");
                // Room 2 bets 10,000 in Bon. The 1.2 s wait lets that spin end before the room
                // changes.
                c.Do("click DoProgress.JoinRoomMiniPoker 2", "click DoProgress.startMiniPoker").Expect("\"mini_poker_start\",{\"status\":0").Do("wait 1.2");
                // Room 1 plus convertMoneyMiniPoker gives roomType 1 with a 1,000 bet.
                c.Do("click DoProgress.JoinRoomMiniPoker 1", "click DoProgress.convertMoneyMiniPoker").Expect("\"roomType\":1,\"bet\":1000");
                c.Do("click DoProgress.startMiniPoker").Expect("[text] txtMoneyMiniPoker = ");
                c.Do("click DoProgress.TangtocPoker", "click DoProgress.autoRotate", "wait 2");
                // Two manual start replies are logged by now, so a count of at least 3 means auto
                // spin made one or more.
                int spins = Spins(c, "mini_poker_start");
                Assert.True(spins >= 3, "auto spin kept spinning: " + spins);
                // The second autoRotate turns auto spin off. The 1.5 s wait lets any spin already
                // sent finish before NoMoreSpins takes its count.
                c.Do("click DoProgress.autoRotate", "wait 1.5");
                NoMoreSpins(c, "mini_poker_start", "1");
                c.Do("click DoProgress.displayPanelGuideMiniPoker", "click DoProgress.displayPanelRewardTable").Expect("[show] panelRewardTable");
                // the history of the room type shown: the spin in Bon (roomType 0, 10,000) is not among the bạc rows
                c.Do("click DoProgress.displayResultHistoryMinipoker").Expect("txtCuoc = 1,000");
                Assert.False(c.Printed("txtCuoc = 10,000"));
                c.Do("click DoProgress.closeGamePlayMiniPoker").Expect("[hide] PanelMiniPoker");
            }
        }

        [Fact]
        public void J20_Mini3Cay_SpinAutoSpinGuideHistoryLeave()
        {
            using (Client c = Lobby())
            {
                c.Do("click DoProgress.dislayGamePlayMini3Cay").Expect("\"mini_ba_cay_join_room\"");
                // Room 2 bets 10,000, the amount the history later shows as txtSoTienDat.
                c.Do("click DoProgress.JoinRoomMini3Cay 2").Expect("\"bet\":10000");
                c.Do("click DoProgress.startMini3Cay").Expect("[text] txtMoneyMini3Cay = ");
                // Clicking autoRotateMini3Cay twice turns auto spin on and then, 1.5 s later, off
                // again.
                c.Do("click DoProgress.Tangtoc3Cay", "click DoProgress.autoRotateMini3Cay", "wait 1.5", "click DoProgress.autoRotateMini3Cay");
                // The count includes the manual spin's reply, so reaching 3 needs further spins
                // from auto spin.
                Assert.True(Spins(c, "mini_ba_cay_start") >= 3);
                c.Do("click DoProgress.displayPanelGuideMini3Cay").Expect("[show] panelGuideMini3Cay");
                c.Do("click DoProgress.displayHistoryMini3Cay").Expect("txtSoTienDat = 10,000");
                c.Do("click DoProgress.LeaveRoomMini3Cay").Expect("[hide] PanelMini3Cay");
            }
        }

        [Fact]
        public void J21_CaoThap_LastRoomRestored_ChooseUntilLossOrNewTurn_Countdown()
        {
            using (Client c = Lobby())
            {
                // This is saved before the panel opens, so the join request carries roomId 1, read
                // back from PlayerPrefs.
                UnityEngine.PlayerPrefs.SetInt("roomIDCaoThap", 1);
                c.Do("click DoProgress.dislayGamePlayMiniCaoThap").Expect("\"mini_cao_thap_join_room\",{\"status\":0,\"roomId\":1");
                // A started turn stakes 10,000 and shows its countdown.
                c.Do("click DoProgress.StartMiniCaoThap").Expect("[text] txtMoneyCaoThap =  10,000").Expect("[show] txtTimeCountDownCaoThap");
                c.Do("wait 1.2").Expect("[text] txtTimeCountDownCaoThap = 59");
                // a refused start leaves the running countdown running
                c.Do("click DoProgress.StartMiniCaoThap").Expect("[text] txtLog = Lượt chơi chưa kết thúc");
                c.Do("wait 1.2").Expect("[text] txtTimeCountDownCaoThap = 59");
                // Up to six guesses alternate 0 and 1. The loop stops early once a reply reports
                // isPlaying false, which ends the turn.
                for (int i = 0; i < 6 && !c.Printed("\"isPlaying\":false"); i++)
                    c.Do("click DoProgress.choiceMiniCaoThap " + (i % 2), "wait 0.4");
                // If the turn is still running after six guesses, newTurnMiniCaoThap ends it with
                // a txtLog line starting Nhận. Either way the turn is over before the history
                // opens.
                if (!c.Printed("\"isPlaying\":false")) c.Do("click DoProgress.newTurnMiniCaoThap").Expect("[text] txtLog = Nhận ");
                c.Do("click DoProgress.displayHistoryMiniCaoThap").Expect("txtSoTienDat = 10,000");
                // leaving with a turn running stops its countdown
                c.Do("click DoProgress.StartMiniCaoThap").Expect("[show] txtTimeCountDownCaoThap").Do("wait 0.3");
                c.Do("click DoProgress.displayPanelGuideMiniCaoThap", "click DoProgress.leaveRoomMiniCaoThap").Expect("[hide] PanelCaoThap");
                // 1.2 s is long enough for a running countdown to print a new value, so no
                // countdown line afterwards means leaving stopped it.
                c.Do("wait 1.2");
                Assert.False(c.Printed("txtTimeCountDownCaoThap"));
            }
        }

        [Fact]
        public void J22_BomTan_SpinAutoStopHelpHistory()
        {
            using (Client c = Lobby())
            {
                c.Do("click DoProgress.displayGamePlayMiniBomTan").Expect("\"mini_bom_tan_join_room\"");
                // Room 1 plus convertMoneyMiniBomTan gives roomType 1 at a 1,000 bet.
                c.Do("click DoProgress.JoinRoomMiniBomTan 1", "click DoProgress.convertMoneyMiniBomTan").Expect("\"roomType\":1,\"bet\":1000");
                c.Do("click DoProgress.RotateBomTan").Expect("[text] txtMoneyBomTan = ");
                c.Do("click DoProgress.autoRotateBomTan", "click DoProgress.StopAutoRotateBomTan", "wait 1.5", "click DoProgress.StopAutoRotateBomTan");
                // At least 3 start replies, the manual spin included, show that spins went on past
                // the first.
                Assert.True(Spins(c, "mini_bom_tan_start") >= 3);
                c.Do("click DoProgress.displayPanelHelpBomTan").Expect("[show] panelHelpBomTan");
                c.Do("click DoProgress.displayHistoryBomTan").Expect("txtSoTienDat = 1,000");
                // After stopping and leaving, 0.5 s plus NoMoreSpins' 1.5 s must pass with no new
                // start reply.
                c.Do("click DoProgress.StopAutoRotateBomTan", "click DoProgress.leaveRoomBomTan").Expect("[hide] PanelBomTan").Do("wait 0.5");
                NoMoreSpins(c, "mini_bom_tan_start", "1.5");
                // After leaving, the stop button's sprite must be back to sprBtnStopBomTan0.
                Assert.Equal("sprBtnStopBomTan0", GameManager.instance.btnStopBomTan.GetComponent<Image>().sprite.name);
            }
        }

        [Fact]
        public void J23_KimCuong_LinesSpinAutoJackpotHistory()
        {
            using (Client c = Lobby())
            {
                c.Do("click DoProgress.displayGamePlayKimCuong").Expect("\"mini_kim_cuong_update_section\"");
                // With every line removed, a spin is refused before any request is sent.
                c.Do("click KimCuongManager.RemoveAll", "click KimCuongManager.btnQuay").Expect("[text] txtLog = Bạn chưa chọn Line");
                // ChoseLe selects 10 lines, and Click 1 adds one more, giving 11.
                c.Do("click KimCuongManager.ChoseLe").Expect("= 10 DÒNG");
                c.Do("click KimCuongManager.Click 1").Expect("_btnDongDatCuoc/0 = 11");
                // the tiles redraw: line 1 chosen, line 3 not
                var tiles = KimCuongManager.instance.panelButtonDongDatCuocElement;
                Assert.False(tiles[1].transform.GetChild(0).gameObject.activeSelf);
                Assert.True(tiles[3].transform.GetChild(0).gameObject.activeSelf);
                // Chosen lines draw their btnDuong image at alpha 150/255 and unchosen ones at 0.
                // The 3 is the number of decimal places compared.
                Assert.Equal(150f / 255f, KimCuongManager.instance.btnDuongElement[1].GetComponent<Image>().color.a, 3);
                Assert.Equal(0f, KimCuongManager.instance.btnDuongElement[3].GetComponent<Image>().color.a);
                c.Do("click KimCuongManager.ChangeBet 1", "click KimCuongManager.btnQuay").Expect("\"mini_kim_cuong_start\",{\"status\":0");
                // 11,000 fits 11 lines at 1,000 a line. The 4 s wait lets the spin finish before
                // the history opens.
                c.Do("wait 4", "click KimCuongManager.btnHistory").Expect("txtSoTienDat = 11,000");
                c.Do("click KimCuongManager.btnQuayNhanh", "click KimCuongManager.btnTuQuay", "wait 3", "click KimCuongManager.btnTuQuay");
                // The spin sent earlier already counts, so 2 needs at least one more from quick
                // spin with auto spin.
                Assert.True(Spins(c, "mini_kim_cuong_start") >= 2);
                // a shorter history (the other room type's) leaves none of the longer one's rows shown
                c.Do("click KimCuongManager.btnHistory", "wait 0.3", "click KimCuongManager.ChangeRoom", "wait 0.3", "click KimCuongManager.btnQuay")
                    .Expect("\"mini_kim_cuong_start\",{\"status\":0");
                c.Do("wait 4", "click KimCuongManager.btnHistory", "wait 0.3");
                // Exactly one row is active, the single spin in the new room type, so no rows are
                // left over from the longer history.
                Assert.Equal(1, KimCuongManager.instance.lstSlotHistoryElement.Count(r => r.activeSelf));
                c.Do("click KimCuongManager.btnHelp").Expect("[show] panelHelp");
                // btnTuQuay turns auto spin on before closing. NoMoreSpins then shows that closing
                // the panel ends it.
                c.Do("click KimCuongManager.btnTuQuay", "wait 0.5", "click KimCuongManager.Close PanelKimCuong").Expect("[hide] PanelKimCuong").Do("wait 1");
                NoMoreSpins(c, "mini_kim_cuong_start", "4");
            }
        }

        [Fact]
        public void J24_Jackpots_PerGameAndBet_GoldSilver_WinnersList()
        {
            using (Client c = Lobby())
            {
                c.Expect("nameGame = Kim Cương", 7).Do("wait 2.5");
                // the lobby's cao thấp counter: rooms 2, 3 and 4, each with its own pool
                Assert.Equal(3, Enumerable.Range(0, 3).Select(i => c.Host.Lines.FindLast(l => l.StartsWith("[text] btnOtherGame2/" + i + " = ")).Split(" = ")[1]).Distinct().Count());
                c.Do("click MoneyTopHu.CheckBetID 2").Expect("moneyHu = 100,0");
                // ChangeMoney flips isChangeMoney, which reads False afterwards.
                c.Do("click MoneyTopHu.ChangeMoney", "show MoneyTopHu.isChangeMoney").Expect("isChangeMoney = False");
                // Opening the winners list also sends get_no_hu_list.
                c.Do("click MoneyTopHu._showTopHuList").Expect("[show] topHuListPanel").Expect("\"get_no_hu_list\"");
            }
        }

        [Fact]
        public void SmallParts_LineButtonHoverPopupCardDragAbbreviatedJackpot()
        {
            using (Client c = Lobby())
            {
                // One click on a line button swaps its active image for the inactive one.
                c.Do("click ButtonLineObj.btnClick").Expect("[hide] imgActive").Expect("[show] imgDeActive");
                c.Do("click PointerUI.PointerEnter").Expect("[show] btnGameHover/1");
                c.Do("click PointerUI.PointerExit").Expect("[hide] btnGameHover/1");
                c.Do("click Nhap.An").Expect("[hide] popupNhap");
                c.Do("click DoProgress.displayGamePlayMiniPoker").Expect("[text] txtHuMiniPoker = ");
                // The last jackpot line printed must be abbreviated: digits, then K, M or B at the
                // end of the line.
                Assert.Matches(@"txtHuMiniPoker = \d+[KMB]$", c.Host.Lines.FindLast(l => l.Contains("txtHuMiniPoker = ")));
                c.Do("click DoProgress.loadGamePlayXiZach").Expect("[scene] XiDach");
                // The press stays down through DragCrad, which logs keo. DropCard, after the
                // release, logs tha.
                c.Do("press 5 0", "click XDCardObj.DragCrad").Expect("[log] keo");
                c.Do("release", "click XDCardObj.DropCard").Expect("[log] tha");
            }
        }
    }
}
