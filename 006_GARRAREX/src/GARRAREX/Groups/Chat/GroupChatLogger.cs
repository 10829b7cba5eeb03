/*
 * Adapts a ChatLogger to IFieldLogger by prefixing each message with a tag and, when given, the
 * exception message. AddField returns a child logger tagged "name=value" that shares the same
 * ChatLogger. Children are cached by name, so later calls with another value get the first one.
 */
using System;
using System.Collections.Generic;
using ChatClient;
using Cysharp.Text;
using JetBrains.Annotations;

namespace GARRAREX.Groups.Chat
{
    public class GroupChatLogger : IFieldLogger
    {
        [NotNull] private Dictionary<string, IFieldLogger> Fields { get; set; } = new();
        [NotNull] private ChatLogger Logger { get; }
        [NotNull] private string LogPrefix { get; }
        
        public GroupChatLogger(ChatLogger logger)
        {
            LogPrefix = "Default";
            Logger = logger;
        }
        
        private GroupChatLogger(ChatLogger logger, string logPrefix)
        {
            LogPrefix = logPrefix;
            Logger = logger;
        }

        public void Log(LogLevel level, string msg, Exception exc = null)
        { 
            // An exception adds only its Message to the text, not its stack trace.
            Logger.Log(level, GenerateMessage(msg, exc));
        }
        
        public IFieldLogger AddField(string name, object value)
        {
            // The first value wins: AddField("x", 1) then AddField("x", 2) both log with prefix
            // "x=1".
            if (Fields.ContainsKey(name))
                return Fields[name];
            Fields.Add(name, new GroupChatLogger(Logger, $"{name}={value}"));
            return Fields[name];
        }
        
        private string GenerateMessage(string msg, Exception exc)
        {
            // For prefix "Default" and msg "hi" this gives "Default: hi"; with an exception it
            // appends " - exception:" and its message.
            return exc == null ? 
                ZString.Format("{0}: {1}", LogPrefix, msg) :
                ZString.Format("{0}: {1} - exception:{2}", LogPrefix, msg, exc.Message);
        }
    }
}
