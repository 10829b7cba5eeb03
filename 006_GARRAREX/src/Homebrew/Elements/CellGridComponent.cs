/*
 * Declares an empty GridLayoutGroup subclass that adds no behaviour of its own.
 */
using UnityEngine.UI;

namespace Homebrew.Elements
{
    public class CellGridComponent : GridLayoutGroup
    {
    }
}
