/*
 * When pressed, plays a button sound, then broadcasts saleButtonMessage through Messenger.
 */
using UnityEngine;
using UnityEngine.UI;
using SharedCore;

public class SaleButton : MonoBehaviour
{
  public static string saleButtonMessage = "saleButtonMessage";

  public void OnSaleButtonPressed()
  {
    AudioAssistant.Shot("UIButton");
    Messenger.Broadcast(saleButtonMessage);
  }
}
