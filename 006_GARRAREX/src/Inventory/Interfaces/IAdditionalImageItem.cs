/*
 * An item that carries additional image parameters.
 */
namespace Inventory.Interfaces
{
    public interface IAdditionalImageItem
    {
        AdditionalImageData AdditionalImageParams { get; }

    }
}
