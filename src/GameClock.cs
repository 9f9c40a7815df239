using UnityEngine;

/// <summary>
/// Game time: the date (weeks counted from the scenario's start) and the progress through the
/// day, where [0, 0.5) is the day part and [0.5, 1) the evening. The clock runs at its own
/// TimeScale and leaves Unity's time scale alone.
/// </summary>
public class GameClock : SingletonBehaviour<GameClock>
{
    [SerializeField]
    private GameEvents events;

    /// <summary>
    /// When set, the clock waits for the player to start the game.
    /// </summary>
    [SerializeField]
    private bool startPaused = true;

    /// <summary>
    /// Real seconds a day takes at time scale 1, unless the scenario sets its own.
    /// </summary>
    [SerializeField]
    private float dayDuration = 10.0f;

    private int baseWeek = 0;
    private float startRealTime;

    public Date Date { get; private set; }
    public float DayProgress { get; private set; }
    public float TimeScale { get; set; } = 1.0f;
    public bool IsPaused { get; private set; }

    protected override void OnInitialize()
    {
        events = ZKUtils.FindObjectIfNull(events);
        IsPaused = startPaused;
        startRealTime = Time.realtimeSinceStartup;
    }

    protected override void OnEnabling()
    {

    }

    protected override void OnDestroying()
    {

    }

    /// <summary>
    /// The first week and day are announced once, even while paused, so the tasks of week 0 run
    /// before play starts. Start comes after every Awake, so the round is set up by then.
    /// </summary>
    private void Start()
    {
        if (events.onWeekStarted != null)
        {
            events.onWeekStarted(Date.week);
        }
        if (events.onDayStarted != null)
        {
            events.onDayStarted(Date);
        }
    }

    private void Update()
    {
        if (IsPaused) return;

        float progress = DayProgress + Time.deltaTime * TimeScale / dayDuration;

        // A long frame can pass several evenings and days; each is raised in turn. A pause raised
        // by one of them (the round's end) drops the rest of the frame.
        while (!IsPaused)
        {
            if (DayProgress < 0.5f && progress >= 0.5f)
            {
                StartEvening();
            }
            else if (progress >= 1.0f)
            {
                progress -= 1.0f;
                StartNextDay();
            }
            else
            {
                DayProgress = progress;
                break;
            }
        }
    }

    private void StartEvening()
    {
        DayProgress = 0.5f;

        if (events.onEveningStarted != null)
        {
            events.onEveningStarted(Date);
        }
    }

    /// <summary>
    /// Ends today at once, with its evening first if that has not come yet, and starts tomorrow.
    /// </summary>
    public void StartNextDay()
    {
        if (DayProgress < 0.5f)
        {
            StartEvening();
        }

        if (events.onDayEnded != null)
        {
            events.onDayEnded(Date);
        }

        Date = GetNextDay();
        DayProgress = 0.0f;

        if (Date.day == Weekday.Monday && events.onWeekStarted != null)
        {
            events.onWeekStarted(Date.week);
        }
        if (events.onDayStarted != null)
        {
            events.onDayStarted(Date);
        }
    }

    public Date GetNextDay()
    {
        return Date.AddDaysToDate(Date, 1);
    }

    public bool StartsPaused()
    {
        return startPaused;
    }

    public void PauseClock()
    {
        if (IsPaused) return;

        IsPaused = true;
        if (events.onPauseChanged != null)
        {
            events.onPauseChanged(IsPaused);
        }
    }

    public void UnPauseClock()
    {
        if (!IsPaused) return;

        IsPaused = false;
        if (events.onPauseChanged != null)
        {
            events.onPauseChanged(IsPaused);
        }
    }

    public void SetDayDuration(float seconds)
    {
        dayDuration = seconds;
    }

    /// <summary>
    /// Scenarios follow each other on one calendar; the base week is where this one starts.
    /// </summary>
    public void SetBaseWeek(int week)
    {
        baseWeek = week;
    }

    public int GetDisplayWeek(int week)
    {
        return baseWeek + week;
    }

    public int GetCurrentDisplayWeek()
    {
        return GetDisplayWeek(Date.week);
    }

    /// <summary>
    /// Real seconds since the scene started.
    /// </summary>
    public float GetRealTime()
    {
        return Time.realtimeSinceStartup - startRealTime;
    }
}
