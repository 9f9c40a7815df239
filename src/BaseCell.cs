/*
 * Base type under which RegularColumn records each of its cells.
 */
using UnityEngine;

public class BaseCell : MonoBehaviour
{
    
}
