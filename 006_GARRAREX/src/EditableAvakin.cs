using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An avakin being edited: the config the player changes, kept apart from the saved one until
/// it is saved.
/// </summary>
public class EditableAvakin
{
	public enum SaveResults
	{
		Success,
		Failure
	}
}
