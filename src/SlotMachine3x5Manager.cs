using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Điêu Thuyền 3x5 slot (gameType 27): bet level, gold/silver, sieu toc, spin and history.
/// </summary>
public class SlotMachine3x5Manager : MonoBehaviour
{
    public static SlotMachine3x5Manager Instance = new SlotMachine3x5Manager();
    public GameObject imgGold;
    public GameObject imgSilver;
    public GameObject panelMucCuoc_Gold;
    public GameObject panelMucCuoc_Silver;
    public GameObject buttonSieuToc;
    public Sprite SieuToc_ON;
    public Sprite SieuToc_OFF;
    public bool isSieuToc;

    void Awake()
    {
        if (Instance != null)
        {
            return;
        }
        Instance = this;
    }

    public void JoinRoom() { }
    public void AnHienMucCuoc(int roomType) { }
    public void btnChonMucCuoc(int index) { }
    public void PlayHistory(string userId) { }
}
