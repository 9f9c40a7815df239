/*
 * General settings for one scenario; Preprocess turns the roundEndDay text into a Weekday value.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

[Serializable]
public class ScenarioConfig
{
    public string name;
    public string message;
    public int roundEndWeek;

    public float workloadTimeScale;
    public float dayDurationSeconds;

    public string roundEndDay;
    [NonSerialized]
    public Weekday roundEndDayEnum;

    public void Preprocess()
    {
        // A null or unmatched name is caught here and leaves roundEndDayEnum unchanged.
        try
        {
            roundEndDayEnum = (Weekday)Enum.Parse(typeof(Weekday), this.roundEndDay);
        }
        catch ( ArgumentException e)
        {

        }
    }
}
