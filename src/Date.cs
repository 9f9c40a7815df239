using System;

/// <summary>
/// Struct that contains a date week and week day
/// </summary>
[Serializable]
public struct Date : IComparable
{
    public int week;
    public Weekday day;

    public Date(int week, Weekday day)
    {
        this.week = week;
        this.day = day;
    }

    /// <summary>
    /// Add days to a given date
    /// </summary>
    /// <param name="date">Date to add days to</param>
    /// <param name="daysToAdd">Days to be added</param>
    public static Date AddDaysToDate(Date date, int daysToAdd)
    {
        // Adding zero or a negative number of days returns an unchanged copy.
        Date dateOut = new Date(date.week, date.day);

        while (daysToAdd > 0)
        {
            // if day is Sunday, add 1 week & advance to Monday
            if (dateOut.day == Weekday.Sunday)
            {
                dateOut.week++;
                dateOut.day = Weekday.Monday;
            }
            // increment date by 1 day
            else
            {
                dateOut.day = dateOut.day + 1;
            }

            daysToAdd--;
        }

        return dateOut;
    }

    public int CompareTo(object other)
    {
        if(other is Date)
        {
            Date otherDate = (Date)other;
            
            // A date maps to week*7 plus the weekday value; week 2 with day value 3 gives 17.
            int selfValue = week * 7 + (int) day;
            int otherValue = otherDate.week * 7 + (int) otherDate.day;

            return selfValue.CompareTo(otherValue);
        }
        
        // Any non-Date sorts before this date.
        return -1;
    }

    public override string ToString() 
    {
        return week + "-" + day;
    }
}
