using System.Collections.Generic;

namespace TotalControlLite.Model
{
    /// <summary>
    /// A card-terminal sale held in the local database.
    /// </summary>
    public class EftposTransaction
    {
        public int TransactionID { get; set; }
        public int TransactionTypeID { get; set; }
        public string CardNumber { get; set; }
        public decimal CashAmount { get; set; }
        public decimal CardAmount { get; set; }
        public List<StockItem> StockItems { get; set; } = new List<StockItem>();
    }
}
