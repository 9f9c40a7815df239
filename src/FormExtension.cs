/*
 * Adds keyboard form navigation to Unity UI. Tab moves the selection down-then-right, Shift+Tab
 * moves it up-then-left, and releasing Enter submits the first Button found walking forward from
 * the selection. One component is shared through a static slot: the first to wake claims it, Get()
 * finds or creates one, and OnDestroy releases it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FormExtension : MonoBehaviour
{
    /// <summary>
    /// The shared slot is cleared in OnDestroy only by the component that holds it, so destroying a
    /// second component leaves the shared one in place.
    /// </summary>
    private static FormExtension instance;
    [HideInInspector] public EventSystem system;
    /// <summary>
    /// Update does nothing while this is false; CustomAwake sets it true and SetEnabled toggles it.
    /// </summary>
    public bool active = false;

    void Awake()
    {
        if (instance == null)
            instance = this;

        CustomAwake();
    }

    public static FormExtension Get()
    {
        // Looks for an existing component in the scene first, and builds a new GameObject named
        // after the type only when none exists.
        if (instance == null)
            instance = FindObjectOfType<FormExtension>();

        if (instance == null)
        {
            GameObject go = new GameObject();
            go.name = (typeof(FormExtension)).ToString();
            instance = go.AddComponent<FormExtension>();
        }
        return instance;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    void CustomAwake()
    {
        if (system == null)
            system = EventSystem.current;

        active = true;
    }

    public void SetEnabled(bool active)
    {
        this.active = active;
    }

    void Update()
    {
        if (!active)
            return;

        // The field is first filled from EventSystem.current at wake, so with no event system at
        // that point Update returns here until another call refreshes it.
        if (system == null)
            return;

        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Either Shift key reverses direction; Select ignores a null result, so at the end of
            // a chain the selection stays where it is.
            if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                Select(GetPrevious(GetCurrent()));
            else
                Select(GetNext(GetCurrent()));
        }
        else if (Input.GetKeyUp(KeyCode.Return))
        {
            // Enter acts on release and walks forward from the current selection to the first
            // Button, then submits it; a walk that comes back to a visited selectable stops.
            Selectable s = GetCurrent();
            HashSet<Selectable> visited = new HashSet<Selectable>();
            while (s != null && s.GetComponent<Button>() == null && visited.Add(s))
                s = GetNext(s);

            // Submits only when the walk ended on a Button; a walk that ends on null or on a
            // revisited non-Button submits nothing.
            if(s != null && s.GetComponent<Button>() != null)
                s.GetComponent<Button>().OnSubmit(new BaseEventData(system));
        }
    }

    public Selectable GetCurrent()
    {
        // Each lookup re-reads EventSystem.current, keeping the field in step with whichever event
        // system is active.
        system = EventSystem.current;
        if (system == null)
            return null;
        if (system.currentSelectedGameObject == null)
            return null;
        return system.currentSelectedGameObject.GetComponent<Selectable>();
    }

    public Selectable GetNext()
    {
        system = EventSystem.current;
        Selectable s = GetDown();
        if (s) return s;
        s = GetRight();
        if (s) return s;
        return null;
    }

    public Selectable GetNext(Selectable s)
    {
        // With no starting selectable, this falls back to stepping from the event system's
        // selected object.
        if (s == null) return GetNext();
        system = EventSystem.current;
        // Explicit navigation uses the configured targets, down before right, with no automatic
        // search; other modes ask Unity for the nearest selectable down, then right.
        if (s.navigation.mode == Navigation.Mode.Explicit)
        {
            if (s.navigation.selectOnDown)
                return s.navigation.selectOnDown;
            return s.navigation.selectOnRight;
        }
        Selectable s2 = s.FindSelectableOnDown();
        if (s2 != null) return s2;
        s2 = s.FindSelectableOnRight();
        if (s2 != null) return s2;
        return null;
    }

    public Selectable GetPrevious()
    {
        system = EventSystem.current;
        Selectable s = GetUp();
        if (s) return s;
        s = GetLeft();
        if (s) return s;
        return null;
    }

    public Selectable GetPrevious(Selectable s)
    {
        if (s == null) return GetPrevious();
        system = EventSystem.current;
        if (s.navigation.mode == Navigation.Mode.Explicit)
        {
            if (s.navigation.selectOnUp)
                return s.navigation.selectOnUp;
            return s.navigation.selectOnLeft;
        }
        Selectable s2 = s.FindSelectableOnUp();
        if (s2 != null) return s2;
        s2 = s.FindSelectableOnLeft();
        if (s2 != null) return s2;
        return null;
    }

    public Selectable GetDown()
    {
        system = EventSystem.current;
        if (system.currentSelectedGameObject == null)
            return null;
        return system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
    }

    public Selectable GetRight()
    {
        system = EventSystem.current;
        if (system.currentSelectedGameObject == null)
            return null;
        return system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
    }

    public Selectable GetLeft()
    {
        system = EventSystem.current;
        if (system.currentSelectedGameObject == null)
            return null;
        return system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
    }

    public Selectable GetUp()
    {
        system = EventSystem.current;
        if (system.currentSelectedGameObject == null)
            return null;
        return system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
    }

    public void Select(Selectable next)
    {
        system = EventSystem.current;
        if (next == null)
            return;

        InputField inputField = next.GetComponent<InputField>();
        if (inputField != null)
            inputField.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret

        if (inputField != null)
            inputField.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret

        // Moves the event system's selection to the chosen object, which GetCurrent reads on the
        // next key press.
        system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
    }
}
