/*
 * A panel identified by its PanelRef string.
 */
using Homebrew.Core;

namespace Homebrew.Panels
{
    public interface IHomebrewPanel
    {
        string PanelRef { get; }

    }
}
