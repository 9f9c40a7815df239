/*
 * Blank filler cell that Sheet.Finish uses to pad columns and extra rows.
 */
using UnityEngine;

public class EmptyCell : BaseCell
{

}
