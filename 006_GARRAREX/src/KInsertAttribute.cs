using System;

/// <summary>
/// Marks a class that holds a part of the client's key (its static sk()); the parts are put
/// together where the key is needed. It adds no behaviour of its own.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class KInsertAttribute : Attribute
{
}
