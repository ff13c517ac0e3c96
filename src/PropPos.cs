/*
 * Wraps one Vector3 position in a class.
 */
using UnityEngine;

public class PropPos
{
    public Vector3 pos;
}
