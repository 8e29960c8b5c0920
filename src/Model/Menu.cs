using System.Windows.Media;

namespace TotalControlLite.Model
{
    /// <summary>
    /// A menu button: its layer, its place on the layer and the stock item it sells. StockItemID 0
    /// is a blank button.
    /// </summary>
    public class Menu
    {
        public int StockLayerID { get; set; }
        public int StockItemID { get; set; }
        public int StockIndex { get; set; }
        public bool IsVariablePrice { get; set; }
        public Brush BackgroundColour { get; set; }
        public string StockItemName { get; set; }
        public decimal StockItemPrice { get; set; }
        public string Barcode { get; set; }
    }
}
