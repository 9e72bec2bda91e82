/*
 * Shows a currency balance in a UI text label and animates it toward the new amount whenever a
 * purchase succeeds or stored data changes; OnEnable subscribes to both events and snaps the label
 * to current funds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SIS;

public class UpdateFunds : MonoBehaviour
{

    public Text label;
    public string currency;
    private int curValue;

    public float duration = 2.0f;


    private void OnEnable() {
        IAPManager.purchaseSucceededEvent += UpdateValue;
        DBManager.updatedDataEvent += UpdateValue;

        if (DBManager.GetInstance())
        {
            int val = DBManager.GetFunds(currency);
            label.text = val.ToString();
            curValue = val;
        }
    }

    private void OnDisable() {
        IAPManager.purchaseSucceededEvent -= UpdateValue;
        DBManager.updatedDataEvent -= UpdateValue;
    }
    


    private void UpdateValue() {
        UpdateValue(null);
    }
	private void UpdateValue(string s)
	{
        // Stopping first means a new event restarts the count from the value now shown, rather
        // than running two counts at once.
        StopCoroutine("CountTo");
        if (gameObject.activeInHierarchy) {
		    StartCoroutine("CountTo", DBManager.GetFunds(currency));
        }
	}
    IEnumerator CountTo(int target)
    {
        int start = curValue;

        float timer = 0;
        while (timer < duration)
        {
            float progress = timer / duration;

            curValue = (int)Mathf.Lerp(start, target, progress);

            label.text = curValue + "";
            yield return null;
            // The timer advances 0.05 per frame, not by real time, so a duration of 2 takes 40
            // frames.
            timer += 0.05f;
        }

        curValue = target;
        label.text = curValue + "";
    }

}
