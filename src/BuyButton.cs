using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A shop button with a price. A click that the gold covers spends the price and hands this button
/// to the shop's handler; otherwise nothing happens.
/// </summary>
public class BuyButton : MonoBehaviour
{
    [SerializeField] int _price;
    [SerializeField] bool _isBullet;
    [SerializeField] UnityEvent<BuyButton> _onBuy = new UnityEvent<BuyButton>();

    public bool isBullet { get { return _isBullet; } }

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        if (GameManager.instance.gold < _price)
            return;

        GameManager.instance.SpendGold(_price);
        _onBuy.Invoke(this);
    }
}
