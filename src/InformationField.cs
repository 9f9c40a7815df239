/*
 * Shows one labelled value: titles set here are always upper-cased, while content is shown exactly
 * as given.
 */
using UnityEngine;
using UnityEngine.UI;

public class InformationField : MonoBehaviour
{
    [Header("On Load")]
    public string onLoadTitleText;
    public string onLoadContentText;

    [Header("References")]
    public Text titleField;
    public Text contentField;

    private void Awake()
    {
    }

    public void SetInformation(string title, string content)
    {
        titleField.text = title.ToUpper();
        contentField.text = content;
    }

    public void SetTitle(string title)
    {
        titleField.text = title.ToUpper();
    }

    public void SetContent(string content)
    {
        contentField.text = content;
    }
}
