using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Column with no cells, used only as a visual separator.
/// </summary>
public class DividerColumn : BaseColumn
{
	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}
}
