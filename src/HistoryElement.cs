/*
 * Fills one row of a history list. SetInfoElement writes six values into Text fields, formats the
 * three money amounts through _toPrettyString and turns a numeric result code into a label. Clear
 * blanks every field so the row can be reused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HistoryElement : MonoBehaviour
{
    public Text txtPhien;
    public Text txtSoTienDat;
    public Text txtGioQuay;
    public Text txtKetQua;
    public Text txtSoTienNhan;
    public Text txtSoDu;
    public void SetInfoElement(string _phien, long _soTienDat, string _gioQuay, int _ketQua, long _soTienNhan, long _soDu)
    {
        txtPhien.text = _phien;
        txtSoTienDat.text = _toPrettyString(_soTienDat);
        txtGioQuay.text = _gioQuay;
        // Result codes 0, 1 and 2 each pick a fixed label. Any other code leaves txtKetQua holding
        // whatever text it had before, which can include the previous row's result.
        if(_ketQua == 0)
        {
            txtKetQua.text = "Thua";
        }
        if(_ketQua == 1)
        {
            txtKetQua.text = "Nổ hũ";
        }
        if(_ketQua == 2)
        {
            txtKetQua.text = "Thắng";
        }
        txtSoTienNhan.text = _toPrettyString(_soTienNhan);
        txtSoDu.text = _toPrettyString(_soDu);
    }
    public void Clear()
    {
        txtPhien.text = string.Empty;
        txtSoTienDat.text = string.Empty;
        txtGioQuay.text = string.Empty;
        txtKetQua.text = string.Empty;
        txtSoTienNhan.text = string.Empty;
        txtSoDu.text = string.Empty;
    }
    /// <summary>
    /// "#,0" adds group separators: 5→"5", 1234567→"1,234,567" (separator follows the current
    /// culture).
    /// </summary>
    public string _toPrettyString(long number)
    {
        string _prettyString = string.Empty;
        // Zero returns the literal "0". Every other value, negatives included, goes through the
        // grouping format, so -1500 becomes "-1,500" under a comma-grouping culture.
        if (number != 0)
        {
            _prettyString = string.Format("{0:#,0}", number);
        }
        else
        {
            _prettyString = "0";
        }
        return _prettyString.Trim();
    }
}
