using System;
using UnityEngine;

/// <summary>
/// Task that can be inserted into game simulations, ordered by date
/// </summary>
public class DateTask : IComparable
{
    /// <summary>
    /// Date of task execution
    /// </summary>
    public Date date { get; protected set; }

    /// <summary>
    /// Tasks are ordered only by date; tasks on the same date compare equal, so their relative
    /// order depends on the collection holding them.
    /// </summary>
    public DateTask(Date date)
    {
        this.date = date;
    }

    /// <summary>
    /// Executes the date task given the simulation
    /// </summary>
    public virtual void Execute(GameSimulation simulation)
    {
        Debug.Log(this);
    }

    public int CompareTo(object obj)
    {
        if (obj is DateTask)
        {
            return date.CompareTo(((DateTask)obj).date);
        }

        // Anything that is not a DateTask sorts before this task.
        return -1;
    }
}
