/*
 * Stores the point-of-sale data that must survive without a network in a local SQLite database,
 * reached through the static SQLLiteDB helper and its shared connection. Menu layers and items are
 * bulk-replaced from downloaded data, then SetupLocalData reads both tables into in-memory lists
 * that the screen-facing getters copy into observable collections, so those getters see nothing
 * new until it runs again. Sales made offline are kept as header and detail rows until they are
 * uploaded and deleted, a pending EFTPOS sale is kept the same way, and a single-row settings
 * table holds the version, last menu update time and last school.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Data.Common;
using System.Data.SQLite;
using TotalControlLite.Helpers;
using TotalControlLite.Interfaces;
using TotalControlLite.Model;
using TotalControlLite.SQLite;

namespace TotalControlLite.DataGateway
{
    /// <summary>
    /// Keeps the cached lists as instance state, so an instance must be loaded with SetupLocalData
    /// before its getters are used.
    /// </summary>
    public class LocalData : ILocalData
    {
        private List<Layer> _layersList;

        private List<Layer> LayersList
        {
            get { return _layersList; }
            set { _layersList = value; }
        }

        private List<Menu> _menuList;

        private List<Menu> MenuList
        {
            get { return _menuList; }
            set { _menuList = value; }
        }
        /// <summary>
        /// Only checks that a file exists at the path, not that it is a valid database.
        /// </summary>
        public bool DoesDatabaseExist(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Rebuilds both cached lists from scratch, replacing any earlier ones; every layer starts
        /// inactive, and a null VariablePrice column reads as false.
        /// </summary>
        public void SetupLocalData()
        {

            DataTable localLayerRows = SelectLayers();

            DataTable localMenuRows = SelectMenuItems();

            LayersList = new List<Layer>();

            MenuList = new List<Menu>();

            foreach (DataRow layer in localLayerRows.Rows)
            {
                Layer item = new Layer();

                // LayerIndex in the table becomes LayerID here, matching how InsertLayers stored
                // it.
                item.LayerID = Convert.ToInt32(layer["LayerIndex"]);
                item.LayerName = layer["LayerName"].ToString();
                item.IsActive = false;

                //Add the item.
                LayersList.Add(item);
            }

            foreach (DataRow itemDr in localMenuRows.Rows)
            {
                Menu item = new Menu();

                item.StockIndex = Convert.ToInt32(itemDr["buttonIndex"]);
                item.StockItemID = Convert.ToInt32(itemDr["StockID"]);
                item.StockItemName = itemDr["Name"].ToString();
                item.StockItemPrice = Convert.ToDecimal(itemDr["Price"]);
                item.StockLayerID = Convert.ToInt32(itemDr["LayerIndex"]);
                item.BackgroundColour = BrushConvert.GetBrushFromColourString(itemDr["BackgroundColour"].ToString());
                item.IsVariablePrice = itemDr["VariablePrice"] != DBNull.Value ? Convert.ToBoolean(itemDr["VariablePrice"]) : false;
                item.Barcode = itemDr["Barcode"].ToString();

                //Add the item.
                MenuList.Add(item);
            }
        }

        /// <summary>
        /// Copies the cached list, so changes to the returned collection do not reach the cache;
        /// throws if SetupLocalData has not run, because the list is still null.
        /// </summary>
        public ObservableCollection<Layer> GetLocalLayerData()
        {
            return new ObservableCollection<Layer>(LayersList);
        }

        /// <summary>
        /// Returns the cached items whose StockLayerID equals LayerID; an unknown ID yields an
        /// empty collection.
        /// </summary>
        public ObservableCollection<Menu> GetLocalMenuData(int LayerID)
        {

            return new ObservableCollection<Menu>(MenuList.Where(item => item.StockLayerID == LayerID));
        }

        /// <summary>
        /// Copies every cached item, regardless of layer.
        /// </summary>
        public ObservableCollection<Menu> ReturnFullMenuList()
        {
            return new ObservableCollection<Menu>(MenuList);
        }

        /// <summary>
        /// The LEFT JOIN yields one row per layer even when a layer has no items, so the count is
        /// above zero whenever any layer exists: two layers and no menu items give a count of 2 and
        /// a true result. Any exception also gives false.
        /// </summary>
        public bool DoesLocalDataHaveMenu()
        {
            try
            {
                //check the records count... just for the hell of it:
                string sqlStatement = "SELECT Count(*) AS NumberCount FROM teaLayer L LEFT JOIN teaMenu M ON L.LayerIndex = M.LayerIndex";

                //Execute the query.

                int count = SQLLiteDB.ExecuteReturnIdentity(sqlStatement);

                //Must be greater than 0
                if (count >= 1)
                {
                    return true;
                }

                return false;

            }
            catch
            {
                return false;
            }
        }

        public void DeleteMenu()
        {
            //This obviously deletes everything we need for the menu screens... Must be called with a concideration of teaLayer as well.
            SQLLiteDB.ExecuteNonQuery("DELETE FROM teaMenu");
            // Removing the table's sqlite_sequence row restarts its AUTOINCREMENT counter, so new
            // rows are numbered from 1 again.
            SQLLiteDB.ExecuteNonQuery("DELETE FROM sqlite_sequence WHERE NAME='teaMenu'");

        }

        public void DeleteLayers()
        {
            //Delete layer list because we need this clear totally to display the correct menu.
            SQLLiteDB.ExecuteNonQuery("DELETE FROM teaLayer");
            SQLLiteDB.ExecuteNonQuery("DELETE FROM sqlite_sequence WHERE NAME='teaLayer'");
        }


        /// <summary>
        /// TruncateTable deletes the old rows before BEGIN, so that delete is not part of the
        /// batch: if an insert fails, the rollback leaves the table empty and the exception is
        /// rethrown.
        /// </summary>
        public void InsertLayers(List<Layer> Layers, bool TruncateTable)
        {
            //Check truncate
            if (TruncateTable) {  this.DeleteLayers(); }

            // The explicit BEGIN groups all inserts into one transaction, so the batch commits
            // together instead of once per row.
            SQLLiteDB.ExecuteNonQuery("BEGIN;");

            try
            {
            foreach(Layer sl  in Layers)
            {
                // Each layer's LayerID is stored in the LayerIndex column, which menu rows
                // reference.
                string sqlStatement = "INSERT INTO teaLayer (LayerName, LayerIndex) VALUES ($layerName, $layerID)";

                // Insertion method.
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                parameters.Add(new SQLiteParameter("$layerName", sl.LayerName));
                parameters.Add(new SQLiteParameter("$layerID", sl.LayerID));

                SQLLiteDB.ExecuteNonQuery(sqlStatement, parameters);

            }
            }
            catch
            {
                // Leaves no transaction open for the next BEGIN.
                SQLLiteDB.ExecuteNonQuery("ROLLBACK;");
                throw;
            }
            SQLLiteDB.ExecuteNonQuery("COMMIT;");


        }

        /// <summary>
        /// Errors are not passed on. The name of the item being inserted is shown and the method
        /// returns normally, so callers carry on with whatever the table now holds. If the failure
        /// comes before the first item, the name of the blank Menu created here is what gets shown.
        /// An open insert batch is rolled back first.
        /// </summary>
        public void InsertMenu(List<Menu> MenuItems, bool TruncateTable)
        {
            Menu erroritem = new Menu();
            try
            {
                //Check truncate
                if (TruncateTable) { this.DeleteMenu(); }

                // The optional delete above runs outside this batch, so a failure after BEGIN
                // still leaves the menu table empty.
                SQLLiteDB.ExecuteNonQuery("BEGIN;");

                foreach (Menu item in MenuItems)
                {
                    // erroritem tracks the row being inserted so the catch block can show which
                    // item failed.
                    erroritem = item;
                    string sqlStatement = "INSERT INTO teaMenu (StockID, Name, Price, LayerIndex, ButtonIndex, BackgroundColour, VariablePrice, Barcode) VALUES " +
                                          "($stockID, $stockName, $stockItemPrice, $stockLayerID, $stockIndex, $backgroundColour, $variablePrice, $barcode);";

                    // Insertion method.
                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                    parameters.Add(new SQLiteParameter("$stockID", item.StockItemID));
                    parameters.Add(new SQLiteParameter("$stockName", item.StockItemName));
                    parameters.Add(new SQLiteParameter("$stockItemPrice", item.StockItemPrice));
                    parameters.Add(new SQLiteParameter("$stockLayerID", item.StockLayerID));
                    parameters.Add(new SQLiteParameter("$stockIndex", item.StockIndex));
                    parameters.Add(new SQLiteParameter("$backgroundColour", item.BackgroundColour));
                    parameters.Add(new SQLiteParameter("$variablePrice", item.IsVariablePrice));
                    parameters.Add(new SQLiteParameter("$barcode", item.Barcode));

                    SQLLiteDB.ExecuteNonQuery(sqlStatement, parameters);

                }

                SQLLiteDB.ExecuteNonQuery("COMMIT;");

                // The update time is recorded only after the commit, so a failed batch keeps the
                // previous time.
                this.UpdateLastMenuUpdateTime(DateTime.Now);
            }
            catch
            {
                // AutoCommit is false only while a transaction is open, so ROLLBACK runs only when
                // the failure came after BEGIN.
                if (!SQLLiteDB.SqlConnection.AutoCommit) { SQLLiteDB.ExecuteNonQuery("ROLLBACK;"); }
                MessageBox.Show(erroritem.StockItemName);
            }
        }

        /// <summary>
        /// Returns the raw rows that SetupLocalData maps into Layer objects.
        /// </summary>
        public DataTable SelectLayers()
        {
            string sqlStatement = string.Format("SELECT LayerName, LayerIndex from teaLayer");

            DataTable result = SQLLiteDB.Execute(sqlStatement);

            return result;
        }

        /// <summary>
        /// Column names here must match the ones SetupLocalData reads, including buttonIndex.
        /// </summary>
        public DataTable SelectMenuItems()
        {
            string sqlStatement = "SELECT StockID, Name, Price, LayerIndex, buttonIndex, BackgroundColour, VariablePrice, Barcode from teaMenu";

            DataTable result = SQLLiteDB.Execute(sqlStatement);

            return result;
        }

        /// <summary>
        /// Returns Unknown unless teaSettings holds exactly one row; the version is read from that
        /// row.
        /// </summary>
        public string CheckDatabaseVersion(int LayerID)
        {
            DataTable revResult;

            string dbRev;

            string revStatement = "SELECT Version FROM teaSettings";

            revResult = SQLLiteDB.Execute(revStatement);

            if (revResult.Rows.Count == 1)
            {
                dbRev = revResult.Rows[0]["Version"].ToString();

            }
            else
            {
                //Rows should always be 1... 
                dbRev = "Unknown";
            }

            return dbRev;
        }

        /// <summary>
        /// Returns the stored text unchanged, or Unknown when teaSettings does not hold exactly one
        /// row.
        /// </summary>
        public string GetLastMenuUpdateDateTime()
        {
            DataTable revResult;

            string lastMenuUpdateDate;

            string revStatement = "SELECT LastMenuUpdate FROM teaSettings";

            revResult = SQLLiteDB.Execute(revStatement);

            if (revResult.Rows.Count == 1)
            {
                lastMenuUpdateDate = revResult.Rows[0]["LastMenuUpdate"].ToString();

            }
            else
            {
                //Rows should always be 1... 
                lastMenuUpdateDate = "Unknown";
            }

            return lastMenuUpdateDate;

        }

        /// <summary>
        /// The DateTime is formatted into the SQL text with the current culture's default format,
        /// so GetLastMenuUpdateDateTime returns it in that same text form.
        /// </summary>
        public void UpdateLastMenuUpdateTime(DateTime UpdateDateTime)
        {
            string sqlStatement = string.Format("UPDATE teaSettings SET LastMenuUpdate = '{0}'",UpdateDateTime);

            SQLLiteDB.ExecuteNonQuery(sqlStatement);

        }

        /// <summary>
        /// Updates every row of teaSettings, which is expected to hold one row; the values go in as
        /// named parameters.
        /// </summary>
        public void UpdateLastSchoolDetails(int schoolID, string schoolName)
        {
            string sqlStatement = string.Format("UPDATE teaSettings SET LastSchoolID = @SchoolID, LastSchoolName = @SchoolName", schoolID, schoolName);

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("@SchoolID", schoolID));
            parameters.Add(new SQLiteParameter("@SchoolName", schoolName));

            SQLLiteDB.ExecuteNonQuery(sqlStatement, parameters);
        }

        /// <summary>
        /// Returns -1 when teaSettings does not hold exactly one row; otherwise the column value is
        /// cast directly to int.
        /// </summary>
        public int GetLastSchoolID()
        {
            DataTable revResult;

            int schoolID;

            string revStatement = "SELECT LastSchoolID FROM teaSettings";

            revResult = SQLLiteDB.Execute(revStatement);

            if (revResult.Rows.Count == 1)
            {
                schoolID = (int)revResult.Rows[0]["LastSchoolID"];

            }
            else
            {
                //Rows should always be 1... 
                schoolID = -1;
            }

            return schoolID;
        }

        /// <summary>
        /// Gives an empty string rather than Unknown when the row count is not one.
        /// </summary>
        public string GetLastSchoolName()
        {
            DataTable revResult;

            string lastSchoolname;

            string revStatement = "SELECT LastSchoolName FROM teaSettings";

            revResult = SQLLiteDB.Execute(revStatement);

            if (revResult.Rows.Count == 1)
            {
                lastSchoolname = revResult.Rows[0]["LastSchoolName"].ToString();

            }
            else
            {
                //Rows should always be 1... 
                lastSchoolname = string.Empty;
            }

            return lastSchoolname;
        }

        /// <summary>
        /// Writes one header row and one detail row per stock item inside a single transaction,
        /// returning Status 1 with the new header ID, or Status -1 with ID 0 after a rollback.
        /// StudentBalance is always 0.
        /// </summary>
        public AddPOSTransactionResult InsertOfflineTransaction(DateTime transactionDate, int schoolID, int transactionType, StockItem[] stockItem)
        {
            AddPOSTransactionResult result = new AddPOSTransactionResult();
            result.StudentBalance = 0;

            string sqlStatement;
            int insertResult;



            using (DbTransaction offlineSQLTransaction = SQLLiteDB.SqlConnection.BeginTransaction())
            {
                try
                {

                    //Insert the header record.

                    sqlStatement = string.Format("INSERT INTO teaOfflineTransaction (TransactionDate, SchoolID, TransactionType) " +
                        "VALUES ('{0}',{1},{2}); SELECT last_insert_rowid();",transactionDate, schoolID, transactionType);

                    //Execute the insert... We need the TransactionID from the header to insert into the detail records.

                    insertResult = SQLLiteDB.ExecuteReturnIdentity(sqlStatement);

                    // The header insert and last_insert_rowid run as one statement, so the
                    // returned ID belongs to this header; an ID of zero or less is treated as a
                    // failed insert.
                    if(insertResult <= 0)
                    {
                        //Oops not good.
                        offlineSQLTransaction.Rollback();
                        result.Status = -1;
                        result.StatusMsg = "Offline Insert failed";
                        result.TransactionID = 0;
                        return result;
                    }

                    //insert detail records with the TransactionID insertResult.
                    foreach(StockItem item in stockItem)
                    {

                        // VariablePrice is written quoted, as the text True or False, which
                        // GetOfflineTransactions reads back with Convert.ToBoolean.
                        sqlStatement = string.Format("INSERT INTO teaOfflineTransactionDetail (OfflineTransactionID, StockID, Price, VariablePrice) " +
                                                     "VALUES ({0}, {1}, {2}, '{3}')",insertResult, item.StockID, item.Stockprice, item.VariablePrice);

                        SQLLiteDB.ExecuteNonQuery(sqlStatement);

                    }

                    offlineSQLTransaction.Commit();
                    result.Status = 1;
                    result.StatusMsg = string.Empty;
                    result.TransactionID = insertResult;

                    return result;

                }
                catch(Exception e)
                {
                    // Rollback undoes the header when a detail insert fails, so no header is left
                    // without its items.
                    offlineSQLTransaction.Rollback();
                    result.Status = -1;
                    // The inner exception's text is used when present, else the exception's own.
                    result.StatusMsg = (e.InnerException ?? e).ToString();
                    result.TransactionID = 0;
                    return result;
                }
            }

        }


        /// <summary>
        /// Returns every stored sale for the school with its detail items, an empty list when there
        /// are none, and null when any query or conversion fails, so callers must tell null from
        /// empty.
        /// </summary>
        public List<OfflineTransactionItem> GetOfflineTransactions(int SchoolID)
        {
            string sqlStatement = string.Empty;
            DataTable result;
            List<OfflineTransactionItem> outputItems = new List<OfflineTransactionItem>();
            try
            {
                sqlStatement = string.Format("SELECT OfflineTransactionID, TransactionDate, TransactionType FROM teaOfflineTransaction WHERE SchoolID = {0}", SchoolID);
                result = SQLLiteDB.Execute(sqlStatement);
                foreach (DataRow row in result.Rows)
                {
                    OfflineTransactionItem item = new OfflineTransactionItem();

                    item.OfflineTransactionID = Convert.ToInt32(row["OfflineTransactionID"]);
                    // TransactionDate was stored as text in the culture's default DateTime format
                    // and is parsed back with Convert.ToDateTime.
                    item.TransactionDate = Convert.ToDateTime(row["TransactionDate"]);
                    item.TransactionType = Convert.ToInt32(row["TransactionType"]);

                    //Only a single transaction type is ever used for the moment.
                    item.TransactionType = 21;

                    //We have  the header.. now get the detail items.

                    List<OutputStockItem> detailItems = new List<OutputStockItem>();
                    // One detail query is run per header.
                    string sqlSelect = string.Format("SELECT StockID, Price, VariablePrice FROM teaOfflineTransactionDetail WHERE OfflineTransactionID = {0}", item.OfflineTransactionID);
                    DataTable detailtable = SQLLiteDB.Execute(sqlSelect);

                    foreach (DataRow detailRow in detailtable.Rows)
                    {
                        OutputStockItem detailItem = new OutputStockItem();
                        detailItem.StockID = Convert.ToInt32(detailRow["StockID"]);
                        detailItem.Price = Convert.ToDouble(detailRow["Price"]);
                        // Price comes back as double here, while it was written from a decimal
                        // Stockprice.
                        detailItem.VariablePrice = Convert.ToBoolean(detailRow["VariablePrice"]);
                        detailItems.Add(detailItem);
                    }
                    //convert to the array for the transaction item.
                    item.StockItems = detailItems.ToArray();
                    //add the item to the output array.
                    outputItems.Add(item);
                }

                return outputItems;

            }
            catch
            {
                return null;
            }


        }


        /// <summary>
        /// Deletes the given sales' headers and details in one transaction and returns false after
        /// a rollback on any error.
        /// </summary>
        public bool DeleteOfflineTransactions(int SchoolID, List<OfflineTransactionItem> transactions)
        {
            using (DbTransaction offlineSQLTransaction = SQLLiteDB.SqlConnection.BeginTransaction())
            {
                try
                {
                    // IDs are joined as a quoted, comma-separated list: sales 3 and 7 give
                    // '3','7'. An empty list gives IN (), which SQLite accepts and matches no
                    // rows, so nothing is deleted and true is returned.
                    string SQLInClause = "";
                    bool isFirstTransaction = true;

                    //First construct the IN clause... 
                    foreach(OfflineTransactionItem item in transactions)
                    {
                        if (isFirstTransaction)
                        {
                            SQLInClause = SQLInClause + "'" + item.OfflineTransactionID + "'";
                            isFirstTransaction = false;
                        }
                        else
                        {
                            SQLInClause = SQLInClause + ",'" + item.OfflineTransactionID + "'";
                        }

                    }

                    //Now delete the headers and their details.
                    string sqlStatement = string.Format("DELETE FROM teaOfflineTransaction WHERE OfflineTransactionID IN ({0})", SQLInClause);
                    // Headers are removed before details; both deletes commit or roll back
                    // together.
                    SQLLiteDB.ExecuteNonQuery(sqlStatement);

                    sqlStatement = string.Format("DELETE FROM teaOfflineTransactionDetail WHERE OfflineTransactionID IN ({0})", SQLInClause);
                    SQLLiteDB.ExecuteNonQuery(sqlStatement);


                    offlineSQLTransaction.Commit();

                    return true;
                }
                catch
                {
                    offlineSQLTransaction.Rollback();
                    return false;
                }
            }
        }


        /// <summary>
        /// Same as DeleteOfflineTransactions for a single ID; an ID with no rows still commits and
        /// returns true.
        /// </summary>
        public bool DeleteOfflineTransactionByID(int TransactionID)
        {
            using (DbTransaction offlineSqlTransaction = SQLLiteDB.SqlConnection.BeginTransaction())
            {
                try
                {
                    //just delete the id...
                    string sqlStatement = string.Format("DELETE FROM teaOfflineTransaction WHERE OfflineTransactionID = {0}", TransactionID);
                    SQLLiteDB.ExecuteNonQuery(sqlStatement);

                    //delete the detail...
                    sqlStatement = string.Format("DELETE FROM teaOfflineTransactionDetail WHERE OfflineTransactionID = {0}", TransactionID);
                    SQLLiteDB.ExecuteNonQuery(sqlStatement);

                    offlineSqlTransaction.Commit();

                    return true;
                }
                catch
                {
                    offlineSqlTransaction.Rollback();
                    return false;
                }

            }

        }


        /// <summary>
        /// Empties both EFTPOS tables in one transaction; on failure neither is changed and false
        /// is returned.
        /// </summary>
        public bool DeleteEftposTransactions()
        {
            using (DbTransaction eftposSqlTransaction = SQLLiteDB.SqlConnection.BeginTransaction())
            {
                try
                {
                    SQLLiteDB.ExecuteNonQuery("DELETE FROM teaEftposTransaction");
                    SQLLiteDB.ExecuteNonQuery("DELETE FROM teaEftposTransactionStockItems");

                    eftposSqlTransaction.Commit();

                    return true;

                }
                catch(Exception)
                {
                    eftposSqlTransaction.Rollback();
                    return false;
                }
            } 
        }

        /// <summary>
        /// Stores the header with bound parameters, then reads last_insert_rowid on the same
        /// connection to link each stock item row to it; any failure rolls back the whole sale and
        /// returns false.
        /// </summary>
        public bool AddEftposTransaction(int transactionType, string cardnumber, decimal cashAmount, decimal cardAmount, StockItem[] stockItems)
        {
            //Insert the header. Profit.
            string sqlStatement;
            int insertResult;

            using (DbTransaction eftposSQLTransaction = SQLLiteDB.SqlConnection.BeginTransaction())
            {
                try
                {
                    sqlStatement = "INSERT INTO teaEftposTransaction (TransactionTypeID, CardNumber, CashAmount, CardAmount) " +
                         "VALUES ($transactionType, $cardNumber, $cashAmount, $cardAmount);";

                    List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                    parameters.Add(new SQLiteParameter("$transactionType", transactionType));
                    parameters.Add(new SQLiteParameter("$cardNumber", cardnumber));
                    parameters.Add(new SQLiteParameter("$cashAmount", cashAmount));
                    parameters.Add(new SQLiteParameter("$cardAmount", cardAmount));

                    SQLLiteDB.ExecuteNonQuery(sqlStatement, parameters);
                    // Must run straight after the header insert, before any other insert on the
                    // connection, or the ID would belong to a different row.
                    insertResult = SQLLiteDB.ExecuteReturnIdentity("SELECT last_insert_rowid();");
                    foreach(StockItem item in stockItems)
                    {
                        // Item prices and the VariablePrice flag go into the SQL text directly,
                        // with VariablePrice quoted as True or False.
                        sqlStatement = string.Format("INSERT INTO teaEftposTransactionStockItems (StockID, Price, VariablePrice, TransactionID) " +
                                                     "VALUES ({0}, {1}, '{2}', {3})", item.StockID, item.Stockprice, item.VariablePrice, insertResult);
                        SQLLiteDB.ExecuteNonQuery(sqlStatement);
                    }

                    eftposSQLTransaction.Commit();

                    return true;
                }
                catch(Exception)
                {
                    eftposSQLTransaction.Rollback();
                    return false;
                }
            }

        }


        /// <summary>
        /// Reads the stored EFTPOS sale: header fields come from the first joined row and every
        /// joined row adds one stock item, so with two stored headers all their items land on the
        /// first header's object. Returns null when nothing is stored or on any error.
        /// </summary>
        public EftposTransaction FetchEftposTransaction()
        {
            try
            {
                string sqlStatement;
                EftposTransaction output = new EftposTransaction();

                sqlStatement = "SELECT T.TransactionID, T.TransactionTypeID, T.CardNumber, T.CashAmount, T.CardAmount, " +
                               "TSI.StockID, TSI.Price, TSI.VariablePrice FROM teaEftposTransaction T " +
                               "LEFT JOIN teaEftposTransactionStockItems TSI ON T.TransactionID = TSI.TransactionID";

                DataTable result = SQLLiteDB.Execute(sqlStatement);
                if(result.Rows.Count > 0)
                {
                    output.TransactionID = Convert.ToInt32(result.Rows[0]["TransactionID"]);
                    output.TransactionTypeID = Convert.ToInt32(result.Rows[0]["TransactionTypeID"]);
                    output.CardNumber = Convert.ToString(result.Rows[0]["CardNumber"]);
                    output.CashAmount = Convert.ToDecimal(result.Rows[0]["CashAmount"]);
                    output.CardAmount = Convert.ToDecimal(result.Rows[0]["CardAmount"]);

                    foreach(DataRow row in result.Rows)
                    {
                        StockItem tmpItem = new StockItem();

                        // A header without items yields a row with null item columns;
                        // Convert.ToInt32 throws on DBNull, so that case ends in the catch and
                        // returns null.
                        tmpItem.StockID = Convert.ToInt32(row["StockID"]);
                        tmpItem.Stockprice = Convert.ToDecimal(row["Price"]);
                        tmpItem.VariablePrice = Convert.ToBoolean(row["VariablePrice"]);

                        //Add the item to the output.
                        output.StockItems.Add(tmpItem);
                    }

                    return output;
                }

                // Reached when no EFTPOS header is stored.
                return null;

            }
            catch
            {
                return null;
            }
        }

    }
    
}
