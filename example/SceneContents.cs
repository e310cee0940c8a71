// The console host's scenes, one method a scene: the objects the code finds by name or tag, the
// scripts, and what starts hidden. Everything else is wired by Scenes.cs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ConsoleHost
{
    public partial class Host
    {
        /// <summary>
        /// Fills, once and before any Host exists, the static tables that Make, Wire and Size in
        /// Scenes.cs read. Size tries the "Script.field" key before the bare field name, so
        /// "MoneyTopHu.btnButton" gives MoneyTopHu three buttons while GameManager's btnButton gets
        /// two. A scene array with no entry gets 2 elements and a scene list gets 0. Arrays are
        /// made at exactly the listed length, so each size must cover the highest index the scripts
        /// reach.
        /// </summary>
        static Host()
        {
            // Lobby (TaiXiu): sizes as the scripts index them.
            foreach (var (field, n) in new (string, int)[]
            {
                ("GameManager.allGamePlay", 5), ("GameManager.btnButton", 2), ("btnOrderMiniPoker", 3), ("btnOrderMini3Cay", 3),
                ("btnOrderMiniBomTan", 3), ("btnOrderMiniCaoThap", 5), ("lightButtonOrderGold", 3), ("lightButtonOrderSilver", 3),
                ("lightButtonOrderGoldMiniCaoThap", 5), ("lightButtonOrderSilverMiniCaoThap", 5), ("btnPanelSeeInfo", 4),
                ("panelSeeInfo", 4), ("txtMoneyWinBomTan", 3), ("btnOtherGame", 6), ("iconGame", 6), ("diamondElement", 9),
                ("btnDuongElement", 20), ("panelButtonDongDatCuocElement", 20), ("_btnChangeBet", 3), ("diamondImage", 7),
                // card tables
                ("XiDachManager.lstCard", 52), ("XiDachManager.lstPlayer", 6), ("lstCardtoShare", 6), ("XDPlayerObj.lstCard", 5),
                ("effectResult", 3), ("ThreeTreesManager.lstCard", 52), ("ThreeTreesManager.lstPlayer", 6), ("lstSelectBet", 10),
                ("slotElement", 15), ("slotImage", 7), ("btnMucCuoc", 6),
                // lobby games
                ("imgDice", 3), ("sprDice", 6), ("sprSoiCau", 2), ("sprCards", 52), ("cardMiniPoker", 5), ("cardMini3Cay", 3),
                ("reelBomTan", 3), ("sprBomTan", 6), ("col", 8), ("topHuElement", 6), ("MoneyTopHu.btnButton", 3), ("imgIconMoney", 2),
            }) Sizes[field] = n;
            // Each of the eight col objects gets six inactive children, named "col0/0" and so on,
            // because the soi cầu drawing counts childCount before it reaches a dot. Make looks
            // this up by the bare field name.
            Children["col"] = 6;
            // kim cương line tiles: InfoNumberElement redraws "circle" and "image" tiles
            Tags["btnDuongElement"] = "circle";
            // Make looks tags up by the part of the key after the first dot, so every object made
            // for these two fields carries the tag, whichever script owns the field.
            Tags["panelButtonDongDatCuocElement"] = "image";
            // These prefabs sit under the inactive Prefabs holder and carry the row script,
            // because filling a history row instantiates the prefab and calls GetComponent for
            // that script on the copy.
            foreach (var (field, script) in new[] { ("historyTaiXiuItem", typeof(TaiXiuHistoryElenment)), ("historyMiniPokerItem", typeof(PokerHistoryElement)),
                ("historyMini3CayItem", typeof(HistoryElement)), ("historyCaoThapItem", typeof(HistoryElement)), ("historyBomTanItem", typeof(HistoryElement)) })
                Prefabs[field] = new[] { script };
            // These prefabs carry no script: their rows are filled by looking children up by name,
            // which MissingChild can answer for host-built objects.
            foreach (string f in new[] { "topTaiXiuItem", "itemTemplate", "topHuListItem", "moneyChangeLogItem", "itemThongKePanel", "agencyItem", "moneyHistoryItem" })
                Prefabs[f] = new System.Type[0];
            // For fields of these scripts, Make hides any object whose name starts with one of
            // PanelPrefixes, except names starting with panelMucCuoc.
            foreach (System.Type t in new[] { typeof(GameManager), typeof(ProfileUser), typeof(KimCuongManager), typeof(MoneyTopHu), typeof(ThongKeDaiLyManager), typeof(SlotMachine3x5Manager) })
                ClosedPanels.Add(t);
            Prefabs["roomPrefabs"] = new[] { typeof(XDRoomObj) };
            Prefabs["slotHistoryElement"] = new[] { typeof(HistoryElement) };
            // The misspelt field name is matched as it stands, so it needs its own entry beside
            // slotHistoryElement.
            Prefabs["SlotHitoryElement"] = new[] { typeof(HistoryElement) };
            // These objects are placed at y 2000, which Moved counts as hidden.
            // "ThreeTreesManager.panelHelp" is keyed with its script, so a panelHelp field on any
            // other script stays on the canvas.
            foreach (string f in new[] { "panelLoading", "panelDialog", "panel_3cay", "panel_XiDzach", "panel_DieuThuyen3x5", "panelSelectRoom",
                "panelNhapMatKhau_JoinRoom", "panelCreateroom", "panelCreateRoom_Gold", "panelCreateRoom_Silver", "panelLeaveRoom",
                "panelKickRoom", "panelReport", "ThreeTreesManager.panelHelp" }) Offscreen.Add(f);
            // Objects made for these fields start inactive, whichever script owns them.
            foreach (string f in new[] { "panelNhapTen", "panelLoadAutoLogin", "buttonBack", "imgCapcha", "panelChangeLink",
                "_btnBocBai", "_btnLatBai", "buttonReady", "buttonBatDau", "hatOfHost" }) Hidden.Add(f);
        }

        /// <summary>
        /// Set writes these fields before wiring, and Wire skips a field that is already filled, so
        /// these scene objects take the place of made ones. The roots stay inactive until
        /// BuildScene has wired everything.
        /// </summary>
        void BuildLogIn(List<GameObject> roots)
        {
            // Managers runs first (the project's script order): the other scripts listen through it.
            GameObject managers = Root(roots, "Managers", typeof(Managers));
            GameObject canvas = Root(roots, "Canvas");
            GameObject login = Named("LogIn", canvas, typeof(LogIn));
            Named("Logo", canvas, typeof(LogoChangeLink));
            GameObject reconnecting = Named("Reconnecting", canvas);
            // Starts inactive; Managers receives it below as panelReconnecting.
            reconnecting.SetActive(false);
            GameObject txtLog = Named("txtLog", canvas);
            GameObject dialog = Named("Panel_Dialog", canvas);
            GameObject txtTenDN = Named("txtTenDN", canvas);
            // Tagged so that a lookup by the tag txtTenDN finds this object.
            txtTenDN.tag = "txtTenDN";
            LogIn script = login.GetComponent<LogIn>();
            Set(script, "txtLog", txtLog.AddComponent<Text>());
            Set(script, "panelRegister", Named("PanelRegister", canvas));
            Set(script, "panelLogIn", Named("PanelLogIn", canvas));
            Set(script, "panelDialog", dialog);
            dialog.transform.localPosition = new Vector3(0, 2000, 0);
            // Panel_Dialog has no children at this point; because it is host-built, reaching child
            // 0 and then that child's child 2 has them made on demand.
            Set(script, "txtDiaLog", dialog.transform.GetChild(0).GetChild(2).gameObject.AddComponent<Text>());
            Set(script, "txtTenDN", txtTenDN.AddComponent<InputField>());

            foreach (string panel in new[] { "panelQuenMK", "panelNhapCode_QuenMK" })
                Set(script, panel, Named(panel, login));
            // Both panels are read back through the fields just set and parked at y 3000, off the
            // canvas, so they start hidden by position.
            script.panelQuenMK.transform.localPosition = script.panelNhapCode_QuenMK.transform.localPosition = new Vector3(0, 3000, 0);
            // Managers gets the scene's own LogIn object and reconnecting panel, so its fields
            // point at these objects rather than at newly made ones.
            Set(managers.GetComponent<Managers>(), "LogIn", login);
            Set(managers.GetComponent<Managers>(), "panelReconnecting", reconnecting);
        }

        void BuildTaiXiu(List<GameObject> roots)
        {
            Root(roots, "Managers", typeof(Managers));
            GameObject canvas = Root(roots, "Canvas");
            // GameManager and DoProgress sit on the same lobby object, and the five game panels
            // are made as children of it.
            GameObject lobby = Named("GameManager", canvas, typeof(GameManager), typeof(DoProgress));
            GameObject[] games = new[] { "PanelMiniPoker", "PanelMini3Cay", "PanelCaoThap", "PanelBomTan", "PanelKimCuong" }.Select(n => Named(n, lobby)).ToArray();
            foreach (GameObject g in games) g.SetActive(false);
            // This array has five panels, matching Sizes; because it is already non-empty, Wire
            // leaves it as set here.
            Set(lobby.GetComponent<GameManager>(), "allGamePlay", games);
            // Each manager gets its own named object. When another script's field asks for a game
            // script, Make returns the instance already in the scene instead of making a new one.
            Named("UIManager", canvas, typeof(UIManager));
            Named("SlotMachine3x5Manager", canvas, typeof(SlotMachine3x5Manager));
            Named("ProfileUser", canvas, typeof(ProfileUser));
            Named("KimCuongManager", canvas, typeof(KimCuongManager));
            Named("MoneyTopHu", canvas, typeof(MoneyTopHu));
            Named("ThongKeDaiLyManager", canvas, typeof(ThongKeDaiLyManager));
            // small parts on the lobby's buttons and pop-ups
            Named("btnDuongKimCuong", canvas, typeof(ButtonLineObj));
            GameObject hover = Named("btnGameHover", canvas, typeof(PointerUI));
            Node("btnGameHover/0", hover);
            Node("btnGameHover/1", hover).SetActive(false);
            Named("popupNhap", canvas, typeof(Nhap));
        }

        /// <summary>"XiDach" holds XiDachManager, "ThreeTrees" ThreeTreesManager: both listen to the same game_* events.</summary>
        void BuildTables(List<GameObject> roots, bool xiDach)
        {
            // Managers, Canvas, UIManager and SlotMachine3x5Manager are common to both tables.
            // xiDach chooses between XiDachManager plus a CardDrag object carrying XDCardObj, or
            // ThreeTreesManager on its own.
            Root(roots, "Managers", typeof(Managers));
            GameObject canvas = Root(roots, "Canvas");
            Named("UIManager", canvas, typeof(UIManager));
            if (xiDach) Named("XiDachManager", canvas, typeof(XiDachManager));
            if (xiDach) Named("CardDrag", canvas, typeof(XDCardObj));
            else Named("ThreeTreesManager", canvas, typeof(ThreeTreesManager));
            Named("SlotMachine3x5Manager", canvas, typeof(SlotMachine3x5Manager));
        }
    }
}
