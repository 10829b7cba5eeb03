using UnityEngine;

/// <summary>
/// Shows a serialised field in the inspector without letting it be edited; the field is still
/// saved and loaded as usual. It changes nothing at run time.
/// </summary>
public sealed class ReadOnlyAttribute : PropertyAttribute
{
}
