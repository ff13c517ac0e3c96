/*
 * Holds a pickup's enabled flag and its prop kind.
 */
using UnityEngine;

public class PropBox : MonoBehaviour
{    
    public bool IfEnable;
    
    public int PropKind;
}
