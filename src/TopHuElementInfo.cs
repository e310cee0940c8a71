/*
 * Shows one game row with an icon, a name and an amount that counts up. SetInfo writes the texts
 * and starts a two-second tween of moneyPlayer, and FixedUpdate then rewrites moneyHu from
 * moneyPlayer every fixed step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TopHuElementInfo : MonoBehaviour
{
    public Image iconGame;
    public Text nameGame;
    public Text moneyHu;
    private long moneyPlayer = 0;

    public void Clear()
    {
        nameGame.text = string.Empty;
        moneyHu.text = string.Empty;
    }

    public void SetInfo(Sprite _iconGame, string _nameGame, string _moneyHu,long money)
    {
        iconGame.GetComponent<Image>().sprite = _iconGame;
        nameGame.text = _nameGame;
        moneyHu.text = _moneyHu;
        // Clear leaves moneyPlayer untouched, so the tween starts from the last shown amount
        // rather than zero.
        DOTween.To(() => moneyPlayer, x => moneyPlayer = x, money, 2);
    }

    public string _toPrettyString(long number)
    {
        string tempText = string.Empty;

        if (number != 0)
        {
            tempText = string.Format("{0:#,0}", number);
        }
        else
        {
            tempText = "0";
        }

        return tempText.Trim();
    }

    void FixedUpdate()
    {
        if (moneyHu != null)
        {
            moneyHu.text = _toPrettyString(moneyPlayer);
        }
    }

}
