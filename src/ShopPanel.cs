/*
 * Shows the player's gold with digit grouping, such as 1234567 as "1,234,567 g", refreshing every
 * frame so purchases made elsewhere appear at once. The OK button is passed on to
 * GameManager.OnOkClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour
{
  [SerializeField] private Button _okButton;
  [SerializeField] private Text _goldText;

  private void Awake()
  {
    _okButton.onClick.AddListener( OnClick );
  }

  private void OnEnable()
  {
    _goldText.text = GameManager.instance.gold.ToString( "n0" ) + " g";
  }

  private void LateUpdate()
  {
    GoldUpdate();
  }

  private void GoldUpdate()
  {
    _goldText.text = GameManager.instance.gold.ToString( "n0" ) + " g";
  }

  public void OnClick()
  {
    GameManager.instance.OnOkClick();
  }

}
