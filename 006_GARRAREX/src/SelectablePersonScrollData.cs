/*
 * Row data for the scroller: base cell info plus one friend record.
 */
using UnityEngine;

public class SelectablePersonScrollData : ScrollerCellInfo
{
    public Brivator.Friend Person { get; }

    public SelectablePersonScrollData(string id, Brivator.Friend person, float size, string identifier) : base(id, size, identifier)
    {
        Person = person;
    }
}
