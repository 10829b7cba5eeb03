using UnityEngine;

/// <summary>
/// Shows a string field in the inspector with a button that picks a folder for it; the field is
/// saved and loaded as usual. It changes nothing at run time.
/// </summary>
public sealed class FolderSelectPropertyAttribute : PropertyAttribute
{
}
