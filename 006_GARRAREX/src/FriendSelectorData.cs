/*
 * Holds the settings for one friend-selector session (style, filter and the callbacks for
 * completion and back), and collects the picked friends in Selected.
 */
using System;
using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.Utils.Extensions;

public class FriendSelectorData
{
    public State_FriendSelector.Style Style { get; private set; }
    public State_FriendSelector.FilterType Filter { get; private set; }
    public int LimitSelection { get; private set; }

    private Action<List<Friend>> m_Callback;
    private Action backCallback;

    public List<Friend> Selected = new List<Friend>(4);

    public FriendSelectorData(State_FriendSelector.Style style, State_FriendSelector.FilterType filter, Action<List<Friend>> callback)
    {
        this.Style = style;
        this.Filter = filter;
        // -1 is the starting value, and nothing in this class changes it afterwards.
        LimitSelection = -1;
        this.m_Callback = callback;
    }

    /// <summary>
    /// Returns this so the back action can be chained onto the constructor call.
    /// </summary>
    public FriendSelectorData SetBackCallback(Action backCallback)
    {
        this.backCallback = backCallback;

        return this;
    }

    public void PerformCallback(List<Friend> friend)
    {
        m_Callback.AttemptInvoke(friend);
    }

    public void PerformBackCallback()
    {
        backCallback.AttemptInvoke();
    }
}
