/*
 * Marker attribute for fields only; it has no members or logic.
 */
using System;

[AttributeUsage (AttributeTargets.Field)]
public class CanBeZero : Attribute
{
}
