/*
 * Column type that Sheet adds only to allColumns, so it never receives cells.
 */
using UnityEngine;
using UnityEngine.UI;

public class DividerColumn : BaseColumn
{
	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}
}
