/*
 * Drives the watch display. Each frame it turns the clock hand by the day's progress and writes
 * the day and week label, while game events update the stored week, the day and the workload text.
 * Workload requests nest as levels on two parallel stacks, and the top level decides whether the
 * simulation runs a workload and for which product. Opening the first level pops the watch and
 * closing the last unpops it and turns the workload off. The event handlers are subscribed in
 * OnInitialize.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WatchesUI : SingletonBehaviour<WatchesUI>
{
    [ReadOnly]
    public bool currentlyWorkloading;
    [ReadOnly]
    public int week;
    [ReadOnly]
    public Weekday day;

    [Header("References")]
    [Space(20)]
    public GameSimulation simulation;
    public Text workloadText;
    public Text dayText;
    public Transform clockPointer;


    [Header("State")]
    public List<bool> timeRequirementStack = new List<bool>();
    public List<ProductType> productTypeStack = new List<ProductType>();


    protected override void OnEnabling()
    {
    }

    protected override void OnDestroying()
    {
    }

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        Transition.PopStart(this, "");

        Transition.Unpop(this, "workload");

        GameEvents.Get().onWorkloadChanged += OnWorkloadChanged;
        GameEvents.Get().onDayStarted += OnDayChanged;
        GameEvents.Get().onWeekStarted += OnWeekChanged;
    }

    void Update()
    {
        // A DayProgress of 0 points the hand at 180 degrees, and a full day turns it once
        // clockwise; for example, 0.25 gives 90.
        clockPointer.eulerAngles = new Vector3(0, 0, 180 - GameClock.Get().DayProgress * 360);

        // Week 0 shows a start-of-week label instead of a week number.
        if (week != 0)
        {
            dayText.text = Localization.GetTextOffsetted(LocalizationTag.DAY_SHORT_0, (int)day) + " " + Localization.GetValue(LocalizationUnit.WEEK_SHORT, GameClock.Get().GetDisplayWeek(week));
        }
        else
        {
            dayText.text = Localization.GetTextOffsetted(LocalizationTag.DAY_SHORT_0, (int)day) + " " + Localization.GetText(LocalizationTag.WEEK_START_SMALL);
        }
    }

    private void OnWeekChanged(int week)
    {
        this.week = week;
    }

    private void OnDayChanged(Date date)
    {
        day = date.day;
    }

    private void OnWorkloadChanged(float oldWorkload, float newWorkload)
    {
        // Workload is read as minutes: 135 gives 2 hours and 15 minutes, shown as 02:15.
        float hours = (newWorkload / 60).floor();
        float minutes = (newWorkload - hours * 60).floor();
        workloadText.text = hours.ToString("00") + ":" + minutes.ToString("00");
    }

    public void ShowTime()
    {
        if (timeRequirementStack.Count == 0)
        {
            Transition.Pop(this, "");
            Transition.PopStart(this, "workload");
        }

        // A new level copies the top time requirement, and the top product or None when the
        // product stack is empty.
        timeRequirementStack.Add(timeRequirementStack.last());
        productTypeStack.Add(productTypeStack.Count == 0 ? ProductType.None : productTypeStack.last());

        SetWorkloading(timeRequirementStack.last(), productTypeStack.last());
    }

    public void StartWorkload(ProductType forProduct)
    {
        if (timeRequirementStack.Count == 0)
        {
            Transition.Pop(this, "");
            Transition.PopEnd(this, "workload");
        }

        timeRequirementStack.Add(true);
        productTypeStack.Add(forProduct);

        SetWorkloading(true, forProduct);
    }

    /// <summary>
    /// A running workload is always stopped first and restarted only if still needed, so a product
    /// change goes through StopWorkload; the workload transition changes only when the on/off state
    /// flips.
    /// </summary>
    private void SetWorkloading(bool newWorkloadingState, ProductType forProduct)
    {
        if (currentlyWorkloading)
        {
            simulation.StopWorkload();
        }

        if (newWorkloadingState)
        {
            simulation.StartWorkload(forProduct);
        }

        if (currentlyWorkloading != newWorkloadingState)
        {
            if (newWorkloadingState)
            {
                Transition.Pop(this, "workload");
            }
            else
            {
                Transition.Unpop(this, "workload");
            }
        }

        currentlyWorkloading = newWorkloadingState;
    }

    public void StopWorkload()
    {
        Close();
    }

    public void Kill()
    {
        // Closes one level at a time until the stacks are empty, so the last Close turns the
        // workload off and hides the watch.
        while (timeRequirementStack.Count != 0)
        {
            Close();
        }
    }

    public void Close()
    {
        // Removes the top level. If none remain, the workload stops and the watch unpops;
        // otherwise the level below is restored.
        timeRequirementStack.Pop();
        productTypeStack.Pop();

        if (timeRequirementStack.Count == 0)
        {
            SetWorkloading(false, ProductType.None);
            Transition.Unpop(this, "");
        }
        else
        {
            SetWorkloading(timeRequirementStack.last(), productTypeStack.last());
        }
    }
}
