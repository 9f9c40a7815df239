/*
 * Editor marker that draws red, green and blue lines along its local X, Y and Z axes, each half of
 * size long, plus an optional icon. The icon choice is kept as both an enum value and a hidden
 * name and number, so CheckIcon can restore the choice by name if the enum numbering changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dummy : MonoBehaviour
{
    public enum DummyIcon
    {
        Circle = 0,
        Star = 1,
        Flash = 2,
        Pin = 3,
        Pin1 = 4,
        Pin2 = 5,
        Pin3 = 6,
        None = 7,
    }

    public float size = 1f;
    public DummyIcon icon;
    [HideInInspector]
    public string iconName = "";
    [HideInInspector]
    public int iconNumber = -1;

    void OnDrawGizmos()
    {
        CheckIcon();
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.TransformPoint(0.5f * size * Vector3.right));
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, transform.TransformPoint(0.5f * size * Vector3.up));
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, transform.TransformPoint(0.5f * size * Vector3.forward));
        if(icon != DummyIcon.None)
        { 
            // DrawIcon is given a file name built from the enum name, e.g. "Dummy_Star".
            Gizmos.DrawIcon(transform.position, "Dummy_" + icon.ToString());
        }
	}

    void CheckIcon()
    {
        // When the enum number differs from the stored one, the user picked a new icon, so the
        // stored name and number are updated from it.
        if(((int)icon) != iconNumber)
        {
            iconNumber = (int)icon;
            iconName = icon.ToString();
            return;
        }
        // When the number matches but the name does not, the enum was renumbered under the stored
        // value, so the icon is set back to the enum member with the stored name.
        if(iconName != icon.ToString())
        {
            foreach(DummyIcon dummyIcon in EnumUtils.List<DummyIcon>())
            {
                if(dummyIcon.ToString() == iconName)
                {
                    icon = dummyIcon;
                }
            }
        }
    }
}
