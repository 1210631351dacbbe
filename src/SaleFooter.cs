/*
 * Shows a sale's discount and counts down to its end time, then destroys its own GameObject. Start
 * uses a sale given through SetSale, or else the most recent sale from SkinnableSaleAssistant. A
 * multi-product sale shows the highest PercentBetter among its products. A coroutine refreshes the
 * EventTimer once per second.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SaleFooter : MonoBehaviour
{
    public EventTimer selfTimer;
    public TextMeshProUGUI timerText;
    public TextMeshProUGUI discountText;
    private SkinnableSaleAssistant.SkinnableSale _currentSale;

    /// <summary>
    /// Takes effect only if called before Start, which reads _currentSale once.
    /// </summary>
    public void SetSale(SkinnableSaleAssistant.SkinnableSale sale)
    {
        _currentSale = sale;
    }

    private void Start()
    {
        if (_currentSale == null)
        {
            SkinnableSaleAssistant.ISkinnableSale sale = SkinnableSaleAssistant.Instance.GetMostRecentSale();
            // The cast gives null if the recent sale is not a SkinnableSale, and then nothing is
            // shown.
            _currentSale = sale as SkinnableSaleAssistant.SkinnableSale;
        }

        if (_currentSale != null)
        {
            string percentBetter = "0%";

            if (_currentSale is SkinnableSaleAssistant.MultiProductSkinnableSaleEvent multiSale)
            {
                // Starts at 0, so products 10, 25 and 15 show 25%, and all-negative values show
                // 0%.
                int best = 0;
                foreach (SkinnableSaleAssistant.ProductItem item in multiSale.MultiProducts)
                {
                    if (item.PercentBetter > best)
                        best = item.PercentBetter;
                }
                percentBetter = best + "%";
            }
            else
            {
                percentBetter = _currentSale.PercentBetter + "%";
            }

            discountText.text = percentBetter;
            SaleEndTime = _currentSale.SaleEndTime;

            if (selfTimer != null)
            {
                TimeSpan time = SaleEndTime - DateTime.Now;
                if (time < TimeSpan.Zero)
                    time = new TimeSpan(0);
                selfTimer.ManualInitTimerTime(time);

                StartCoroutine(TimerUpdate());
            }
        }
    }

    private DateTime SaleEndTime = DateTime.MinValue;

    IEnumerator TimerUpdate()
    {
        if (timerText == null)
        {
            Log.Error("SelfTimerText not setup on " + gameObject.name);
            yield break;
        }

        // If the sale had already ended at Start, the loop is skipped and the footer is zeroed and
        // destroyed at once.
        while (DateTime.Now <= SaleEndTime)
        {
            TimeSpan timeToNextDevent = SaleEndTime - DateTime.Now;
            if (timeToNextDevent < TimeSpan.Zero)
                timeToNextDevent = new TimeSpan(0);
            selfTimer.ManualInitTimerTime(timeToNextDevent);
            yield return new WaitForSeconds(1.0f);
        }

        selfTimer.ManualInitTimerTime(new TimeSpan(0));
        Destroy(gameObject);
    }
}
