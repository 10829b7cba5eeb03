using static DeepLinking.Service;
using States.ItemPicker;
using DeepLinking;

namespace States.Marketplace
{
    /// <summary>
    /// Data set used to setup the marketplace.
    /// </summary>
    public class MarketplaceSetupData
    {
        /// <summary>
        /// A plain field bag with no validation, so any field may be left null.
        /// </summary>
        public ItemPickerState     ItemPickerState;
        public SortState           Sort;
        public ItemPickerData      InitialData;
        public EditableAvakin      EditableAvakin;
    }
}
