/*
 * A Unity component that fills one row of a poker history list from values passed to
 * SetInfoElement, and blanks every text with Clear. Money amounts go through _toPrettyString and
 * the result code becomes a hand-name label. The Text fields are expected to be assigned in the
 * inspector before either method is called.
 */
using UnityEngine;
using UnityEngine.UI;
public class PokerHistoryElement : MonoBehaviour {
    public Text txtPhien;
    public Text txtThoiGian;
    public Text txtCuoc;
    public Text txtKetQua;
    public Text txtNhan;
    public Text txtSoDu;

    /// <summary>
    /// Strings are shown as given, and each long is formatted with _toPrettyString, so the
    /// arguments need no formatting beforehand.
    /// </summary>
    public void SetInfoElement(string _phien, string _thoigian, long _cuoc, int _ketqua, long _nhan, long _sodu)
    {
        txtPhien.text = _phien;
        txtThoiGian.text = _thoigian;
        txtCuoc.text = _toPrettyString(_cuoc);
        // Codes 1 to 9 map to fixed hand-name labels and 0 shows "-". Any other code leaves
        // txtKetQua as it was, so a reused row keeps its earlier label unless Clear ran first.
        switch (_ketqua)
        {
            case 0:
                txtKetQua.text = "-";
                break;
            case 1:
                txtKetQua.text = "Nỗ hũ";
                break;
            case 2:
                txtKetQua.text = "Thùng phá sảnh";
                break;
            case 3:
                txtKetQua.text = "Tứ quý";
                break;
            case 4:
                txtKetQua.text = "Cù lũ";
                break;
            case 5:
                txtKetQua.text = "Thùng";
                break;
            case 6:
                txtKetQua.text = "Sảnh";
                break;
            case 7:
                txtKetQua.text = "Sám";
                break;
            case 8:
                txtKetQua.text = "Hai đôi";
                break;
            case 9:
                txtKetQua.text = "Đôi J+";
                break;
            default:
                break;
        }
        txtNhan.text = _toPrettyString(_nhan);
        txtSoDu.text = _toPrettyString(_sodu);
    }

    public void Clear()
    {
        txtPhien.text = string.Empty;
        txtThoiGian.text = string.Empty;
        txtCuoc.text = string.Empty;
        txtKetQua.text = string.Empty;
        txtNhan.text = string.Empty;
        txtSoDu.text = string.Empty;
    }

    /// <summary>
    /// Adds group separators for the current culture, e.g. 1234567 gives "1,234,567" and 5 gives
    /// "5".
    /// </summary>
    public string _toPrettyString(long number)
    {
        string str = string.Empty;
        // The format "#,0" keeps the sign, so -1234567 gives "-1,234,567".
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
