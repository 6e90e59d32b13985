/*
 * Empty PropertyAttribute subclass with no members; it only tags fields it is applied to.
 */
using UnityEngine;

public class ReadOnly : PropertyAttribute
{
}
