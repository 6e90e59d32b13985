/*
 * Holds eleven RectTransform arrays, numbered 0 to 10, in one serializable class so Unity can
 * store and edit them together as a single field.
 */
using UnityEngine;

[System.Serializable]
public class Pattern
{
    [SerializeField]
    public RectTransform[] waypoint0Arr;
    public RectTransform[] waypoint1Arr;
    public RectTransform[] waypoint2Arr;
    public RectTransform[] waypoint3Arr;
    public RectTransform[] waypoint4Arr;
    public RectTransform[] waypoint5Arr;
    public RectTransform[] waypoint6Arr;
    public RectTransform[] waypoint7Arr;
    public RectTransform[] waypoint8Arr;
    public RectTransform[] waypoint9Arr;
    public RectTransform[] waypoint10Arr;

}
