/*
 * Fills a scenario selection card from a Scenario and passes presses on to the scenario selector,
 * and only while that selector singleton exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenarioCard : MonoBehaviour
{
    [HideInInspector] public Scenario scenario;

    [Header("References")]
    public GameObject cardHider;
    public Button button;
    public Text quarterField;
    public Text titleField;
    public Text descriptionField;

    public void Setup(Scenario scenario)
    {
        this.scenario = scenario;

        // Tutorial scenarios get a fixed quarter label; others show the quarter unit with the
        // scenario's ID, all in upper case.
        if (scenario.IsTutorial() == true)
        {
            quarterField.LocalizeUppercase(LocalizationTag.QUARTER_TUTORIAL);
        }
        else
        {
            quarterField.LocalizeUppercase(LocalizationUnit.QUARTER, scenario.scenarioID);
        }

        titleField.text = scenario.general.name;
        descriptionField.text = scenario.general.message;

        // The button is shown only when a selector exists. OnCardPress checks again, because a
        // press can come after the selector is gone.
        button.gameObject.SetActive(SingletonBehaviour<ScenarioSelectorUI>.Exists());
    }

    public void OnCardPress()
    {
        if (SingletonBehaviour<ScenarioSelectorUI>.Exists())
        {
            SingletonBehaviour<ScenarioSelectorUI>.Get().PickCard(this, false, false);
        }
    }
}
