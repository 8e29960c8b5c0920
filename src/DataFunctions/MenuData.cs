/*
 * Downloads a school's menu from the remote source and, when the reply reports success, rebuilds
 * the local layer and menu tables from it, then reloads the in-memory lists that screens read. The
 * remote reply is handed back to the caller as received, so callers check its Status either way;
 * only an exception raised along the way replaces it with a Status -1 result.
 */
using System;
using System.Collections.Generic;
using TotalControlLite.Model;
using TotalControlLite.Interfaces;
using TotalControlLite.Helpers;

namespace TotalControlLite.DataFunctions
{
    public static class MenuData
    {
        public static GetPOSMenuItemsResultWithBarcode GetMenuData(string AuthToken, int SchoolID, ILocalData LocalDataSource, IRemoteData RemoteDataSource)
        {

            try
            {
                List<Layer> outputLayerItems = new List<Layer>();

                List<Menu> outputMenuItems = new List<Menu>();

                GetPOSMenuItemsResultWithBarcode remoteResult = RemoteDataSource.GetPOSMenuItemsWithBarcode(AuthToken, SchoolID);

                // Only Status 1 touches local storage; any other status, such as -2 from a failed
                // remote call, leaves the stored menu as it was.
                if (remoteResult.Status == 1)
                {
                    foreach (LayersCollectionItem layer in remoteResult.Layers)
                    {
                        Layer item = new Layer();

                        item.LayerID = layer.LayerID;
                        item.LayerName = layer.LayerName;
                        item.IsActive = false;

                        //Add the item.
                        outputLayerItems.Add(item);

                    }

                    foreach (MenuItemCollectionItemWithBarcode remoteMenuItem in remoteResult.MenuItems)
                    {
                        Menu tmpMenu = new Menu();

                        tmpMenu.StockLayerID = remoteMenuItem.LayerID;
                        tmpMenu.StockItemID = remoteMenuItem.StockID;
                        tmpMenu.StockIndex = remoteMenuItem.ButtonPosition;
                        tmpMenu.IsVariablePrice = remoteMenuItem.VariablePrice;
                        tmpMenu.BackgroundColour = BrushConvert.GetBrushFromColourString(remoteMenuItem.RGBNumber);
                        tmpMenu.StockItemName = remoteMenuItem.StockName;
                        tmpMenu.StockItemPrice = Convert.ToDecimal(remoteMenuItem.Price);
                        tmpMenu.Barcode = remoteMenuItem.Barcode;

                        outputMenuItems.Add(tmpMenu);
                    }

                    // Layers are written before menu items, and both calls pass true, so each
                    // table is emptied before the new rows go in.
                    LocalDataSource.InsertLayers(outputLayerItems, true);

                    LocalDataSource.InsertMenu(outputMenuItems, true);

                    //Refresh the local data so screens can populate.
                    LocalDataSource.SetupLocalData();

                }

                return remoteResult;
            }
            catch (Exception e)
            {
                // Reached when a conversion or a local write throws; the exception text goes into
                // StatusMsg.
                GetPOSMenuItemsResultWithBarcode result = new GetPOSMenuItemsResultWithBarcode();

                result.Layers = null;
                result.MenuItems = null;
                result.Status = -1;
                result.StatusMsg = "Menu Data error:" + Environment.NewLine + e.ToString();

                return result;
            }
        }
    }
}
