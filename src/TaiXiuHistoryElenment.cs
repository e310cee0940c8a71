/*
 * A Unity component that fills one row of a Tai Xiu history list from the values passed to
 * SetInfoElement. It turns the bet side and the outcome codes into labels and formats the three
 * amounts, and Clear blanks every field. The Text fields must be assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
public class TaiXiuHistoryElenment : MonoBehaviour {
    public Text txtPhien;
    public Text txtThoiGian;
    public Text txtDat;
    public Text txtVe;
    public Text txtCuoc;
    public Text txtHoanTra;
    public Text txtNhan;
    public void SetInfoElement(string _phien,string _thoigian,int _dat,int _ve,long _cuoc,long _hoantra,long _nhan)
    {
        txtPhien.text = _phien;
        txtThoiGian.text = _thoigian;
        // Only 1 and 2 are mapped. Any other value leaves txtDat unchanged rather than writing
        // "-".
        switch (_dat)
        {
            case 1:
                txtDat.text = "Tài";
                break;
            case 2:
                txtDat.text = "Xỉu";
                break;
            default:
                break;
        }

        // Unlike the bet side, 3 maps to "BACK", and every unknown value writes "-". For example,
        // 0 gives "-".
        switch (_ve)
        {
            case 1:
                txtVe.text = "Tài";
                break;
            case 2:
                txtVe.text = "Xỉu";
                break;
            case 3:
                txtVe.text = "BACK";
                break;
            default:
                txtVe.text = "-";
                break;
        }
        // Stake, refund and winnings all share the grouping format, so 0 shows "0" and not an
        // empty field.
        txtCuoc.text  = _toPrettyString(_cuoc);
        txtHoanTra.text = _toPrettyString(_hoantra);
        txtNhan.text  = _toPrettyString(_nhan);
    }

    public void Clear()
    {
        txtPhien.text = string.Empty;
        txtThoiGian.text = string.Empty;
        txtDat.text = string.Empty;
        txtVe.text = string.Empty;
        txtCuoc.text = string.Empty;
        txtHoanTra.text = string.Empty;
        txtNhan.text = string.Empty;
    }

    /// <summary>
    /// Same formatting as the poker row: 1234567 gives "1,234,567", and 5 gives "5".
    /// </summary>
    public string _toPrettyString(long number)
    {
        string str = string.Empty;
        if (number != 0)
        {
            str = string.Format("{0:#,0}", number);
        }
        else
        {
            str = "0";
        }
        return str.Trim();
    }
}
