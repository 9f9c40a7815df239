using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Common base so dividers and regular columns share one list in Sheet.
/// </summary>
public class BaseColumn : MonoBehaviour
{
    
}
