/*
 * Unity PropertyAttribute that carries an optional Name string, set by its second constructor.
 */
using UnityEngine;

public class BitMaskAttribute : PropertyAttribute {
    public string Name;

    public BitMaskAttribute() { }

    public BitMaskAttribute(string _Name) {
        Name = _Name;
    }
}
