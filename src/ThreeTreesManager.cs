using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ba cây tables (gameType 11 "nhất ăn tất" and 24 "chương", taken from UIManager.gameType).
/// </summary>
public class ThreeTreesManager : MonoBehaviour
{
    public static ThreeTreesManager Instance = new ThreeTreesManager();

    void Awake()
    {
        if (Instance != null)
        {
            return;
        }
        Instance = this;
    }

    public void GetRoomList(int roomType) { }
    public void btnCreateRoom(int roomType, long bet, string pass) { }
    public void btnPlayNow(int roomType) { }
    public void btnRefresh() { }
    public void btnHelp() { }
    public void btnBack() { }
    public void btnJoinRoom_NoPass(int id) { }
    public void btnJoinRoom_Pass(int id, string pass) { }
    public void btnKickRoom() { }
    public void btnBackToSelectRoom() { }
    public void btnBackToSelectRoom_OK() { }
}
