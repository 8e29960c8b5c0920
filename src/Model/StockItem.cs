namespace TotalControlLite.Model
{
    /// <summary>
    /// An item of a sale kept locally.
    /// </summary>
    public class StockItem
    {
        public int StockID { get; set; }
        public decimal Stockprice { get; set; }
        public bool VariablePrice { get; set; }
    }
}
