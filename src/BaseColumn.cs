/*
 * Base type that lets Sheet keep regular and divider columns in one list.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseColumn : MonoBehaviour
{
    
}
