/*
 * Vectors and a rotation kept in static readonly fields, so every caller shares one copy; Up
 * equals (0, 1, 0).
 */
using UnityEngine;

/// <summary>
/// Shared values, made once.
/// </summary>
public static class Constants
{
    public static readonly Vector3 VectorZero = Vector3.zero;
    public static readonly Vector3 VectorOne = Vector3.one;
    public static readonly Quaternion IdentityQuaternion = Quaternion.identity;
    public static readonly Vector3 Up = new Vector3(0, 1, 0);
}
