/*
 * Shows a number that eases toward its target every frame and can hide itself once the shown value
 * drops to nearly zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductCounter : MonoBehaviour
{
    [Header("State")]
    [ReadOnly] public float currentNumber;
    public float targetNumber;

    [Header("Settings")]
    public float convergeSpeed = 8;
    public bool disableWhenZero = true;

    [Header("References")]
    public Text numberField;

    public void SetNumber(int number)
    {
        targetNumber = number;
        if (number >= 0) gameObject.SetActive(true);
    }

    private void Update()
    {
        // Each frame closes a fraction of the remaining gap, given by Timeg.safeDelta; from 0
        // toward 10 with a fraction of 0.1 the value goes to 1, then 1.9.
        currentNumber += (targetNumber - currentNumber) * Timeg.safeDelta(convergeSpeed);
        numberField.text = currentNumber.roundInt().ToString();
        // Anything under 0.01 counts as zero; SetNumber reactivates the object for any
        // non-negative target.
        if(disableWhenZero && currentNumber < 0.01f) gameObject.SetActive(false);
    }
}
