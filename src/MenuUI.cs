/*
 * Runs the in-game menu overlay, which serves both as the start screen before play and as a pause
 * menu afterwards. OnInitialize sets its input according to whether the clock starts paused.
 * GameStart runs only once: it unpauses the clock and hides the start screen. ShowMenu and
 * CloseMenu open and close the menu later, with the start container hidden and the exit button
 * shown. In a tutorial, ShowMenu saves the clock's time scale and sets it to 0, and CloseMenu
 * restores it, so the two must run in that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuUI : SingletonBehaviour<MenuUI>
{
    [Header("References")]
    public CanvasGroup[] canvasGroups;
    public RectTransform kpiBoard;
    public Transform startContainer;
    public GameObject menuExitButton;
    public Button startButton;
    public Button nextButton;
    public ScenarioCard scenarioCard;
    public GameClock clock;

    private bool menuOpened;
    private bool gameStarted;

    /// <summary>
    /// Time scale saved by ShowMenu during a tutorial and written back by CloseMenu.
    /// </summary>
    private float rememberTutorialTimeScale;

    protected override void OnEnabling()
    {

    }

    protected override void OnDestroying()
    {

    }

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        if (clock.StartsPaused())
        {
            foreach (var canvasGroup in canvasGroups)
            {
                canvasGroup.blocksRaycasts = true;
                canvasGroup.interactable = true;
            }
            Transition.PopEnd(this);
        }
        else
        {
            foreach (var canvasGroup in canvasGroups)
            {
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;
            }
            Transition.UnpopEnd(this);
        }
        startContainer.gameObject.SetActive(true);
        menuExitButton.SetActive(false);
        Transition.PopEnd(this);
    }

    private void Start()
    {
        // Fills the scenario card only when a scenario has been loaded.
        if (ScenarioImporter.Get().loadedScenario != null)
        {
            scenarioCard.Setup(ScenarioImporter.Get().loadedScenario);
        }
    }

    public void BackToMainMenu()
    {
        // Nothing changes until the player accepts, and the accept callback goes to
        // BackToMainMenuConfirm.
        PopupUI.Get().ShowConfirm(LocalizationTag.SCENARIO_PICKER_BACK_TO_PICKER_CONFIRM_MESSAGE, LocalizationTag.SCENARIO_PICKER_BACK_TO_PICKER_CONFIRM_ACCEPT, LocalizationTag.SCENARIO_PICKER_BACK_TO_PICKER_CONFIRM_CANCEL, () =>
        {
            BackToMainMenuConfirm();
        });
    }

    public void BackToMainMenuConfirm()
    {
        StartEndUI.Get().GoToMainMenu();
    }

    public bool IsOpened()
    {
        return menuOpened;
    }

    public void ShowMenu()
    {
        menuOpened = true;
        menuExitButton.SetActive(true);
        startContainer.gameObject.SetActive(false);
        if (TutorialManager.Get().isTutorial)
        {
            rememberTutorialTimeScale = GameClock.Get().TimeScale;
            GameClock.Get().TimeScale = 0f;
        }
        AudioEffects.Get().SetLowPass(0.3f);

        Transition.Pop(this);
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.blocksRaycasts = true;
            canvasGroup.interactable = true;
        }
    }

    public void CloseMenu()
    {
        // Closing a menu that isn't open does nothing, so the time scale and filter are not
        // touched.
        if (!menuOpened)
        {
            return;
        }

        menuOpened = false;

        if (TutorialManager.Get().isTutorial)
        {
            GameClock.Get().TimeScale = rememberTutorialTimeScale;
        }
        AudioEffects.Get().DisableLowPass();

        Transition.Unpop(this);
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
        }
    }

    public void GameStart()
    {
        if (gameStarted)
        {
            return;
        }
        // The flag is set before any other work, so any later call returns at once.
        gameStarted = true;

        startButton.interactable = false;

        clock.UnPauseClock();

        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
        }
        Transition.Unpop(this);

        // Reports the intro tutorial step once the game starts.
        TutorialManager.Get().HandleTutorialStep(TutorialStep.Step01_Intro);
    }
}
