/*
 * Stores one room's listing data, shows it in a lobby row and passes a join click to the UI
 * manager. SetInfoRoom copies the values into the fields and fills the texts, lock icon and
 * bet-type texture. btnJoinRoom then reads the stored id and isPassword, so it relies on
 * SetInfoRoom having run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class XDRoomObj : MonoBehaviour
{
    public int id;
    public long bet;
    public int currentPlayer;
    public int maxPlayer;
    public int isPassword;
    public Text txtSoPhong;
    public Text txtMucCuoc;
    public Text txtTinhtrang;
    public Image imgPassword;
    public GameObject imgMucCuoc;
    public Sprite sprGold;
    public Sprite sprSilver;

    public void SetInfoRoom(int _id, long _bet, int _currentP, int _maxP, int _isPass, int _betType)
    {
        id = _id;
        bet = _bet;
        currentPlayer = _currentP;
        maxPlayer = _maxP;
        isPassword = _isPass;
        if (txtSoPhong != null)
        {
            // The shown room number is one higher than the id, so id 0 displays as "1".
            txtSoPhong.text = (id + 1).ToString();
        }
        if (txtMucCuoc != null)
        {
            txtMucCuoc.text = _toPrettyString(bet);
        }
        if (txtTinhtrang != null)
        {
            txtTinhtrang.text = currentPlayer.ToString() + " / " + maxPlayer.ToString();
        }
        if (isPassword == 1)
        {
            imgPassword.gameObject.SetActive(true);
        }
        else
        {
            imgPassword.gameObject.SetActive(false);
        }

        // Bet type 0 picks the gold sprite's texture; any other value picks silver.
        if (_betType == 0)
        {
            imgMucCuoc.GetComponent<RawImage>().texture = sprGold.texture;
        }
        else
        {
            imgMucCuoc.GetComponent<RawImage>().texture = sprSilver.texture;
        }
    }

    public void btnJoinRoom()
    {
        // The id is set on the manager before branching, so the password panel path has it too.
        UIManager.Instance.id_JoinRoom = id;
        if (isPassword == 0)
        {
            UIManager.Instance.btnJoinRoom_NoPass();
        }
        else
        {
            UIManager.Instance.btnEnable_PanelNhapMatKhauRoom(id);
        }
    }

    public string _toPrettyString(long number)
    {
        string prettyString = string.Empty;

        if (number != 0)
        {
            // "#,0" groups digits: 1500000 gives "1,500,000", 5 gives "5".
            prettyString = string.Format("{0:#,0}", number);
        }
        else
        {
            prettyString = "0";
        }

        return prettyString.Trim();
    }
}
