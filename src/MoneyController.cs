using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's coins and their counter.
/// </summary>
public class MoneyController : Singleton<MoneyController>
{
    public Transform FlyGoldTarget;
    public Text moneyText;
    public int money;

    void Start()
    {
        moneyText.text = money.ToString();
    }

    public bool CanBuy(int price)
    {
        return money >= price;
    }

    public void AddMoney(int value)
    {
        AddMoneyWithoutSound(value);
        if (value > 0)
        {
            SoundsController.instance.PlaySoundUI(AudioTypes.GOLD_GET);
        }
    }

    public void AddMoneyWithoutSound(int value)
    {
        money += value;
        moneyText.text = money.ToString();
    }

    /// <summary>
    /// The flying coins that show what was paid.
    /// </summary>
    public void CreateMoneyAnimation(string text)
    {
        Debug.Log("Coins spent: " + text);
    }
}
