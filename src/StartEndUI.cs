/*
 * Fades a full-screen cover in and out around scene changes and quitting. Each action fades out,
 * waits two seconds, then quits, loads scene 0 or asks ScenarioImporter for a scenario. The
 * instance in the next scene fades back in on initialize. StopAllCoroutines before each start
 * means only the latest requested sequence runs.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class StartEndUI : SingletonBehaviour<StartEndUI>
{
    /// <summary>
    /// Static so it survives scene loading: FadeOut stores whether the loading indicator was shown,
    /// and the new scene's OnInitialize fades in with the same setting.
    /// </summary>
    public static bool wasLoading;
    public CanvasGroup canvasGroup;
    public GameObject loading;

    protected override void OnDestroying()
    {
        
    }

    protected override void OnEnabling()
    {
        
    }

    protected override void OnInitialize()
    {
        FadeIn(wasLoading);
    }

    public void FadeOut(bool showLoading = true)
    {     
        gameObject.SetActive(true);

        loading.SetActive(showLoading);
        wasLoading = showLoading;

        Transition.Unpop(this);

        // While covered, the canvas group takes input so nothing underneath can be clicked.
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        AudioEffects.Get().FadeOut();
        AudioEffects.Get().SetLowPass(0.2f);
    }

    public void FadeIn(bool showLoading = true)
    {
        gameObject.SetActive(true);

        loading.SetActive(showLoading);

        Transition.Pop(this);

        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public void ExitGame() {
        StopAllCoroutines();
        StartCoroutine(exitGameSequence());
    }

    public bool HasPreviousScenario() {
        return ScenarioImporter.scenarioID > 0;
    }

    public bool HasNextScenario() {
        // With 3 scenarios and scenarioID 1, 3 > 2 is true. At scenarioID 2 it is false, and
        // LoadNextScenario goes to the main menu instead.
        return ScenarioImporter.scenarios.Count > ScenarioImporter.scenarioID + 1;
    }

    public bool HasScenario(int id) {
        return ScenarioImporter.scenarios.Count > id;
    }

    IEnumerator exitGameSequence() {
        FadeOut(false);
        yield return new WaitForSeconds(2);
        Application.Quit();
    }

    public void GoToMainMenu() {
        StopAllCoroutines();
        StartCoroutine(goToMainMenuSequence());
    }

    IEnumerator goToMainMenuSequence() {
        FadeOut();
        yield return new WaitForSeconds(2);
        // Build index 0 is loaded as the main menu.
        SceneManager.LoadScene(0);
    }

    public void LoadNextScenario() {
        if(!HasNextScenario()) {
            GoToMainMenu();
            return;
        }
        StopAllCoroutines();
        StartCoroutine(loadNextScenarioSequence());
    }

    IEnumerator loadNextScenarioSequence() {
        FadeOut();
        yield return new WaitForSeconds(2);
        ScenarioImporter.LoadNextScenario();
    }

    public void LoadPreviousScenario() {
        if (!HasPreviousScenario()) {
            GoToMainMenu();
            return;
        }
        StopAllCoroutines();
        StartCoroutine(loadPreviousScenarioSequence());
    }

    IEnumerator loadPreviousScenarioSequence() {
        FadeOut();
        yield return new WaitForSeconds(2);
        ScenarioImporter.LoadPreviousScenario();
    }

    public void LoadScenario(int scenario) {
        if (!HasScenario(scenario)) {
            GoToMainMenu();
            return;
        }
        StopAllCoroutines();
        StartCoroutine(loadScenarioSequence(scenario));
    }

    IEnumerator loadScenarioSequence(int scenario) {
        FadeOut();
        yield return new WaitForSeconds(2);
        ScenarioImporter.LoadScenario(scenario);
    }
}
