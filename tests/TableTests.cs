/*
 * Drives the card tables and the slot end to end. Each test logs in a new account with the console
 * host and opens one game's room list, and Peer connections play against it over the server
 * protocol: creating rooms, seating, starting and drawing. The client is checked through the lines
 * it prints (scene, text, show and logged packets), and the server through its log. Helpers build
 * room payloads and read room ids from join replies or from the printed table id. ClickRoom maps a
 * room id to the list row the client drew for it.
 */
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Card tables, the 3x5 slot and the report form (scenes "XiDach" and "ThreeTrees").</summary>
    [Collection("server")]
    public class TableTests
    {
        readonly ServerFixture server;
        public TableTests(ServerFixture server) { this.server = server; }

        /// <summary>
        /// Logs in a new account, loads the scene, and only after the scene line and a 0.1 s wait
        /// clicks the game, ending at its room list.
        /// </summary>
        Client AtTables(string scene, string game)
        {
            Client c = LogInTests.LoggedIn(server, LogInTests.NewAccount(server));
            c.Do(scene == "XiDach" ? "click DoProgress.loadGamePlayXiZach" : "click DoProgress.loadGamePlay3Cay").Expect("[scene] " + scene);
            c.Do("wait 0.1", "click UIManager." + game).Expect("\"game_room_list\"");
            return c;
        }

        /// <summary>
        /// Reads the room id from the gameRoomInfo of a join reply.
        /// </summary>
        static int RoomOf(JsonElement joinReply) { return joinReply.GetProperty("gameRoomInfo").GetProperty("roomId").GetInt32(); }

        /// <summary>The payload that names a regular xì dách room.</summary>
        static object XiDach(int room) { return new { roomType = 1, gameType = 13, roomId = room, password = "" }; }

        /// <summary>A player sits at a regular xì dách room and is ready.</summary>
        static void SitReady(Peer player, int room)
        {
            // Joining and then readying, in this order, is what makes the player count as seated
            // and ready.
            player.Call("game_join_room", XiDach(room));
            player.Call("game_ready", XiDach(room));
        }

        /// <summary>A regular xì dách room the banker creates, with a player seated and ready.</summary>
        static int XiDachRoomWithReadyPlayer(Peer banker, Peer player)
        {
            // The create call is read through its game_join_room reply, which carries the new
            // room's id.
            int room = RoomOf(banker.Call("game_create_room", new { roomType = 1, gameType = 13, bet = 1000, password = "" }, "game_join_room"));
            SitReady(player, room);
            return room;
        }

        /// <summary>Refreshes the room list and clicks the row of that room.</summary>
        static void ClickRoom(Client c, int room)
        {
            // The refreshed list must contain the room before it is parsed; then a 0.2 s wait
            // precedes the click.
            c.Do("click UIManager.btnRefresh").Expect("\"roomId\":" + room + ",").Do("wait 0.2");
            string list = c.Host.Lines.FindLast(l => l.Contains("[\"game_room_list\""));
            // Substring(6) drops the six-character prefix printed before the packet, as in "[log]
            // ", leaving a JSON array whose second element is the payload.
            JsonElement rooms = JsonDocument.Parse(list.Substring(6)).RootElement[1].GetProperty("gameRooms");
            // The row is the room's position in gameRooms, which is also the index of the
            // XDRoomObj clicked; for rooms [7, 9] and room 9 the row is 1.
            int row = 0;
            while (rooms[row].GetProperty("roomId").GetInt32() != room) row++;
            c.Do("click XDRoomObj[" + row + "].btnJoinRoom");
        }

        [Fact]
        public void J10_Lobby_PickGameAndType_ListFills_RefreshHelpBack()
        {
            using (Peer peer = new Peer(server))
            using (Peer second = new Peer(server))
            using (Peer third = new Peer(server))
            using (Client c = AtTables("XiDach", "btnGame_XiDzach"))
            {
                // three new rooms in one list, more than the rows made so far: a row for each
                int[] rooms = new[] { peer, second, third }.Select(p => RoomOf(p.Call("game_create_room", new { roomType = 0, gameType = 13, bet = 10000, password = "" }, "game_join_room"))).ToArray();
                // btnPlay_WithGold lists the VIP rooms (roomType 0), the type the three peers just
                // made.
                c.Do("click UIManager.btnPlay_WithGold").Expect("[text] txtTittle = Xì Dzách - VIP");
                // Each row shows the room id plus one, so room 4 is printed as 5.
                foreach (int room in rooms) c.Expect("txtSoPhong = " + (room + 1));
                c.Do("click UIManager.btnRefresh").Expect("\"game_room_list\"");
                // btnPlay_WithSilver switches to regular rooms, whose list is expected empty here.
                c.Do("click UIManager.btnPlay_WithSilver").Expect("[text] txtTittle = Xì Dzách - Thường").Expect("\"gameRooms\":[]");
                c.Do("click UIManager.btnHelp", "click UIManager.btnBack").Expect("[hide] panelSelectRoom");
            }
        }

        [Fact]
        public void J11_CreateRoomWithBetAndPassword_PlayNowSeats()
        {
            using (Peer peer = new Peer(server))
            using (Client c = AtTables("XiDach", "btnGame_XiDzach"))
            {
                // Bet option 1 gives a 10000 bet; the client creates the room with password 1234
                // and sits at it.
                c.Do("click UIManager.btnShowCreateRoom", "click UIManager.btnSelectBet_CreateRoom 1", "type UIManager.txtMKCreateRoom 1234",
                    "click UIManager.btnCreateRoom").Expect("[text] txtLogBet = 10000").Expect("[show] panel_XiDzach");
                // The room id is cut from the last printed table id, since "[text] txtIdTable = "
                // is 20 characters.
                int room = int.Parse(c.Host.Lines.FindLast(l => l.StartsWith("[text] txtIdTable = ")).Substring(20));
                // A wrong password is answered with status 3, the right one with status 0.
                Assert.Equal(3, peer.Call("game_join_room", new { gameType = 13, roomId = room, roomType = 1, password = "x" }).GetProperty("status").GetInt32());
                Assert.Equal(0, peer.Call("game_join_room", new { gameType = 13, roomId = room, roomType = 1, password = "1234" }).GetProperty("status").GetInt32());
                // Once the peer is seated, its name appears on the client's table.
                c.Expect("Ten = " + peer.Nickname);
            }
            using (Client c = AtTables("XiDach", "btnGame_XiDzach"))
            {
                // Play now seats a second new client at a table it did not pick.
                c.Do("click UIManager.btnPlayNow").Expect("Send game_play_now").Expect("[text] txtIdTable = ");
            }
        }

        [Fact]
        public void J12_JoinClickedRoom_WrongPasswordRefused_LeaveAndKick()
        {
            using (Peer open = new Peer(server))
            using (Peer locked = new Peer(server))
            using (Peer vip = new Peer(server))
            using (Client c = AtTables("ThreeTrees", "btnGame_3cay_Chuong"))
            {
                // Three gameType 24 rooms: one open, one locked with "pw", and one VIP room.
                open.Call("game_create_room", new { roomType = 1, gameType = 24, bet = 1000, password = "" }, "game_join_room");
                int room = RoomOf(locked.Call("game_create_room", new { roomType = 1, gameType = 24, bet = 1000, password = "pw" }, "game_join_room"));
                int vipRoom = RoomOf(vip.Call("game_create_room", new { roomType = 0, gameType = 24, bet = 1000, password = "" }, "game_join_room"));
                ClickRoom(c, room);
                // Clicking the locked room opens the password prompt, which names that room.
                c.Expect("[text] idPhong_NhapMatKhau = " + room);
                // a room of the other type is not there for the regular list's join
                c.Do("click ThreeTreesManager.btnJoinRoom_NoPass " + vipRoom).Expect("= Phòng không tồn tại");
                // A wrong password prints the refusal and sends the client back to the room list.
                c.Do("type UIManager.txtMatKhauRoom nope", "click UIManager.btnJoinRoom_Pass").Expect("= Sai mật khẩu phòng").Expect("[show] panelSelectRoom");
                c.Do("type UIManager.txtMatKhauRoom pw", "click UIManager.btnJoinRoom_Pass").Expect("[text] txtIdTable = " + room).Expect("Ten = " + locked.Nickname);
                c.Do("click UIManager.btnLeaveRoom").Expect("[show] panelSelectRoom");
                // Joining again without retyping succeeds, so the password typed earlier is still
                // in the field.
                c.Do("click UIManager.btnJoinRoom_Pass").Expect("\"game_join_room\",{\"status\":0");
                // The room owner kicks the client by the name stored in the client's PlayerPrefs.
                locked.Send("game_kick_room", new { nickname = UnityEngine.PlayerPrefs.GetString("name") });
                c.Expect("[show] panelKickRoom").Expect("[text] txtLogKickRoom = Bạn đã bị chủ phòng mời ra khỏi bàn");
                c.Do("click UIManager.btnKickroom").Expect("[show] panelSelectRoom");
            }
            // leaving while the auto-ready countdown runs, then watching that room's round: the client keeps running
            using (Peer banker = new Peer(server))
            using (Peer player = new Peer(server))
            using (Client c = AtTables("XiDach", "btnGame_XiDzach"))
            {
                int room = XiDachRoomWithReadyPlayer(banker, player);
                ClickRoom(c, room);
                // Another player's readiness starts the client's auto-ready countdown.
                c.Expect("Tự động sẵn sàng trong");
                c.Do("click XiDachManager.btnBackToSelectRoom").Expect("Send LeaveRoom");
                // The round starts after the client has left, so clicking the room again makes it
                // a watcher.
                Assert.Equal(0, banker.Call("game_start", XiDach(room)).GetProperty("status").GetInt32());
                // The rejoin runs on a task bounded to 30 s, so a hang fails the test instead of
                // blocking the run.
                Assert.True(Task.Run(() => { ClickRoom(c, room); c.Expect("[text] txtResult = Đang xem...").Do("wait 1.5"); }).Wait(30000), "the client froze");
            }
        }

        [Fact]
        public void J13_XiDachRound_ReadyStartDrawRevealFinish()
        {
            using (Peer banker = new Peer(server))
            using (Peer player = new Peer(server))
            using (Client c = AtTables("XiDach", "btnGame_XiDzach"))
            {
                int room = XiDachRoomWithReadyPlayer(banker, player);
                ClickRoom(c, room);
                c.Expect("[text] txtIdTable = " + room);
                // Status 0 is the server accepting the client's ready.
                c.Do("click XiDachManager.btnReady").Expect("\"game_ready\",{\"status\":0}");
                Assert.Equal(0, banker.Call("game_start", XiDach(room)).GetProperty("status").GetInt32());
                // The draw button must appear within 5 s of the start notice.
                c.Expect("\"game_start_notify\"").Expect("[show] _btnBocBai", 5);
                c.Do("click XiDachManager.btnBocBai").Expect("\"game_boc_bai\",{\"status\":0");
                // btnLatBai ends the client's turn with xi_dach_finish_boc_bai.
                c.Do("click XiDachManager.btnLatBai").Expect("\"xi_dach_finish_boc_bai\",{\"status\":0");
                player.Call("game_boc_bai", XiDach(room));
                player.Call("xi_dach_finish_boc_bai", XiDach(room));
                // The banker reads the next state change, the one that follows both players
                // finishing, before it draws.
                banker.Next("xi_dach_state_change");
                // each seat shows its own cards: the banker's draw after another player's gives it three
                banker.Call("game_boc_bai", XiDach(room));
                // The short wait lets the client lay out the banker's cards before its seat is
                // inspected.
                c.Expect("\"game_boc_bai_notify\",{\"nickName\":\"" + banker.Nickname).Do("wait 0.1");
                // Finds the banker's seat by nickname, then counts the card images that have a
                // texture.
                XDPlayerObj seat = XiDachManager.instance.lstPlayer.Select(p => p.GetComponent<XDPlayerObj>()).First(p => p.nickname == banker.Nickname);
                Assert.Equal(3, seat.lstCard.Count(card => card.GetComponent<RawImage>().texture != null));
                banker.Call("xi_dach_finish_boc_bai", XiDach(room));
                c.Expect("\"game_finish\"").Expect("txtmoneyWin = ");
                // The server logs each finished round with its room and gameType.
                Assert.True(server.Logged("[round] room " + room + " gameType 13"));
                // The check runs over every line of the run, not only the lines since the last Do.
                Assert.DoesNotContain(c.Host.Lines, l => l.StartsWith("[error]"));
            }
            // the client as banker: its finished hand is revealed once, after the auto-reveal countdown
            using (Peer player = new Peer(server))
            using (Client c = AtTables("XiDach", "btnGame_XiDzach"))
            {
                // The client creates the room, so here it is the banker.
                c.Do("click UIManager.btnShowCreateRoom", "click UIManager.btnSelectBet_CreateRoom 1", "click UIManager.btnCreateRoom").Expect("[text] txtIdTable = ");
                int room = int.Parse(c.Host.Lines.FindLast(l => l.StartsWith("[text] txtIdTable = ")).Substring(20));
                SitReady(player, room);
                // With a ready player seated, the client sends StartGame without a click.
                c.Expect("Send StartGame !!!");
                player.Next("game_start_notify");
                player.Call("xi_dach_finish_boc_bai", XiDach(room));
                c.Expect("[show] _btnBocBai", 5);
                // Draws at most three times, stopping once a game_boc_bai reply ends with
                // isFinishBocBai 1; the check scans all printed lines.
                for (int i = 0; i < 3 && !c.Host.Lines.Any(l => l.StartsWith("[log] [\"game_boc_bai\"") && l.EndsWith("\"isFinishBocBai\":1}]")); i++)
                    c.Do("click XiDachManager.btnBocBai").Expect("\"game_boc_bai\",{\"status\":0");
                c.Do("wait 2");
                // Printed looks only at lines from the 2 s wait, so the countdown must still be
                // running then.
                Assert.False(c.Printed("Send LatBai"));
                c.Expect("\"game_finish\"", 8);
                // Counted over the whole run, not just since the last Do.
                Assert.Equal(1, c.Host.Lines.Count(l => l == "[log] Send LatBai !!!"));
            }
        }

        [Fact]
        public void J14_BaCayRound_BothGameTypes_CardsHostMarkResults()
        {
            // Plays one round for each three-card game type, 11 and 24, each opened by its own
            // button.
            foreach (var (button, gameType) in new[] { ("btnGame_3cay_NhatAnTat", 11), ("btnGame_3cay_Chuong", 24) })
            {
                using (Peer banker = new Peer(server))
                using (Client c = AtTables("ThreeTrees", button))
                {
                    int room = RoomOf(banker.Call("game_create_room", new { roomType = 1, gameType, bet = 1000, password = "" }, "game_join_room"));
                    ClickRoom(c, room);
                    // The banker's seat is drawn with the host hat.
                    c.Expect("/hatOfHost");
                    // After ready, the client waits for the room owner to start.
                    c.Do("click ThreeTreesManager.btnReady").Expect("[text] txtResult = Chờ chủ phòng bắt đầu...");
                    Assert.Equal(0, banker.Call("game_start", new { roomType = 1, gameType, roomId = room }).GetProperty("status").GetInt32());
                    // The result shows points (txtDiem) and money won.
                    c.Expect("\"game_finish\"").Expect("txtDiem = ").Expect("txtmoneyWin = ");
                    Assert.DoesNotContain(c.Host.Lines, l => l.StartsWith("[error]"));
                }
            }
        }

        [Fact]
        public void J15_DieuThuyenSlot_BetLevelsSpinHistory()
        {
            using (Client c = AtTables("XiDach", "btnGame_XiDzach"))
            {
                // Opening the slot panel also joins its room.
                c.Do("click UIManager.btnGame_DieuThuyen3x5").Expect("[show] panel_DieuThuyen3x5").Expect("\"mini_tam_quoc_join_room\"");
                // Opens the bet levels, picks level 2, which sets a 10000 bet, and turns on fast
                // spin.
                c.Do("click SlotMachine3x5Manager.AnHienMucCuoc 1", "click SlotMachine3x5Manager.btnChonMucCuoc 2", "click SlotMachine3x5Manager.btnSieuToc")
                    .Expect("\"bet\":10000");
                c.Do("click SlotMachine3x5Manager.btnQuay").Expect("\"mini_tam_quoc_start\",{\"status\":0").Expect("[text] txtMoney = ");
                // The history row for that spin shows 200,000 staked.
                c.Do("click SlotMachine3x5Manager.PlayHistory").Expect("txtSoTienDat = 200,000");
            }
        }

        [Fact]
        public void J16_Report_TooShortRefused_SentOnesReachServer()
        {
            using (Client c = AtTables("XiDach", "btnGame_XiDzach"))
            {
                // "abc" has 3 characters, below the 5 to 100 rule, so it is refused.
                c.Do("click UIManager.btnReport", "type UIManager.inpReport abc", "click UIManager.btnReport_XacNhan").Expect("phản hồi phải có từ 5 - 100 ký tự");
                // "Bàn bị lag" has 10 characters and is accepted.
                c.Do("type UIManager.inpReport Bàn bị lag", "click UIManager.btnReport_XacNhan").Expect("Cảm ơn bạn đã gửi phản hồi");
                // The server logs each report with the player's name and text.
                Assert.True(server.Logged("[report] " + UnityEngine.PlayerPrefs.GetString("name") + ": Bàn bị lag"));
            }
        }
    }
}
