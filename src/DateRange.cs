/*
 * Serializable pair of Date values marking the start and end of a span.
 */
using System;

[Serializable]
public struct DateRange
{
    public Date start;
    public Date end;
}
