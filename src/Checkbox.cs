/*
 * Drives a checkbox or radio-button UI element whose sprite and alpha are rebuilt from its
 * checked, interactable and hover state. The onLoad fields hold the configuration that Reload
 * applies, both from Awake and from the Setup methods. A non-empty radio group name registers the
 * box in a static name-keyed registry, which ToggleChecked uses to uncheck the other members.
 * Pointer events update hovering or toggle the box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Checkbox : MonoBehaviour
{
    [Header("On Load")]
    public string onLoadContent;
    public bool onLoadChecked;
    public bool onLoadInteractable = true;
    public Sprite onLoadIcon;
    public string onLoadRadioGroup;

    [Header("State")]
    [ReadOnly]
    public bool hovering = false;
    [ReadOnly]
    public bool checkedBox = false;
    [ReadOnly]
    public bool interactable = true;
    [ReadOnly]
    public string radioGroup;
    [Buttons("Toggle Checked", "ToggleChecked", "Toggle Disabled", "ToggleInteractability")]
    public Nothing checkBtn;

    [Header("References")]
    public Image iconObject;
    public Text contentField;
    public CanvasGroup thisCanvasGroup;
    public Image checkboxImage;
    public Sprite hoverSprite;
    public Sprite uncheckedSprite;
    public Sprite checkedSprite;
    public Sprite checkedLockedSprite;
    public Sprite radioHoverSprite;
    public Sprite radioUncheckedSprite;
    public Sprite radioCheckedSprite;
    /// <summary>
    /// Canvas group alpha for the normal, hovered and disabled looks; HandleState chooses among
    /// them.
    /// </summary>
    public float interactableAlpha;
    public float hoverAlpha;
    public float disabledAlpha;

    /// <summary>
    /// Called after every ToggleChecked, on the toggled box only. Radio members unchecked as a side
    /// effect are not notified.
    /// </summary>
    public System.Action onCheckboxUpdate;

    /// <summary>
    /// Groups are shared by name across all checkboxes; a destroyed button leaves its group, and
    /// OnSceneDestroy clears them all when a scene unloads.
    /// </summary>
    static Dictionary<string, List<Checkbox>> radioBtns = new Dictionary<string, List<Checkbox>>();

    public static void OnSceneDestroy()
    {
        radioBtns.Clear();
    }

    public bool IsRadio()
    {
        // An empty or null group name means a plain checkbox.
        return radioGroup != null && radioGroup.Length > 0;
    }

    public void SetRadioButton(string radio)
    {
        // Leaving the old group first keeps a box in at most one group. An empty or null name
        // leaves it a plain checkbox.
        ClearRadio();
        if (radio != null && radio.Length > 0)
        {
            radioGroup = radio;

            if (!radioBtns.ContainsKey(radioGroup))
            {
                radioBtns.Add(radioGroup, new List<Checkbox>());
            }
            // Registration is by name, so boxes given the same group string share one list.
            radioBtns[radioGroup].AddUnique(this);
        }
    }

    private void ClearRadio()
    {
        if (IsRadio() && radioBtns.ContainsKey(radioGroup))
        {
            radioBtns[radioGroup].Remove(this);
        }
        // radioGroup is always reset to empty here, so only SetRadioButton's branch can make the
        // box a radio again.
        radioGroup = "";
    }

    void Awake()
    {
        Reload();
    }

    void OnDestroy()
    {
        ClearRadio();
    }

    public void SetContentText(string contentText)
    {
        this.onLoadContent = contentText;
        contentField.text = contentText;
    }

    /// <summary>
    /// Notifies only on an actual change, once, through ToggleChecked's callback.
    /// </summary>
    public void SetChecked(bool checkedBox)
    {
        if (checkedBox != this.checkedBox)
        {
            ToggleChecked();
        }
    }

    public void SetupCheckbox(string contentText, bool checkedBox, Sprite icon = null, bool interactable = true)
    {
        this.onLoadContent = contentText;
        this.onLoadChecked = checkedBox;
        this.onLoadInteractable = interactable;
        this.onLoadIcon = icon;
        this.onLoadRadioGroup = "";

        Reload();
    }

    public void SetupRadioButton(string radioGroup, string contentText, bool checkedBox, Sprite icon = null, bool interactable = true)
    {
        this.onLoadContent = contentText;
        this.onLoadChecked = checkedBox;
        this.onLoadInteractable = interactable;
        this.onLoadIcon = icon;
        this.onLoadRadioGroup = radioGroup;

        Reload();
    }

    public void Reload()
    {
        // The icon's parent object is hidden when no icon is set.
        this.iconObject.transform.parent.gameObject.SetActive(onLoadIcon != null);
        this.iconObject.sprite = onLoadIcon;
        this.contentField.text = onLoadContent;
        this.checkedBox = onLoadChecked;
        this.interactable = onLoadInteractable;

        // Hover is cleared so a reloaded box starts without the hover look. The group is
        // registered before HandleState because sprite choice depends on IsRadio.
        hovering = false;
        SetRadioButton(onLoadRadioGroup);
        HandleState();
    }

    private void HandleState()
    {
        if (IsRadio())
        {
            // A checked box that is not interactable shows checkedLockedSprite in both modes.
            // Unchecked boxes show the hover sprite only while hovering.
            checkboxImage.sprite = checkedBox ?
                !interactable ? checkedLockedSprite : radioCheckedSprite :
                hovering ? radioHoverSprite : radioUncheckedSprite;
        }
        else
        {
            checkboxImage.sprite = checkedBox ?
                !interactable ? checkedLockedSprite : checkedSprite :
                hovering ? hoverSprite : uncheckedSprite;
        }
        // For example, a disabled box keeps interactableAlpha if checked and fades to
        // disabledAlpha if not.
        thisCanvasGroup.alpha = interactable ? (hovering ? hoverAlpha : interactableAlpha) : (checkedBox ? interactableAlpha : disabledAlpha);
    }

    public void ToggleChecked()
    {
        if (IsRadio())
        {
            // Other members are unchecked directly, without their callbacks. The box itself is
            // flipped rather than set, so clicking an already checked radio unchecks it and leaves
            // the group with none checked.
            foreach (Checkbox b in radioBtns[radioGroup])
            {
                if (b != this)
                {
                    b.checkedBox = false;
                    b.HandleState();
                }
            }
            checkedBox = !checkedBox;
            HandleState();
        }
        else
        {
            checkedBox = !checkedBox;
            HandleState();
        }

        if(onCheckboxUpdate != null)
        {
            onCheckboxUpdate();
        }
    }

    public void ToggleInteractability()
    {
        this.interactable = !interactable;
        HandleState();
    }

    public void SetInteractable(bool interactable)
    {
        this.interactable = interactable;
        HandleState();
    }

    public bool IsChecked()
    {
        return this.checkedBox;
    }


    public bool IsCheckedRadioGroup()
    {
        // Plain checkboxes have an empty group name, which is never registered, so they return
        // false.
        if(!radioBtns.ContainsKey(radioGroup))
        {
            return false;
        }

        foreach (Checkbox c in radioBtns[radioGroup])
        {
            if(c.IsChecked())
            {
                return true;
            }
        }

        return false;
    }

    public void OnPointerEnter()
    {
        // Non-interactable boxes ignore hover and clicks, so their hover flag keeps its last
        // value.
        if (!this.interactable)
        {
            return;
        }
        hovering = true;
        HandleState();
    }

    public void OnPointerExit()
    {
        if (!this.interactable)
        {
            return;
        }
        hovering = false;
        HandleState();
    }

    public void OnPointerClick()
    {
        if (!this.interactable)
        {
            return;
        }
        // Hover is cleared before the toggle so the new sprite shows the checked or unchecked look
        // rather than the hover one.
        hovering = false;
        ToggleChecked();
        HandleState();
    }
}
