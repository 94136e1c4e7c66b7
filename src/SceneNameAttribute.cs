/*
 * Marks at most one use per field, with a showPath flag that defaults to true unless the bool
 * constructor sets it.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class SceneNameAttribute : PropertyAttribute {
    public bool showPath = true;

    public SceneNameAttribute() { }
    public SceneNameAttribute(bool showPath) {
        this.showPath = showPath;
    }
}
