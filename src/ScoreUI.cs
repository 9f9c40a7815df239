/*
 * Builds and shows the end-of-round report. OnInitialize clears old sheets, blocks input on the
 * canvas groups and subscribes to the round-ended event. When a round ends, ConstructScoreSheets
 * fills three tabbed sheets from the round stats and Open shows an announcement screen, which
 * OpenReport swaps for the score screen. CloseAndNextScenario hides everything, waits, then loads
 * the next scenario or the main menu. isOpened and reportOpened stop repeated calls from running
 * twice, and a sheet's position in allSheets is the index its tab button passes to ShowSheet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreUI : SingletonBehaviour<ScoreUI>
{
    /// <summary>
    /// True from Open until closeSequence starts. Both check it, so a second open or close in that
    /// state does nothing, and the cheat key toggles on it.
    /// </summary>
    [ReadOnly] public bool isOpened;
    [Header("Settings")]
    public float nextScenarioOnCloseDelay = 2f;

    [Header("State")]
    public List<Sheet> allSheets = new List<Sheet>();
    public List<TabButton> allTabButtons = new List<TabButton>();
    /// <summary>
    /// Set by Clear and cleared by Open, so only the first Open after a Clear jumps to sheet 0;
    /// later openings keep the last shown tab.
    /// </summary>
    [ReadOnly] public bool firstTime = true;

    [Header("References")]
    public CanvasGroup[] canvasGroups;
    public GameObject laptopOnDesk;
    public Transform tabsContainer;
    public Transform sheetsContainer;
    public Text titleField;
    public Transform endAnnounceScreen;
    public Transform scoreScreen;
    public Text openEndReportButtonLabel;
    public Text endTitle;
    public Text scenarioTitle;
    public BalloonButton nextButton;

    [Header("Prefabs")]
    public Sheet sheetPrefab;
    public TabButton tabButtonPrefab;

    /// <summary>
    /// Cleared by each Open, so OpenReport runs once per opening and repeated clicks are ignored.
    /// </summary>
    bool reportOpened = false;

    protected override void OnDestroying() {}

    protected override void OnEnabling() {}

    protected override void OnInitialize()
    {
        // The object is switched on and given Transition.PopStart. Every canvas group then stops
        // taking input and raycasts, so nothing on the report can be clicked until Open turns them
        // back on.
        gameObject.SetActive(true);

        Clear();
        Transition.PopStart(this);

        // This handler is the normal way the report opens; the only other caller of Open is the
        // cheat key in Update.
        SingletonBehaviour<GameEvents>.Get().onRoundEnded += OnRoundEnded;

        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }

	void Start ()
    {
        Transition.PopStart(this);
	}

    void Update()
    {
        // With cheats on, holding left Ctrl and releasing S closes and advances when the report is
        // open. Otherwise it opens without building new sheets, showing whatever sheets exist.
        if (CheatManager.cheatsEnabled && Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.S))
        {
            if (isOpened)
                CloseAndNextScenario();
            else
                Open();
        }
    }

    void OnRoundEnded(Scenario scenario, GameState state, RoundStats roundStats)
    {
        // Sheets are built before Open, so the ShowSheet(0) that Open runs on a first opening has
        // a sheet to show. New sheets are appended, and nothing here clears earlier ones.
        ConstructScoreSheets(scenario, state, roundStats);
        Open();

        SingletonBehaviour<LicenceManager>.Get().CheckLicenceWithServer(null);
        SingletonBehaviour<TutorialManager>.Get().HandleTutorialStep(TutorialStep.Step14_BecomeMasterShipper);
    }

    /// <summary>
    /// Each sheet needs its columns added before any row, because Sheet places each cell by its
    /// counter modulo the regular column count. Each row then needs one cell per remaining column.
    /// On the overall sheet that is the row-label column plus five (the divider does not count), so
    /// each row is AddRow followed by five cells.
    /// </summary>
    void ConstructScoreSheets(Scenario scenario, GameState state, RoundStats roundStats)
    {
        var report = AddSheet(LocalizationTag.REPORT_SHEET_OVERALL);
        report.AddColumn().Setup(LocalizationTag.PRODUCT_TYPE_0_NAME);
        report.AddColumn().Setup(LocalizationTag.PRODUCT_TYPE_1_NAME);
        report.AddColumn().Setup(LocalizationTag.PRODUCT_TYPE_2_NAME);
        report.AddColumn().Setup(LocalizationTag.PRODUCT_TYPE_GENERAL);
        report.AddColumnDivider();
        report.AddColumn().Setup(LocalizationTag.REPORT_COLUMN_TOTAL);

        report.AddRow().Setup(LocalizationTag.REPORT_INDICATOR_ON_TIME);
        // The on-time share is scaled by 100 and rounded, so 0.873 is shown as 87 with the percent
        // unit.
        report.AddNumberCell().Setup(LocalizationUnit.PERCENT, Mathf.RoundToInt(roundStats.productStats[ProductType.HighPriority].percentageShipmentsOnTime * 100f));
        report.AddNumberCell().Setup(LocalizationUnit.PERCENT, Mathf.RoundToInt(roundStats.productStats[ProductType.MediumPriority].percentageShipmentsOnTime * 100f));
        report.AddNumberCell().Setup(LocalizationUnit.PERCENT, Mathf.RoundToInt(roundStats.productStats[ProductType.LowPriority].percentageShipmentsOnTime * 100f));
        // Per-type measures have no General value, so that column gets a right-aligned dash; only
        // the desk time row fills it.
        report.AddTextCell().Setup("-", TextAnchor.MiddleRight); // no percentage
        report.AddNumberCell().Setup(LocalizationUnit.PERCENT, Mathf.RoundToInt(roundStats.totalStats.percentageShipmentsOnTime * 100f));

        report.AddRow().Setup(LocalizationTag.REPORT_INDICATOR_COSTS);
        report.AddNumberCell().Setup(LocalizationUnit.COST, roundStats.productStats[ProductType.HighPriority].costs);
        report.AddNumberCell().Setup(LocalizationUnit.COST, roundStats.productStats[ProductType.MediumPriority].costs);
        report.AddNumberCell().Setup(LocalizationUnit.COST, roundStats.productStats[ProductType.LowPriority].costs);
        report.AddTextCell().Setup("-", TextAnchor.MiddleRight);
        report.AddNumberCell().Setup(LocalizationUnit.COST, roundStats.totalStats.costs);

        report.AddRow().Setup(LocalizationTag.REPORT_INDICATOR_COSTS_PER_TEU);
        // Per-TEU values are rounded because NumberCell takes an int. Mathf.RoundToInt sends
        // halves to the even neighbour, so 12.5 shows as 12 and 13.5 as 14.
        report.AddNumberCell().Setup(LocalizationUnit.COST, Mathf.RoundToInt(roundStats.productStats[ProductType.HighPriority].costsPerTEU));
        report.AddNumberCell().Setup(LocalizationUnit.COST, Mathf.RoundToInt(roundStats.productStats[ProductType.MediumPriority].costsPerTEU));
        report.AddNumberCell().Setup(LocalizationUnit.COST, Mathf.RoundToInt(roundStats.productStats[ProductType.LowPriority].costsPerTEU));
        report.AddTextCell().Setup("-", TextAnchor.MiddleRight);
        report.AddNumberCell().Setup(LocalizationUnit.COST, Mathf.RoundToInt(roundStats.totalStats.costsPerTEU));

        report.AddRow().Setup(LocalizationTag.REPORT_INDICATOR_EMISSIONS);
        report.AddNumberCell().Setup(LocalizationUnit.EMISSIONS, roundStats.productStats[ProductType.HighPriority].emissions);
        report.AddNumberCell().Setup(LocalizationUnit.EMISSIONS, roundStats.productStats[ProductType.MediumPriority].emissions);
        report.AddNumberCell().Setup(LocalizationUnit.EMISSIONS, roundStats.productStats[ProductType.LowPriority].emissions);
        report.AddTextCell().Setup("-", TextAnchor.MiddleRight);
        report.AddNumberCell().Setup(LocalizationUnit.EMISSIONS, roundStats.totalStats.emissions);

        report.AddRow().Setup(LocalizationTag.REPORT_INDICATOR_EMISSIONS_PER_TEU);
        report.AddNumberCell().Setup(LocalizationUnit.EMISSIONS, Mathf.RoundToInt(roundStats.productStats[ProductType.HighPriority].emissionsPerTEU));
        report.AddNumberCell().Setup(LocalizationUnit.EMISSIONS, Mathf.RoundToInt(roundStats.productStats[ProductType.MediumPriority].emissionsPerTEU));
        report.AddNumberCell().Setup(LocalizationUnit.EMISSIONS, Mathf.RoundToInt(roundStats.productStats[ProductType.LowPriority].emissionsPerTEU));
        report.AddTextCell().Setup("-", TextAnchor.MiddleRight);
        report.AddNumberCell().Setup(LocalizationUnit.EMISSIONS, Mathf.RoundToInt(roundStats.totalStats.emissionsPerTEU));

        report.AddRow().Setup(LocalizationTag.REPORT_INDICATOR_DESK_TIME);
        // Desk time is rounded, then shown as text from Localization.ToMinutesSeconds,
        // right-aligned to match the number cells.
        report.AddTextCell().Setup(Localization.ToMinutesSeconds(Mathf.RoundToInt(roundStats.productStats[ProductType.HighPriority].deskTime)), TextAnchor.MiddleRight);
        report.AddTextCell().Setup(Localization.ToMinutesSeconds(Mathf.RoundToInt(roundStats.productStats[ProductType.MediumPriority].deskTime)), TextAnchor.MiddleRight);
        report.AddTextCell().Setup(Localization.ToMinutesSeconds(Mathf.RoundToInt(roundStats.productStats[ProductType.LowPriority].deskTime)), TextAnchor.MiddleRight);
        // The General column's desk time comes from generalWorkload instead of a product entry.
        report.AddTextCell().Setup(Localization.ToMinutesSeconds(Mathf.RoundToInt(roundStats.generalWorkload)), TextAnchor.MiddleRight);
        report.AddTextCell().Setup(Localization.ToMinutesSeconds(Mathf.RoundToInt(roundStats.totalStats.deskTime)), TextAnchor.MiddleRight);

        // Finish pads the sheet with empty columns and rows after the last real row.
        report.Finish();

        // The providers sheet has no General column: the row-label column plus four gives five
        // regular columns, so each row takes four cells.
        var lsps = AddSheet(LocalizationTag.REPORT_SHEET_LSPS);
        lsps.AddColumn().Setup(LocalizationTag.PRODUCT_TYPE_0_NAME);
        lsps.AddColumn().Setup(LocalizationTag.PRODUCT_TYPE_1_NAME);
        lsps.AddColumn().Setup(LocalizationTag.PRODUCT_TYPE_2_NAME);
        lsps.AddColumnDivider();
        lsps.AddColumn().Setup(LocalizationTag.REPORT_COLUMN_TOTAL);

        // One row per provider from GetProviders, labelled with its name; zero counts come out
        // blank through hideIfZero. With no providers, only the header row and the Finish padding
        // remain.
        foreach (var provider in state.GetProviders())
        {
            lsps.AddRow().Setup(provider.name);
            lsps.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.HighPriority].GetProviderUsedCount(provider), hideIfZero: true);
            lsps.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.MediumPriority].GetProviderUsedCount(provider), hideIfZero: true);
            lsps.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.LowPriority].GetProviderUsedCount(provider), hideIfZero: true);
            lsps.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.totalStats.GetProviderUsedCount(provider), hideIfZero: true);
        }

        lsps.Finish();

        // Same five-column layout as the providers sheet, with six fixed service rows whose zero
        // counts are blank.
        var services = AddSheet(LocalizationTag.REPORT_SHEET_CONTRACTS);
        services.AddColumn().Setup(LocalizationTag.PRODUCT_TYPE_0_NAME);
        services.AddColumn().Setup(LocalizationTag.PRODUCT_TYPE_1_NAME);
        services.AddColumn().Setup(LocalizationTag.PRODUCT_TYPE_2_NAME);
        services.AddColumnDivider();
        services.AddColumn().Setup(LocalizationTag.REPORT_COLUMN_TOTAL);

        services.AddRow().Setup(LocalizationTag.REPORT_SERVICE_LAST_MILE);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.HighPriority].lastMileChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.MediumPriority].lastMileChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.LowPriority].lastMileChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.totalStats.lastMileChosen, hideIfZero: true);

        services.AddRow().Setup(LocalizationTag.REPORT_SERVICE_INSURANCE);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.HighPriority].insuranceChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.MediumPriority].insuranceChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.LowPriority].insuranceChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.totalStats.insuranceChosen, hideIfZero: true);

        services.AddRow().Setup(LocalizationTag.REPORT_SERVICE_INSURANCE_TRIGGERED);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.HighPriority].insuranceTriggered, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.MediumPriority].insuranceTriggered, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.LowPriority].insuranceTriggered, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.totalStats.insuranceTriggered, hideIfZero: true);

        services.AddRow().Setup(LocalizationTag.REPORT_SERVICE_TRUCKING);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.HighPriority].truckingChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.MediumPriority].truckingChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.LowPriority].truckingChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.totalStats.truckingChosen, hideIfZero: true);

        services.AddRow().Setup(LocalizationTag.REPORT_SERVICE_TRUCKING_TRIGGERED);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.HighPriority].truckingTriggered, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.MediumPriority].truckingTriggered, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.LowPriority].truckingTriggered, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.totalStats.truckingTriggered, hideIfZero: true);

        services.AddRow().Setup(LocalizationTag.REPORT_SERVICE_TRACK_TRACE);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.HighPriority].trackTraceChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.MediumPriority].trackTraceChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.productStats[ProductType.LowPriority].trackTraceChosen, hideIfZero: true);
        services.AddNumberCell().Setup(LocalizationUnit.NONE, roundStats.totalStats.trackTraceChosen, hideIfZero: true);

        services.Finish();
    }

    /// <summary>
    /// With access granted, the confirm popup's accept runs NextLevel; otherwise only the
    /// access-denied message shows and the scenario stays open.
    /// </summary>
    public void NextLevelRequest()
    {
        if (LicenceManager.IsAccessGranted())
        {
            SingletonBehaviour<PopupUI>.Get().ShowConfirm(LocalizationTag.REPORT_CONFIRM_NEXT);
            SingletonBehaviour<PopupUI>.Get().SetOnAcceptListener(NextLevel);
        }
        else
            LicenceManager.ShowAccessDeniedMessage();
    }

    public void NextLevel()
    {
        CloseAndNextScenario();
    }

    public void Clear()
    {
        // Each sheet returns its own columns and cells to the pool before the containers are
        // emptied, and firstTime is set so the next Open starts on sheet 0.
        foreach (var sheet in allSheets)
            sheet.Clear();
        allSheets.Clear();
        allTabButtons.Clear();
        Pool.putChildren(tabsContainer);
        Pool.putChildren(sheetsContainer);

        firstTime = true;
    }

    public void CloseAndNextScenario()
    {
        // Runs closeSequence as a coroutine on this object; when the report is not open, it ends
        // at once.
        StartCoroutine(closeSequence());
    }

    IEnumerator closeSequence()
    {
        if (!isOpened)
            yield break;

        // isOpened drops before the wait, so a second close during the delay stops at the check
        // above and the next scenario loads only once.
        isOpened = false;
        Transition.Unpop(this);
        Transition.Unpop(laptopOnDesk);
        // Input is cut at once, so nothing on the report responds during the delay.
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        yield return new WaitForSeconds(nextScenarioOnCloseDelay);

        // After the delay, the next scenario loads if StartEndUI has one; otherwise the game
        // returns to the main menu.
        if (StartEndUI.Get().HasNextScenario())
            StartEndUI.Get().LoadNextScenario();
        else
            StartEndUI.Get().GoToMainMenu();

        yield break;
    }

    void Open()
    {
        if (isOpened)
            return;
        isOpened = true;

        // Close if any OS is open
        SingletonBehaviour<SigningUI>.Get().Close();
        SingletonBehaviour<PhoneUI>.Get().Close();
        SingletonBehaviour<NewspaperUI>.Get().Close();
        SingletonBehaviour<TrackTraceUI>.Get().Close();
        SingletonBehaviour<PopupUI>.Get().Kill();
        SingletonBehaviour<WatchesUI>.Get().Kill();

        if (firstTime)
        {
            ShowSheet(0);
            firstTime = false;
        }

        reportOpened = false;

        // Each opening starts on the announcement screen. It is activated and popped, the score
        // screen gets PopStart under the same "open report" key, and the next button stays off
        // until OpenReport.
        endAnnounceScreen.gameObject.SetActive(true);
        Transition.Pop(endAnnounceScreen, "open report");
        Transition.PopStart(scoreScreen, "open report");
        nextButton.gameObject.SetActive(false);

        openEndReportButtonLabel.LocalizeUppercase(LocalizationTag.REPORT_OPEN_BUTTON);
        endTitle.LocalizeUppercase(LocalizationTag.REPORT_END_TITLE);
        // Both titles use the loaded scenario's name in upper case; for a localized title "Report"
        // and a scenario "Harbor", the title field reads "REPORT HARBOR".
        scenarioTitle.text = ScenarioImporter.Get().loadedScenario.general.name.ToUpper();
        titleField.text = Localization.GetText(LocalizationTag.REPORT_TITLE).ToUpper() +" "+ ScenarioImporter.Get().loadedScenario.general.name.ToUpper();
        Transition.Pop(this);
        Transition.Pop(laptopOnDesk);

        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
    }

    /// <summary>
    /// Swaps the announcement for the score screen under the same "open report" key that Open used.
    /// The next button is shown and popped only when another scenario exists; otherwise it stays
    /// off and is reset with PopStart.
    /// </summary>
    public void OpenReport()
    {
        if (reportOpened)
            return;
        reportOpened = true;

        Transition.Unpop(endAnnounceScreen, "open report");
        Transition.Pop(scoreScreen, "open report");
        if (StartEndUI.Get().HasNextScenario())
        {
            nextButton.gameObject.SetActive(true);
            Transition.Pop(nextButton);
        }
        else
        {
            nextButton.gameObject.SetActive(false);
            Transition.PopStart(nextButton);
        }
    }

    public Sheet AddSheet(LocalizationTag tabTitle)
    {
        // The index is taken before the add, so it equals the sheet's position in allSheets and
        // the tab's position in allTabButtons; ShowSheet relies on that match. Setup clears the
        // pooled sheet and adds its row-label column.
        var sheet = Pool.get(sheetsContainer, sheetPrefab);
        var index = allSheets.Count;
        allSheets.Add(sheet);
        sheet.Setup();

        var tabButton = Pool.get(tabsContainer, tabButtonPrefab);
        tabButton.Setup(index, tabTitle);
        allTabButtons.Add(tabButton);

        return sheet;
    }

    /// <summary>
    /// Activates the tab whose index matches and deactivates every other, then leaves only the
    /// sheet at that position active. An index out of range hides every sheet and activates no tab.
    /// </summary>
    public void ShowSheet(int sheetIndex)
    {
        foreach (var tab in allTabButtons)
        {
            if (tab.sheetIndex == sheetIndex)
                tab.Activate();
            else
                tab.Deactivate();
        }

        for (var i = 0; i < allSheets.Count; i++)
        {
            allSheets[i].gameObject.SetActive(i == sheetIndex);
        }

        Transition.Pop(this, "sheet");
    }
}
