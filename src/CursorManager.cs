/*
 * Drives the mouse cursor image and UI click sounds from a UI raycast made every frame. Update
 * finds the first graphic under the pointer and turns the components on it or its parents into
 * four flags: loading, close, action and info. Each setter redraws the cursor only when its flag
 * changes, and UpdateCursor picks a single texture by a fixed priority. The same pass also reports
 * the hovered tooltip area to TooltipManager when one exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CursorManager : SingletonBehaviour<CursorManager>
{
	[Header("State")]
    public GameObject currentObject;
    public bool isLoading;
    public bool isClose;
    public bool isAction;
    public bool isInfo;
    public PointerEventData PointerEventData;
	[Header("References")]
    public Vector2 cursorHotspot;
    public Texture2D loadingCursor;
    public Texture2D closeCursor;
    public Texture2D defaultCursor;
    public Texture2D actionCursor;
    public Texture2D informedActionCursor;
    public Texture2D infoCursor;
    public GraphicRaycaster Raycaster;
    public EventSystem EventSystem;
    public List<AudioClip> clicks;
    public List<AudioClip> closeClicks;	

    protected override void OnDestroying()
    {

    }
 

    protected override void OnEnabling()
    {

    }

    protected override void OnInitialize()
    {
        // The loading cursor shows from initialization until Start clears it.
        SetLoading(true);
    }

    void Start()
	{
        SetLoading(false);
    }

    void Update()
    {
        // Raycast on UI to see what's there
        PointerEventData = new PointerEventData(EventSystem);
        // A fresh pointer event positioned at the mouse is raycast against the UI, and the hits
        // are collected in results.
        PointerEventData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        Raycaster.Raycast(PointerEventData, results);
        // The sound is chosen from the flags set in the previous frame, because this frame's flags
        // are only updated further down.
        if (Input.GetMouseButtonUp(0))
        {
            // Back Sounds
            if (isClose || isAction)
            {
                if (isClose)
                {
                    SFXManager.PlayPitchyRandom(closeClicks);
                }
                else
                {
                    SFXManager.PlayPitchyRandom(clicks);
                }
            }
        }
        // With nothing under the pointer, every flag is cleared and the tooltip hover is reset,
        // giving the default cursor.
        if (results.Count == 0)
        {
            SetClose(false);
            SetAction(false);
            SetInfo(false);
            SetLoading(false);
            if (TooltipManager.Exists())
            {
                TooltipManager.Get().SetMouseClear();
            }
            return;
        }
        bool doClose = false;
        bool doAction = false;
        bool doInfo = false;
        bool doLoading = false;
        // Only the first hit is inspected, and its components and parents decide the flags.
        currentObject = results[0].gameObject;
        Selectable s = currentObject.GetComponentInParent<Selectable>();
        if (s)
        {
            if (s.IsInteractable())
            {
                doAction = true;
                // The close flag needs CloseArea on the hit object itself, not on a parent, and
                // only applies when the parent Selectable is interactable.
                doClose = currentObject.GetComponent<CloseArea>() != null;
            }
        }
        if (!doAction)
        {
            Checkbox cb = currentObject.GetComponentInParent<Checkbox>();
            doAction = cb && cb.interactable;
        }
        if (TooltipManager.Exists())
        {
            BaseTooltipArea bt = currentObject.GetComponentInParent<BaseTooltipArea>();
            TooltipManager.Get().SetMouseHovering(bt);
            // The info cursor is shown only when the tooltip area returns non-empty text.
            doInfo = bt != null && bt.GetText() != null && bt.GetText().Length > 0;

        }
        doLoading = currentObject.GetComponentInParent<LoadingArea>() != null;
        SetClose(doClose);
        SetAction(doAction);
        SetInfo(doInfo);
        SetLoading(doLoading);

    }

    public void SetLoading(bool state)
    {
        // Each setter calls UpdateCursor only on an actual change, so calling it every frame with
        // the same value does not reset the cursor.
        if (isLoading != state)
        {
            isLoading = state;
            UpdateCursor();
        }
    }

    public void SetClose(bool state)
    {
        if (isClose != state)
        {
            isClose = state;
            UpdateCursor();
        }
    }

    public void SetAction(bool state)
    {
        if (isAction != state)
        {
            isAction = state;
            UpdateCursor();
        }
    }

    public void SetInfo(bool state)
    {
        if (isInfo != state)
        {
            isInfo = state;
            UpdateCursor();
        }
    }

    void UpdateCursor()
    {
        // The priority runs loading, close, action, info, then default; an action target that also
        // has info uses informedActionCursor.
        if (isLoading)
        {
            Cursor.SetCursor(loadingCursor, cursorHotspot, CursorMode.Auto);
        }
        else if (isClose)
        {
            Cursor.SetCursor(closeCursor, cursorHotspot, CursorMode.Auto);
        }
        else if (isAction)
        {
            Cursor.SetCursor(isInfo ? informedActionCursor : actionCursor, cursorHotspot, CursorMode.Auto);
        }
        else if (isInfo)
        {
            Cursor.SetCursor(infoCursor, cursorHotspot, CursorMode.Auto);
        }
        else
        {
            Cursor.SetCursor(defaultCursor, cursorHotspot, CursorMode.Auto);
        }
    }
}
