/*
 * A marker property attribute that carries no data of its own.
 */
using UnityEngine;

public class DisableAttribute : PropertyAttribute {
    public DisableAttribute() {}
}
