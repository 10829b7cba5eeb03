using System;

namespace ChatClient
{
    /// <summary>
    /// Signalize that: a) events provider has been shutted down before starting fetching events or if events polling has been stopped/has
    /// been interrupted due to the shutdown call.
    /// </summary>
    public class EventProviderDisabledException : Exception
    {

    }
}
