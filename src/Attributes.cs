using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Adds one or more buttons to the inspector bellow a field.
/// </summary>
public class ButtonsAttribute : PropertyAttribute
{
    /// <summary>
    /// Buttons are drawn in the order they were added.
    /// </summary>
    public List<Btn> buttons = new List<Btn>();

    public ButtonsAttribute(string label, string method)
    {
        buttons.Add(new Btn(label, method));
    }

    public ButtonsAttribute(string[] labels, string[] methods)
    {
        // methods must be at least as long as labels, or indexing throws.
        for (int i = 0; i < labels.Length; i++)
        {
            buttons.Add(new Btn(labels[i], methods[i]));

        }
    }

    public ButtonsAttribute(params string[] labelMethodPairs)
    {
        // Arguments are read as label, method pairs; an odd count throws on the last unpaired
        // label.
        for (int i = 0; i < labelMethodPairs.Length; i = i + 2)
        {
            buttons.Add(new Btn(labelMethodPairs[i], labelMethodPairs[i + 1]));

        }
    }

    public ButtonsAttribute(Btn btn)
    {
        buttons.Add(btn);
    }

    public ButtonsAttribute(params Btn[] btns)
    {
        foreach (var btn in btns)
            buttons.Add(btn);
    }
}

/// <summary>
/// Btn 
/// </summary>
public class Btn
{
    public string method;
    public string label;

    /// <summary>
    /// One-argument form shows the method name as its label.
    /// </summary>
    public Btn(string method)
    {
        this.label = method;
        this.method = method;
    }

    public Btn(string label, string method)
    {
        this.label = label;
        this.method = method;
    }
}

/// <summary>
/// Enum to show enum values as submenus.
/// </summary>
public class EnumSubmenusAttribute : PropertyAttribute
{

    // Number of partitioned enum sublevels.
    public int sublevels;
    // Separator value to determine the hierarchy of a menu item.
    public string separator;
    // Item to filter out from the enum type
    public string filter;
    // Default value
    public object defaultValue;

    public EnumSubmenusAttribute(int sublevels = 1, string separator = "_", string filter = null, object defaultValue = null)
    {
        this.sublevels = sublevels;
        this.separator = separator;
        this.filter = filter;
        if (defaultValue != null)
            this.defaultValue = defaultValue.ToString();
        else
            this.defaultValue = null;
    }
}
/// <summary>
/// Enum to show enum values as flags.
/// </summary>
public class EnumFlagsAttribute : PropertyAttribute
{

    public EnumFlagsAttribute() { }

}

/// <summary>
/// Makes an int and float fields to be rendered taking the specified height in pixels.
/// </summary>
public class HeightAttribute : PropertyAttribute
{
    public float height;

    public HeightAttribute(float height)
    {
        this.height = height;
    }
}

/// <summary>
/// Shows a slder between min and max limits.
/// </summary>
public class MinMaxAttribute : PropertyAttribute
{
    public float minLimit;
    public float maxLimit;
    /// <summary>
    /// Exponent of 1 keeps the slider linear.
    /// </summary>
    public float exponent = 1;

    public MinMaxAttribute(float minLimit, float maxLimit, float exponent = 1)
    {
        this.minLimit = minLimit;
        this.maxLimit = maxLimit;

        this.exponent = exponent;
    }
}

/// <summary>
/// Shows a handle in the scene view that allows to edit the position and rotation of a vector.
/// </summary>
public class PositionHandleAttribute : PropertyAttribute
{
    public Space space;

    public PositionHandleAttribute(Space space = Space.Self)
    {
        this.space = space;
    }
}


/// <summary>
/// Shows an int or float as a progress bar in the inspector.Use a float within the range of 0-1 for the progress float bar to operate correctly.
/// </summary>
public class ProgressBarAttribute : PropertyAttribute
{
    public float min;
    public float max;

    /// <summary>
    /// Both limits are stored as given; min is not checked against max.
    /// </summary>
    public ProgressBarAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}

/// <summary>
/// Shows a field in the inspector as read only field.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{

    public ReadOnlyAttribute()
    {

    }
}

/// <summary>
/// Draws a sorting layer popup in inspector for int.
/// </summary>
public class SortingLayerAttribute : PropertyAttribute
{

    public SortingLayerAttribute()
    {

    }
}

/// <summary>
/// Set the unit of measurement to the field for int and float fields
/// </summary>
public class UnitAttribute : PropertyAttribute
{
    public string unit;

    public UnitAttribute(string unit)
    {
        this.unit = unit;
    }
}
