/*
 * An action run for a panel element that returns a ResponseResult.
 */
using System.Collections.Generic;

namespace Homebrew.Responses
{
    public interface IPanelResponse
    {
        ResponseResult Execute(Dictionary<string, object> payload, string elementID, int dataPathIndex);
    }
}
