/*
 * Queues analytics custom events built through static calls, sends them through Unity Analytics
 * and saves the unsent queue as JSON under the "AnalyticsStack" key. A caller sets the user
 * fields, calls NewEvent, adds typed parameters to the newest event and calls SendEvent, which
 * moves an event into the shared EventStack. EventStack sends from the front of its list. It keeps
 * events that hit the request limit for a later flush and turns other failures into follow-up
 * "analyticsError" events. Awake loads the stack, and Update writes it back only after it has
 * changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{

    /// <summary>
    /// Serialized with JsonUtility, so only the SerializeField members survive a save and load;
    /// unsaved marks any change since the last SaveStack.
    /// </summary>
    [System.Serializable]
    class EventStack
    {

        [SerializeField]
        List<CustomEvent> stack = new List<CustomEvent>();
        [SerializeField]
        bool unsaved = false;

        /// <summary>
        /// Set after the first TooManyRequests result so that only one marker event is queued until
        /// a send succeeds again.
        /// </summary>
        [SerializeField]
        bool tooManyRequests = false;

        public void AddCustomEvent(CustomEvent customEvent)
        {
            unsaved = true;
            stack.Add(customEvent);

            Flush();
        }

        public void Flush()
        {
            while(stack.Count > 0)
            {
                CustomEvent customEvent = stack[0];
                AnalyticsResult result = customEvent.Send();

                switch(result)
                {
                    // Returns without removing the event, so it and everything behind it are
                    // retried on the next Flush; the copied marker event goes to the back of the
                    // list.
                    case AnalyticsResult.TooManyRequests:

                        if(!tooManyRequests)
                        {
                            CustomEvent reAddEvent = new CustomEvent(customEvent, "analyticsTooManyRequests");
                            stack.Add(reAddEvent);
                            tooManyRequests = true;

                            unsaved = true;
                        }

                        return;

                    case AnalyticsResult.Ok:
                        stack.Shift();
                        unsaved = true;

                        // A success clears the limit flag, so a new marker is queued the next time
                        // the limit is hit.
                        tooManyRequests = false;

                        break;

                    default:
                        stack.Shift();
                        unsaved = true;

                        // Skipping failed error events keeps one failure from queuing error events
                        // without end. Example: a failed "levelStart" queues "analyticsError" with
                        // event=levelStart and error set to the result name; if that send fails
                        // too, nothing more is added.
                        if (customEvent.eventName != "analyticsError") {
                            CustomEvent errorEvent = new CustomEvent(customEvent, "analyticsError");
                            errorEvent.AddParameter(new CustomParameter("event", customEvent.eventName));
                            errorEvent.AddParameter(new CustomParameter("error", result.ToString()));
                            stack.Add(errorEvent);
                        }

                        break;
                }
            }
        }

        public static EventStack LoadStack()
        {
            // With no saved key an empty stack is returned; otherwise the saved JSON is rebuilt
            // into a new instance.
            if(!OPrefs.HasKey("AnalyticsStack"))
            {
                return new EventStack();
            }

            return JsonUtility.FromJson<EventStack>(OPrefs.GetString("AnalyticsStack"));
        }

        public bool NeedsSaving()
        {
            return unsaved;
        }

        public void SaveStack()
        {
            unsaved = false;
            OPrefs.SetString("AnalyticsStack", JsonUtility.ToJson(this));
        }

    }

    [System.Serializable]
    class CustomEvent
    {

        /// <summary>
        /// The attribute targets the auto-property's backing field, so JsonUtility saves the name
        /// along with the other fields.
        /// </summary>
        [field: SerializeField]
        public string eventName { get; private set; }

        [SerializeField]
        string userid;
        [SerializeField]
        Gender gender;
        [SerializeField]
        int birthyear;

        [SerializeField]
        List<CustomParameter> parameters = new List<CustomParameter>();

        public CustomEvent(string userid, Gender gender, int birthyear, string eventName)
        {
            this.userid = userid;
            this.gender = gender;
            this.birthyear = birthyear;
            this.eventName = eventName;
        }

        /// <summary>
        /// Copies only the user fields and not the parameters, so marker and error events start
        /// with an empty parameter list.
        /// </summary>
        public CustomEvent(CustomEvent copyUser, string eventName)
        {
            this.userid = copyUser.userid;
            this.gender = copyUser.gender;
            this.birthyear = copyUser.birthyear;
            this.eventName = eventName;
        }

        public void AddParameter(CustomParameter parameter)
        {
            parameters.Add(parameter);
        }

        public AnalyticsResult Send()
        {
            Dictionary<string, object> paramDict = new Dictionary<string, object>();

            for(int i = 0; i < parameters.Count; ++i)
            {
                parameters[i].AddToDictionary(paramDict);
            }

            // An empty or null id becomes "nameless", and the field keeps that value for later
            // sends.
            if ((this.userid == null) || (this.userid.Length == 0))
            {
                this.userid = "nameless";
            }

            // User properties are set before every event because queued events may carry different
            // user data.
            Analytics.SetUserId(this.userid);
            Analytics.SetUserGender(this.gender);
            Analytics.SetUserBirthYear(this.birthyear);

            return Analytics.CustomEvent(eventName, paramDict);
        }

    }

    /// <summary>
    /// Keeps each value as text plus a Type tag because JsonUtility cannot store an object field;
    /// GetTrueValue parses it back. Example: ("score", 42) stores "42" tagged Int and is sent as
    /// the int 42.
    /// </summary>
    [System.Serializable]
    class CustomParameter
    {

        public enum Type
        {
            String = 0,
            Int = 1,
            Float = 2,
            Bool = 3
        }

        [SerializeField]
        string name;
        [SerializeField]
        string value;
        [SerializeField]
        Type type;

        public CustomParameter(string name, string value)
        {
            this.name = name;
            this.value = value;
            this.type = Type.String;
        }

        public CustomParameter(string name, int value)
        {
            this.name = name;
            this.value = value.ToString();
            this.type = Type.Int;
        }

        public CustomParameter(string name, float value)
        {
            this.name = name;
            this.value = value.ToString();
            this.type = Type.Float;
        }

        public CustomParameter(string name, bool value)
        {
            this.name = name;
            this.value = value.ToString();
            this.type = Type.Bool;
        }

        public object GetTrueValue()
        {
            switch(type)
            {
                case Type.String:
                    return value;

                case Type.Int:
                    return int.Parse(value);

                case Type.Float:
                    return float.Parse(value);

                // Type.Bool and any unlisted tag are parsed as a bool.
                default:
                    return bool.Parse(value);
            }
        }

        public void AddToDictionary(Dictionary<string, object> dictionary)
        {
            // Dictionary.Add throws on a repeated key, so parameter names must be distinct within
            // one event.
            dictionary.Add(name, GetTrueValue());
        }

    }

    /// <summary>
    /// Events still being built; parameters always go to the newest one.
    /// </summary>
    static List<CustomEvent> currentEvents = new List<CustomEvent>();

    /// <summary>
    /// Static and shared; Awake fills it, and SendEvent and SaveStackIfNecessary need it set before
    /// they run.
    /// </summary>
    static EventStack eventStack;

    void Awake()
    {
        LoadStack();
    }

    void Update()
    {
        SaveStackIfNecessary();
    }

    /// <summary>
    /// NewEvent copies the current user values into each event when it is created, so later changes
    /// do not alter events already created.
    /// </summary>
    public static string Userid { private get; set; }

    public static Gender Gender { private get; set; }

    public static int Birthyear { private get; set; }

    public static void SetUser(string userid, bool male, int birthyear)
    {
        SetUserID(userid);
        SetMale(male);
        SetBirthYear(birthyear);
    }

    public static void SetUser(bool male, int birthyear)
    {
        SetMale(male);
        SetBirthYear(birthyear);
    }

    public static void SetUserID(string userid)
    {
        Userid = userid;
    }

    public static void SetMale(bool male)
    {
        Gender = (male ? Gender.Male : Gender.Female);
    }

    public static void SetBirthYear(int birthyear)
    {
        Birthyear = birthyear;
    }

    public static void NewEvent(string name)
    {
        currentEvents.Add(new CustomEvent(Userid, Gender, Birthyear, name));
    }

    static void NewEvent(CustomEvent copyUser, string name)
    {
        currentEvents.Add(new CustomEvent(copyUser, name));
    }

    public static void AddParameter(string name, string value)
    {
        // With no pending event the parameter is dropped.
        if(currentEvents.Count > 0)
        {
            currentEvents.last().AddParameter(new CustomParameter(name, value));
        }
    }

    public static void AddParameter(string name, int value)
    {
        if (currentEvents.Count > 0)
        {
            currentEvents.last().AddParameter(new CustomParameter(name, value));
        }
    }

    public static void AddParameter(string name, float value)
    {
        if (currentEvents.Count > 0)
        {
            currentEvents.last().AddParameter(new CustomParameter(name, value));
        }
    }

    public static void AddParameter(string name, bool value)
    {
        if (currentEvents.Count > 0)
        {
            currentEvents.last().AddParameter(new CustomParameter(name, value));
        }
    }

    public static void SendEvent()
    {
        if(currentEvents.Count > 0)
        {
            CustomEvent customEvent = currentEvents.Pop();
            eventStack.AddCustomEvent(customEvent);
            eventStack.Flush();
        }
    }

    public static void LoadStack()
    {
        // Storage is read only once per run; later calls just retry sending whatever is queued.
        if(eventStack == null)
        {
            eventStack = EventStack.LoadStack();
        }

        eventStack.Flush();
    }

    public static void SaveStackIfNecessary()
    {
        // Called every frame from Update, but writes only when something changed.
        if(eventStack.NeedsSaving())
        {
            eventStack.SaveStack();
        }
    }

}
