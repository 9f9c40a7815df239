using UnityEngine;

/// <summary>
/// Runtime news item task, executes when dispatched to the game clock
/// </summary>
public class NewsItemTask : DateTask
{
    public NewsItem NewsItem { get; private set; }

    public NewsItemTask(Date date, NewsItem newsItem) : base(date)
    {
        NewsItem = newsItem;
    }

    /// <summary>
    /// This task changes no state; it only passes the news item to listeners.
    /// </summary>
    public override void Execute(GameSimulation simulation)
    {
        //Propagate news item through event handlers
        if (simulation.Events.onNewsItemAvailable != null)
            simulation.Events.onNewsItemAvailable(NewsItem);
    }
}
