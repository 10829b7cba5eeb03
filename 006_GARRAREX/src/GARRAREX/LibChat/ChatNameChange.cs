/*
 * A history entry recording a group rename: the name and whether it is a new name.
 */
using System;

namespace GARRAREX.LibChat
{
    public class ChatNameChange : ChatAction
    {
        public bool IsNewName { get; private set; }
        public string Name { get; private set; }

        public ChatNameChange(long id, bool newName, string name, DateTime dateTime) : base(id, eAction.NameChange, dateTime)
        {
            IsNewName = newName;
            Name = name;
        }
    }
}
