/*
 * Marker attribute for classes only; it has no members or logic.
 */
using System;

[AttributeUsage (AttributeTargets.Class)]
public class CanBeAddedInRuntime : Attribute
{
}
