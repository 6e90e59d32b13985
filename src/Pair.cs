/*
 * Serializable, mutable two-field container; the parameterless constructor leaves both fields at
 * their defaults.
 */
using System;

[Serializable]
public class Pair<T, U> {
    public T First;
    public U Second;

    public Pair() { }

    public Pair(T first, U second) {
        First = first;
        Second = second;
    }
}
