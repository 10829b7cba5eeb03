using System;
using UnityEngine;

/// <summary>
/// A profile grid cell carrying one value of T and the callback the cell calls with it when pressed.
/// </summary>
public class ProfileSelectableData<T> : ProfileBaseSelectableData
{
	private Action<T> m_Callback;

	public T Data { get; private set; }

	public ProfileSelectableData(string id, string cellIdentifier, string title, Vector2 gridCellSize, int gridSpan = 1)
		: base(id, cellIdentifier, title, gridCellSize, gridSpan)
	{
	}

	public void SetupExtraData(T data, Action<T> callback)
	{
		Data = data;
		m_Callback = callback;
	}

	public override void Press()
	{
		m_Callback?.Invoke(Data);
	}
}
