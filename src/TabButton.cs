/*
 * Tab for one report sheet. Setup stores the sheet's index from ScoreUI.AddSheet and its label,
 * and a click asks ScoreUI to show that sheet, which activates this tab and deactivates the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButton : MonoBehaviour
{
    [Header("State")]
    public int sheetIndex;

    [Header("References")]
    public Text labelField;

    public void Setup(int sheetIndex, LocalizationTag label)
    {
        this.sheetIndex = sheetIndex;
        labelField.LocalizeUppercase(label);
    }

    public void Activate()
    {
        Transition.Pop(this, "tab");
    }

    public void Deactivate()
    {
        Transition.Unpop(this, "tab");
    }

    public void OnClick()
    {
        SingletonBehaviour<ScoreUI>.Get().ShowSheet(sheetIndex);
    }
}
