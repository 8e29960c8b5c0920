/*
 * Answers every IRemoteData call from data built inside one class: fixed login outcomes, a fixed
 * nine-layer button menu, six seeded student cards and an in-memory transaction log. A caller logs
 * in with POSLogin to get a school ID, fetches layers and menu items for that school, looks up a
 * card by number, then posts sales that charge the card. Each sale gets an ID from a counter
 * shared with offline uploads, and RefundLastPOSTransaction finds a logged sale by that ID and
 * credits the card back. Balances, the log and the counter live only in the instance. No method
 * reads AuthToken, so nothing makes a caller call POSLogin first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TotalControlLite.Model;

namespace TotalControlLite.DataGateway
{
    using TotalControlLite.Interfaces;

    /// <summary>
    /// All mutable state is held in instance fields, so two instances keep separate balances, logs
    /// and ID sequences.
    /// </summary>
    public class DataDEBUGTEST : IRemoteData
    {
        private Settings _settings;

        /// <summary>
        /// Every sale from AddPOSTransaction and every uploaded offline sale is appended here and
        /// never removed. RefundLastPOSTransaction searches it by ID and sets each matched entry's
        /// Refunded flag in place.
        /// </summary>
        private List<DebugTransaction> _debugTransactions = new List<DebugTransaction>();

        /// <summary>
        /// Seeded by the constructor. Charges and refunds change card balances in place, and
        /// GetStudentDetails reads them back, so a lookup after a sale shows the reduced balance.
        /// </summary>
        private List<StudentCard> _StudentCards = new List<StudentCard>();

        /// <summary>
        /// Incremented before each use, so the first ID handed out is 1 and 0 is never issued.
        /// Online and offline sales draw from this one sequence.
        /// </summary>
        private int _rollingtransactionID = 0;

        /// <summary>
        /// Stores the settings and seeds six cards. The same local variable is pointed at a new
        /// StudentCard before each Add, so every list entry is a separate object whose balance can
        /// change on its own.
        /// </summary>
        public DataDEBUGTEST(Settings settings)
        {
            this._settings = settings;
            StudentCard s = new StudentCard();
            s.Name = "Alex Carter";
            s.Details = "No Peanuts";
            // Card numbers are compared with exact, case-sensitive string equality in every
            // lookup, charge and refund, so letters and leading zeros must match as written here.
            s.CardNumber = "CITIJO99";
            s.Balance = 300.00;
            this._StudentCards.Add(s);

            s = new StudentCard();
            s.Name = "Sam Porter";
            s.Details = "";
            s.CardNumber = "0994544218";
            s.Balance = 10.00;
            this._StudentCards.Add(s);

            s = new StudentCard();
            s.Name = "Sally Sample";
            s.Details = "";
            s.CardNumber = "2676578212";
            s.Balance = 53.40;
            this._StudentCards.Add(s);

            s = new StudentCard();
            s.Name = "Myway Student";
            s.Details = "";
            s.CardNumber = "0764380956";
            s.Balance = 4.8;
            this._StudentCards.Add(s);

            s = new StudentCard();
            s.Name = "Mifare Sticker Student";
            s.Details = "";
            s.CardNumber = "0678036432";
            // This card starts at 0.00. Charges have no floor, so any card charge leaves it
            // negative; a 1.00 charge stores −1.00.
            s.Balance = 0.00;
            this._StudentCards.Add(s);

            s = new StudentCard();
            s.Name = "Keychain Student";
            s.Details = "";
            s.CardNumber = "2852282500";
            s.Balance = 2.00;
            this._StudentCards.Add(s);


        }
        /// <summary>
        /// Returns the same fixed label on every call.
        /// </summary>
        public string Name
        {
            get
            {
                return "DebugTest";
            }
        }


        #region --- Methods ---

        /// <summary>
        /// Ignores CurrentClientVersion and always returns the same string, typed as object.
        /// </summary>
        public object GetVersionUpdate(string CurrentClientVersion)
        {
            return "Im the DebugTest Version";
        }

        /// <summary>
        /// Logs in with either a PIN number or a username and password.
        /// </summary>
        /// <param name="Username">The username.</param>
        /// <param name="Password">The password.</param>
        /// <param name="UserPinNumber">The user's PIN number.</param>
        public POSLoginResult POSLogin(string Username, string Password, string UserPinNumber)
        {


            // Each branch below fills this one result object and returns. Every branch sets all
            // six fields, so no path leaves a field unset or carries over a value meant for
            // another case.
            POSLoginResult result = new POSLoginResult();

            // A non-empty PIN takes precedence. When UserPinNumber is anything but the empty
            // string, including null, the username and password are never examined.
            if (UserPinNumber != String.Empty)
            {
                // The first accepted PIN logs into SchoolID 1 and the next into SchoolID 2. These
                // are the values GetPOSMenuItems switches on.
                if (UserPinNumber == "3217262020")
                {
                    result.AuthToken = "TESTAUTHTOKEN";
                    result.Status = 1;
                    result.StatusMsg = String.Empty;
                    result.SchoolID = 1;
                    result.SchoolName = "Hillview Senior High School";
                    result.ABN = "ABN1234567890";
                    return result;
                }
                else if (UserPinNumber == "3457579474")
                {
                    result.AuthToken = "TESTAUTHTOKEN";
                    result.Status = 1;
                    result.StatusMsg = String.Empty;
                    result.SchoolID = 2;
                    result.SchoolName = "Lakeside Senior College";
                    result.ABN = "ABN1234567890";
                    return result;
                }
                else
                {
                    // Any other PIN gets Status -106. AuthToken is still filled with the same
                    // token string a success returns, so callers must decide on Status, not on
                    // whether a token came back.
                    result.AuthToken = "TESTAUTHTOKEN";
                    result.Status = -106;
                    result.StatusMsg = "Invalid Login Token";
                    result.SchoolID = 0;
                    result.SchoolName = String.Empty;
                    result.ABN = String.Empty;
                    return result;
                }
            }
            else if (Username == String.Empty)
            {
                // Only the exact empty string counts as missing. A username made of spaces passes
                // this test and goes on to the credential comparison.
                result.AuthToken = String.Empty;
                result.Status = -101;
                result.StatusMsg = "Please enter a username, it is a mandatory field!";
                result.SchoolID = 0;
                result.SchoolName = String.Empty;
                result.ABN = String.Empty;
                return result;
            }
            else if (Password == String.Empty)
            {
                // This check runs only after the username check, so when both fields are empty the
                // caller sees the username message (-101), not -102.
                result.AuthToken = String.Empty;
                result.Status = -102;
                result.StatusMsg = "Please enter a password, it is a mandatory field!";
                result.SchoolID = 0;
                result.SchoolName = String.Empty;
                result.ABN = String.Empty;
                return result;
            }
            else
            {
                // Username is compared case-insensitively by upper-casing both sides, while
                // Password must match exactly. A null Username with a non-empty or null Password
                // reaches ToUpper and throws NullReferenceException, because only the empty string
                // was screened out above.
                if (Username.ToUpper() == "admin".ToUpper() && Password == "admin")
                {
                    result.AuthToken = "TESTAUTHTOKEN";
                    result.Status = 1;
                    result.StatusMsg = String.Empty;
                    result.SchoolID = 1;
                    result.SchoolName = "Hillview Senior High School";
                    result.ABN = "ABN1234567890";
                    return result;
                }
                else if (Username.ToUpper() == "testoperator".ToUpper() && Password == "PASSWORD_PLACEHOLDER")
                {
                    // The second accepted pair maps to SchoolID 2, which GetPOSMenuItems serves
                    // with the same menu as school 1.
                    result.AuthToken = "TESTAUTHTOKEN";
                    result.Status = 1;
                    result.StatusMsg = String.Empty;
                    result.SchoolID = 2;
                    result.SchoolName = "Demo Test School";
                    result.ABN = "ABN1234567890";
                    return result;

                }
                else
                {
                    // Wrong credentials give -106 with a token string filled in, just as a wrong
                    // PIN does. Status and SchoolID, not AuthToken, tell this apart from success.
                    result.AuthToken = "TESTAUTHTOKEN";
                    result.Status = -106;
                    result.StatusMsg = "Your username / password is incorrect.";
                    result.SchoolID = 0;
                    result.SchoolName = String.Empty;
                    result.ABN = String.Empty;
                    return result;
                }
            }
        }

        private void ValidateUsernamePassword(string Username, string Password)
        {
        }


        /// <summary>
        /// Gets a list of menu items that the user can access.
        /// </summary>
        /// <param name="AuthToken">The auth token.</param>
        /// <param name="SchoolID">The school.</param>
        public GetPOSMenuItemsResult GetPOSMenuItems(string AuthToken, int SchoolID)
        {
            // Builds fresh layer and menu lists on each call from the builders below. AuthToken is
            // not read, and SchoolID only picks a case.
            GetPOSMenuItemsResult result = new GetPOSMenuItemsResult();

            List<LayersCollectionItem> layers = new List<LayersCollectionItem>();

            List<MenuItemCollectionItem> menuItems = new List<MenuItemCollectionItem>();

            // Only SchoolID 1 and 2 have cases, and both call the same two builders. Any other
            // value leaves both lists empty. The caller then gets Status 1 with zero-length Layers
            // and MenuItems arrays, not an error.
            switch (SchoolID)
            {
                case 1:
                    layers = GetLayersForID1();
                    menuItems = GetMenuForID1();
                    break;

                case 2:
                    layers = GetLayersForID1();
                    menuItems = GetMenuForID1();
                    break;


            }

            result.Status = 1;
            result.StatusMsg = string.Empty;
            // ToArray copies the lists into new arrays. Because the builders create new objects on
            // every call, edits a caller makes to returned items don't reach later calls.
            result.Layers = layers.ToArray();
            result.MenuItems = menuItems.ToArray();

            return result;
        }

        /// <summary>
        /// Returns nine layers with IDs 1 to 9 in order. Only the first four carry names. Layers 5
        /// to 9 have empty names but are still returned, and each menu builder fills every one of
        /// them with 36 empty buttons.
        /// </summary>
        public List<LayersCollectionItem> GetLayersForID1()
        {
            List<LayersCollectionItem> layersList = new List<LayersCollectionItem>();

            LayersCollectionItem layer = new LayersCollectionItem();
            layer.LayerID = 1;
            layer.LayerName = "Favourites";

            layersList.Add(layer);


            layer = new LayersCollectionItem();
            layer.LayerID = 2;
            layer.LayerName = "Wraps";

            layersList.Add(layer);

            layer = new LayersCollectionItem();
            layer.LayerID = 3;
            layer.LayerName = "Drinks";

            layersList.Add(layer);

            layer = new LayersCollectionItem();
            layer.LayerID = 4;
            layer.LayerName = "Ice Creams";

            layersList.Add(layer);

            layer = new LayersCollectionItem();
            layer.LayerID = 5;
            layer.LayerName = String.Empty;

            layersList.Add(layer);

            layer = new LayersCollectionItem();
            layer.LayerID = 6;
            layer.LayerName = String.Empty;

            layersList.Add(layer);

            layer = new LayersCollectionItem();
            layer.LayerID = 7;
            layer.LayerName = String.Empty;

            layersList.Add(layer);

            layer = new LayersCollectionItem();
            layer.LayerID = 8;
            layer.LayerName = String.Empty;

            layersList.Add(layer);

            layer = new LayersCollectionItem();
            layer.LayerID = 9;
            layer.LayerName = String.Empty;

            layersList.Add(layer);

            return layersList;
        }

        /// <summary>
        /// Builds the button grid for every layer as one flat list, each entry tagged with its
        /// LayerID and ButtonPosition. Every layer gets 36 entries, so the list holds 9 × 36 = 324
        /// items. Sold items carry a StockID, name, price and colour string. Empty slots use
        /// StockID 0, an empty name, price 0.00 and one shared colour string.
        /// </summary>
        private List<MenuItemCollectionItem> GetMenuForID1()
        {
            List<MenuItemCollectionItem> menuItemList = new List<MenuItemCollectionItem>();

            //FAVOURITES LAYER
            MenuItemCollectionItem menuItem = new MenuItemCollectionItem();
            // Each item is a new object. The variable is reassigned before every Add, so no two
            // list entries share an instance.
            menuItem.LayerID = 1;
            menuItem.StockID = 1;
            menuItem.StockName = "Cheesie";
            menuItem.Price = 1.00;
            menuItem.ButtonPosition = 1;
            menuItem.RGBNumber = "#FF660066";


            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 2;
            menuItem.StockName = "Pizza - Ham & Cheese";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 2;
            menuItem.RGBNumber = "#FF660066";


            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 3;
            menuItem.StockName = "Pizza - Vegetarian";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 3;
            menuItem.RGBNumber = "#FF660066";


            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 4;
            menuItem.StockName = "Mini Spring Rolls";
            menuItem.Price = 1.00;
            menuItem.ButtonPosition = 4;
            menuItem.RGBNumber = "#FF660066";

            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 5;
            menuItem.StockName = "Sausage Roll";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 5;
            menuItem.RGBNumber = "#FF660066";

            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 6;
            menuItem.StockName = "Pie";
            menuItem.Price = 3.00;
            menuItem.ButtonPosition = 6;
            menuItem.RGBNumber = "#FF660066";

            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 7;
            menuItem.StockName = "Chicken Tender Wrap";
            menuItem.Price = 4.00;
            menuItem.ButtonPosition = 7;
            menuItem.RGBNumber = "#FF660066";

            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 8;
            menuItem.StockName = "Sushi";
            menuItem.Price = 2.50;
            menuItem.ButtonPosition = 8;
            menuItem.RGBNumber = "#FF660066";

            menuItemList.Add(menuItem);

            // Positions 9 to 12 are left empty, so the sold items on this layer jump from button 8
            // to button 13.
            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 0;
            menuItem.ButtonPosition = 9;
            menuItem.RGBNumber = "#FF1EA418";
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 0;
            menuItem.ButtonPosition = 10;
            menuItem.RGBNumber = "#FF1EA418";
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 0;
            menuItem.ButtonPosition = 11;
            menuItem.RGBNumber = "#FF1EA418";
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 0;
            menuItem.ButtonPosition = 12;
            menuItem.RGBNumber = "#FF1EA418";
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItemList.Add(menuItem);

            //row 4
            menuItem = new MenuItemCollectionItem();
            // Positions 13 to 16 hold four more priced items, each with its own colour string.
            menuItem.LayerID = 1;
            menuItem.StockID = 13;
            menuItem.ButtonPosition = 13;
            menuItem.RGBNumber = "#FFCCCC00";
            menuItem.StockName = "Tropical Juice Box";
            menuItem.Price = 1.00;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 14;
            menuItem.ButtonPosition = 14;
            menuItem.RGBNumber = "#FF996600";
            menuItem.StockName = "Chocolate Milk";
            menuItem.Price = 2.50;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 15;
            menuItem.ButtonPosition = 15;
            menuItem.RGBNumber = "#FFFF66FF";
            menuItem.StockName = "Fruit in a Bottle - Pink";
            menuItem.Price = 3.00;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 16;
            menuItem.ButtonPosition = 16;
            menuItem.RGBNumber = "#FFFF6600";
            menuItem.StockName = "Fruit in a Bottle - Orange";
            menuItem.Price = 3.00;
            menuItemList.Add(menuItem);

            // The bound is exclusive, so this fills positions 17 through 35 with nineteen empty
            // slots. The next entry is placed at 37, which leaves layer 1 with 36 entries (16 + 19
            // + 1) and no entry at position 36.
            for (int i = 17; i < 36; i++)
            {
                menuItem = new MenuItemCollectionItem();
                menuItem.LayerID = 1;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }


            // In this builder, VariablePrice is set on this entry only; every other item leaves it
            // at its default. Price still holds 3.00 here.
            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 1;
            menuItem.StockID = 16;
            menuItem.ButtonPosition = 37;
            menuItem.RGBNumber = "#FFFF6600";
            menuItem.StockName = "Misc";
            menuItem.Price = 3.00;
            menuItem.VariablePrice = true;
            menuItemList.Add(menuItem);



            //WRAPS LAYER

            menuItem = new MenuItemCollectionItem();
            // Layer 2 places sold items at positions 1–2 and 5–6, with empty slots at 3–4 and 7–8.
            // The sandwich pair and the roll pair use different colour strings.
            menuItem.LayerID = 2;
            menuItem.StockID = 5;
            menuItem.StockName = "Ham + Salad Sandwich";
            menuItem.Price = 4.80;
            menuItem.ButtonPosition = 1;
            menuItem.RGBNumber = "#FF96A9FF";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 2;
            menuItem.StockID = 6;
            menuItem.StockName = "Chicken + Salad Sandwich";
            menuItem.Price = 4.80;
            menuItem.ButtonPosition = 2;
            menuItem.RGBNumber = "#FF96A9FF";
            menuItemList.Add(menuItem);


            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 2;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 3;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 2;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 4;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 2;
            menuItem.StockID = 7;
            menuItem.StockName = "Ham + Salad Roll";
            menuItem.Price = 5.20;
            menuItem.ButtonPosition = 5;
            menuItem.RGBNumber = "#FFD284FF";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 2;
            menuItem.StockID = 8;
            menuItem.StockName = "Chicken + Salad Roll";
            menuItem.Price = 5.20;
            menuItem.ButtonPosition = 6;
            menuItem.RGBNumber = "#FFD284FF";
            menuItemList.Add(menuItem);


            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 2;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 7;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 2;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 8;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            // Positions 9 to 36 are empty. That gives layer 2 exactly 36 entries: the eight set
            // out above plus 28 from this loop.
            for (int i = 9; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItem();
                menuItem.LayerID = 2;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            //DRINKS LAYER

            menuItem = new MenuItemCollectionItem();
            // Layer 3 puts priced items at positions 1–2 and 5–7, with zero-priced, unnamed slots
            // at 3, 4 and 8.
            menuItem.LayerID = 3;
            menuItem.StockID = 9;
            menuItem.StockName = "Water 200ml";
            menuItem.Price = 1.50;
            menuItem.ButtonPosition = 1;
            menuItem.RGBNumber = "#FF574FFF";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 3;
            menuItem.StockID = 10;
            menuItem.StockName = "Water 600ml";
            menuItem.Price = 3.20;
            menuItem.ButtonPosition = 2;
            menuItem.RGBNumber = "#FF574FFF";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 3;
            menuItem.StockID = 6;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 3;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 3;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 4;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 3;
            menuItem.StockID = 11;
            menuItem.StockName = "Chocolate Milk 300ml";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 5;
            menuItem.RGBNumber = "#FF7C2100";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 3;
            menuItem.StockID = 12;
            menuItem.StockName = "Strawberry Milk 300ml";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 6;
            menuItem.RGBNumber = "#FFFF00DC";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 3;
            menuItem.StockID = 13;
            menuItem.StockName = "Spearmint Milk 300ml";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 7;
            menuItem.RGBNumber = "#FF58FF42";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 3;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 8;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            // Again fills positions 9 to 36, so the drinks layer also totals 36 entries.
            for (int i = 9; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItem();
                menuItem.LayerID = 3;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            //ICE CREAMS

            menuItem = new MenuItemCollectionItem();
            // Layer 4 has three priced items at positions 1–3 and an empty slot at 4.
            menuItem.LayerID = 4;
            menuItem.StockID = 14;
            menuItem.StockName = "Paddlepop";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 1;
            menuItem.RGBNumber = "#FFFF0010";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 4;
            menuItem.StockID = 15;
            menuItem.StockName = "Drumstick";
            menuItem.Price = 3.00;
            menuItem.ButtonPosition = 2;
            menuItem.RGBNumber = "#FF3884FF";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 4;
            menuItem.StockID = 16;
            menuItem.StockName = "Magnum";
            menuItem.Price = 4.50;
            menuItem.ButtonPosition = 3;
            menuItem.RGBNumber = "#FF404040";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItem();
            menuItem.LayerID = 4;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 4;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            // Positions 5 to 36, 32 entries, bring the ice-cream layer to 36.
            for (int i = 5; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItem();
                menuItem.LayerID = 4;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            // Layers 5 to 9 have no items. Each of these five loops adds 36 empty slots for
            // positions 1 to 36, matching the unnamed layers from GetLayersForID1.
            for (int i = 1; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItem();
                menuItem.LayerID = 5;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            for (int i = 1; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItem();
                menuItem.LayerID = 6;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            for (int i = 1; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItem();
                menuItem.LayerID = 7;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            for (int i = 1; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItem();
                menuItem.LayerID = 8;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            for (int i = 1; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItem();
                menuItem.LayerID = 9;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }
            // Entries come back in ascending LayerID and, within each layer, in ascending
            // ButtonPosition, in the order the code adds them.
            return menuItemList;
        }

        /// <summary>
        /// Produces the same layers, positions, names, prices, colours and VariablePrice flag as
        /// GetMenuForID1, but as MenuItemCollectionItemWithBarcode objects. It sets no member
        /// beyond those the plain builder sets, so anything else on that type keeps its default. A
        /// change to one menu builder has to be repeated in the other for the two endpoints to
        /// return the same menu.
        /// </summary>
        private List<MenuItemCollectionItemWithBarcode> GetMenuForID1WithBarcode()
        {
            List<MenuItemCollectionItemWithBarcode> menuItemList = new List<MenuItemCollectionItemWithBarcode>();

            //FAVOURITES LAYER
            MenuItemCollectionItemWithBarcode menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 1;
            menuItem.StockName = "Cheesie";
            menuItem.Price = 1.00;
            menuItem.ButtonPosition = 1;
            menuItem.RGBNumber = "#FF660066";


            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 2;
            menuItem.StockName = "Pizza - Ham & Cheese";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 2;
            menuItem.RGBNumber = "#FF660066";


            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 3;
            menuItem.StockName = "Pizza - Vegetarian";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 3;
            menuItem.RGBNumber = "#FF660066";


            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 4;
            menuItem.StockName = "Mini Spring Rolls";
            menuItem.Price = 1.00;
            menuItem.ButtonPosition = 4;
            menuItem.RGBNumber = "#FF660066";

            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 5;
            menuItem.StockName = "Sausage Roll";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 5;
            menuItem.RGBNumber = "#FF660066";

            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 6;
            menuItem.StockName = "Pie";
            menuItem.Price = 3.00;
            menuItem.ButtonPosition = 6;
            menuItem.RGBNumber = "#FF660066";

            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 7;
            menuItem.StockName = "Chicken Tender Wrap";
            menuItem.Price = 4.00;
            menuItem.ButtonPosition = 7;
            menuItem.RGBNumber = "#FF660066";

            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 8;
            menuItem.StockName = "Sushi";
            menuItem.Price = 2.50;
            menuItem.ButtonPosition = 8;
            menuItem.RGBNumber = "#FF660066";

            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 0;
            menuItem.ButtonPosition = 9;
            menuItem.RGBNumber = "#FF1EA418";
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 0;
            menuItem.ButtonPosition = 10;
            menuItem.RGBNumber = "#FF1EA418";
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 0;
            menuItem.ButtonPosition = 11;
            menuItem.RGBNumber = "#FF1EA418";
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 0;
            menuItem.ButtonPosition = 12;
            menuItem.RGBNumber = "#FF1EA418";
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItemList.Add(menuItem);

            //row 4
            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 13;
            menuItem.ButtonPosition = 13;
            menuItem.RGBNumber = "#FFCCCC00";
            menuItem.StockName = "Tropical Juice Box";
            menuItem.Price = 1.00;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 14;
            menuItem.ButtonPosition = 14;
            menuItem.RGBNumber = "#FF996600";
            menuItem.StockName = "Chocolate Milk";
            menuItem.Price = 2.50;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 15;
            menuItem.ButtonPosition = 15;
            menuItem.RGBNumber = "#FFFF66FF";
            menuItem.StockName = "Fruit in a Bottle - Pink";
            menuItem.Price = 3.00;
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 16;
            menuItem.ButtonPosition = 16;
            menuItem.RGBNumber = "#FFFF6600";
            menuItem.StockName = "Fruit in a Bottle - Orange";
            menuItem.Price = 3.00;
            menuItemList.Add(menuItem);

            // As in the plain builder, this covers positions 17 to 35, and the Misc entry below is
            // placed at 37.
            for (int i = 17; i < 36; i++)
            {
                menuItem = new MenuItemCollectionItemWithBarcode();
                menuItem.LayerID = 1;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }


            // The only entry in this builder with VariablePrice set.
            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 1;
            menuItem.StockID = 16;
            menuItem.ButtonPosition = 37;
            menuItem.RGBNumber = "#FFFF6600";
            menuItem.StockName = "Misc";
            menuItem.Price = 3.00;
            menuItem.VariablePrice = true;
            menuItemList.Add(menuItem);



            //WRAPS LAYER

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 2;
            menuItem.StockID = 5;
            menuItem.StockName = "Ham + Salad Sandwich";
            menuItem.Price = 4.80;
            menuItem.ButtonPosition = 1;
            menuItem.RGBNumber = "#FF96A9FF";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 2;
            menuItem.StockID = 6;
            menuItem.StockName = "Chicken + Salad Sandwich";
            menuItem.Price = 4.80;
            menuItem.ButtonPosition = 2;
            menuItem.RGBNumber = "#FF96A9FF";
            menuItemList.Add(menuItem);


            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 2;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 3;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 2;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 4;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 2;
            menuItem.StockID = 7;
            menuItem.StockName = "Ham + Salad Roll";
            menuItem.Price = 5.20;
            menuItem.ButtonPosition = 5;
            menuItem.RGBNumber = "#FFD284FF";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 2;
            menuItem.StockID = 8;
            menuItem.StockName = "Chicken + Salad Roll";
            menuItem.Price = 5.20;
            menuItem.ButtonPosition = 6;
            menuItem.RGBNumber = "#FFD284FF";
            menuItemList.Add(menuItem);


            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 2;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 7;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 2;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 8;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            for (int i = 9; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItemWithBarcode();
                menuItem.LayerID = 2;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            //DRINKS LAYER

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 3;
            menuItem.StockID = 9;
            menuItem.StockName = "Water 200ml";
            menuItem.Price = 1.50;
            menuItem.ButtonPosition = 1;
            menuItem.RGBNumber = "#FF574FFF";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 3;
            menuItem.StockID = 10;
            menuItem.StockName = "Water 600ml";
            menuItem.Price = 3.20;
            menuItem.ButtonPosition = 2;
            menuItem.RGBNumber = "#FF574FFF";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 3;
            menuItem.StockID = 6;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 3;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 3;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 4;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 3;
            menuItem.StockID = 11;
            menuItem.StockName = "Chocolate Milk 300ml";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 5;
            menuItem.RGBNumber = "#FF7C2100";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 3;
            menuItem.StockID = 12;
            menuItem.StockName = "Strawberry Milk 300ml";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 6;
            menuItem.RGBNumber = "#FFFF00DC";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 3;
            menuItem.StockID = 13;
            menuItem.StockName = "Spearmint Milk 300ml";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 7;
            menuItem.RGBNumber = "#FF58FF42";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 3;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 8;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            for (int i = 9; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItemWithBarcode();
                menuItem.LayerID = 3;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            //ICE CREAMS

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 4;
            menuItem.StockID = 14;
            menuItem.StockName = "Paddlepop";
            menuItem.Price = 2.00;
            menuItem.ButtonPosition = 1;
            menuItem.RGBNumber = "#FFFF0010";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 4;
            menuItem.StockID = 15;
            menuItem.StockName = "Drumstick";
            menuItem.Price = 3.00;
            menuItem.ButtonPosition = 2;
            menuItem.RGBNumber = "#FF3884FF";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 4;
            menuItem.StockID = 16;
            menuItem.StockName = "Magnum";
            menuItem.Price = 4.50;
            menuItem.ButtonPosition = 3;
            menuItem.RGBNumber = "#FF404040";
            menuItemList.Add(menuItem);

            menuItem = new MenuItemCollectionItemWithBarcode();
            menuItem.LayerID = 4;
            menuItem.StockID = 0;
            menuItem.StockName = string.Empty;
            menuItem.Price = 0.00;
            menuItem.ButtonPosition = 4;
            menuItem.RGBNumber = "#FF1EA418";
            menuItemList.Add(menuItem);

            for (int i = 5; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItemWithBarcode();
                menuItem.LayerID = 4;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            // Five all-empty layers of 36 slots each, as in GetMenuForID1.
            for (int i = 1; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItemWithBarcode();
                menuItem.LayerID = 5;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            for (int i = 1; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItemWithBarcode();
                menuItem.LayerID = 6;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            for (int i = 1; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItemWithBarcode();
                menuItem.LayerID = 7;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            for (int i = 1; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItemWithBarcode();
                menuItem.LayerID = 8;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            for (int i = 1; i < 37; i++)
            {
                menuItem = new MenuItemCollectionItemWithBarcode();
                menuItem.LayerID = 9;
                menuItem.StockID = 0;
                menuItem.ButtonPosition = i;
                menuItem.RGBNumber = "#FF1EA418";
                menuItem.StockName = string.Empty;
                menuItem.Price = 0.00;
                menuItemList.Add(menuItem);
            }

            // Returns 324 entries, in the same order as GetMenuForID1.
            return menuItemList;
        }


        /// <summary>
        /// Gets a list of menu items that the user can access.
        /// </summary>
        /// <param name="AuthToken">The auth token.</param>
        /// <param name="SchoolID">The school.</param>
        public GetPOSMenuItemsResultWithBarcode GetPOSMenuItemsWithBarcode(string AuthToken, int SchoolID)
        {
            // Follows GetPOSMenuItems step for step and differs only in the menu builder and the
            // result type. Layers come from GetLayersForID1 and items from
            // GetMenuForID1WithBarcode.
            GetPOSMenuItemsResultWithBarcode result = new GetPOSMenuItemsResultWithBarcode();

            List<LayersCollectionItem> layers = new List<LayersCollectionItem>();

            List<MenuItemCollectionItemWithBarcode> menuItems = new List<MenuItemCollectionItemWithBarcode>();

            // Same school mapping as the plain endpoint. Schools 1 and 2 share one menu, and any
            // other ID returns Status 1 with empty arrays.
            switch (SchoolID)
            {
                case 1:
                    layers = GetLayersForID1();
                    menuItems = GetMenuForID1WithBarcode();
                    break;

                case 2:
                    layers = GetLayersForID1();
                    menuItems = GetMenuForID1WithBarcode();
                    break;


            }

            result.Status = 1;
            result.StatusMsg = string.Empty;
            result.Layers = layers.ToArray();
            result.MenuItems = menuItems.ToArray();

            return result;
        }

        /// <summary>
        /// Gets all the student card details.
        /// </summary>
        /// <param name="AuthToken">The auth token.</param>
        /// <param name="SchoolID">The school.</param>
        /// <param name="CardNumber">The card number.</param>
        public GetStudentDetailsResult GetStudentDetails(string AuthToken, int SchoolID, string CardNumber)
        {
            // Looks a card up by its number alone; AuthToken and SchoolID play no part.
            GetStudentDetailsResult result = new GetStudentDetailsResult();

            // Returns on the first card whose number is exactly equal (ordinal, case-sensitive).
            // Balances reflect every charge and refund applied so far on this instance.
            foreach (var student in _StudentCards)
            {
                if (student.CardNumber == CardNumber)
                {
                    result.Status = 1;
                    result.StatusMsg =  string.Empty;

                    result.StudentBalance = student.Balance;
                    result.StudentName = student.Name;
                    result.Details = student.Details;
                    return result;

                }
            }

            // No match gives Status 2 with empty strings and a 0.00 balance. A null or empty
            // CardNumber ends here, because no seeded card has either.
            result.Status = 2;
            result.StatusMsg = "No patron found for specified card number";
            result.StudentName = string.Empty;
            result.StudentBalance = 0.00;
            result.Details = string.Empty;

            return result;

        }

        /// <summary>
        /// Add a POS Transaction
        /// </summary>
        public AddPOSTransactionResult AddPOSTransaction(string AuthToken, int SchoolID, int TransactionType, string StudentCardNo, double CashAmount, double CardAmount, OutputStockItem[] StockItems, string OperatorID = "", string LocationID = "", string POSUniqueID = "")
        {
            // Records one sale and, for types 1 and 2, charges the card. The ID is taken before
            // the type is examined, so every call uses up an ID and is logged, whatever its type.
            AddPOSTransactionResult result = new AddPOSTransactionResult();

            result.Status = 1;

            result.StatusMsg = string.Empty;

            // Pre-increment. From a fresh instance the first call returns TransactionID 1 and the
            // second returns 2.
            _rollingtransactionID++;

            result.TransactionID = _rollingtransactionID;

            // The log entry holds what a later refund needs: the ID to match, the card number to
            // find the card, and, set below, the amount to credit back.
            DebugTransaction d = new DebugTransaction();
            d.TransactionID = _rollingtransactionID;
            d.SchoolID = SchoolID;
            d.StudentCardNo = StudentCardNo;
            d.TransactionType = TransactionType;

            // Types 0, 1 and 2 each copy both amounts into the log entry. Any other type skips the
            // switch, so its entry keeps zero amounts but is still logged and still gets Status 1.
            switch (TransactionType)
            {
                case 0:

                    // Type 0 records the amounts without touching any card, and
                    // result.StudentBalance is left unset.
                    d.CardAmount = CardAmount;
                    d.CashAmount = CashAmount;
                    break;

                case 1:

                    d.CardAmount = CardAmount;
                    d.CashAmount = CashAmount;

                    // The loop has no break, so every card with a matching number is charged. The
                    // six seeded numbers are distinct, so at most one card changes. With no match,
                    // no balance changes and StudentBalance stays unset.
                    foreach (var student in _StudentCards)
                    {
                        if (student.CardNumber == StudentCardNo)
                        {
                            // This line must run before the next. Both subtract from the current
                            // balance, and swapping them would report a figure charged twice. For
                            // example, 53.40 − 4.80 rounds to 48.60 for both. There is no floor,
                            // so 10.00 − 12.00 stores −2.00. Math.Round's default rounds a
                            // midpoint to the even digit.
                            result.StudentBalance = Math.Round(student.Balance - CardAmount, 2);
                            student.Balance = Math.Round(student.Balance - CardAmount, 2);
                        }
                    }

                    break;

                case 2:

                    // Type 2 runs the same charge as type 1, line for line.
                    d.CardAmount = CardAmount;
                    d.CashAmount = CashAmount;

                    foreach (var student in _StudentCards)
                    {
                        if (student.CardNumber == StudentCardNo)
                        {
                            result.StudentBalance = Math.Round(student.Balance - CardAmount, 2);
                            student.Balance = Math.Round(student.Balance - CardAmount, 2);
                        }
                    }
                    break;

            }


             // Appended after the switch, so the entry is logged whether or not a card matched.
             _debugTransactions.Add(d);

            return result;
        }

        /// <summary>
        /// Accepts every uploaded offline sale, recording each under the next transaction ID.
        /// </summary>
        public AddOfflinePOSTransactionsResult AddOfflinePOSTransactions(string AuthToken, int SchoolID, OfflineTransactionItem[] Transaction, string OperatorID = "", string LocationID = "", string POSUniqueID = "")
        {
            // Each array element uses up one ID, in order. An empty array uses none and still
            // returns Status 1. A null Transaction array makes the foreach throw before any result
            // is built.
            foreach (var offline in Transaction)
            {
                // Shares the counter with AddPOSTransaction. After online sale 1, a batch of three
                // gets IDs 2, 3 and 4, and the next online sale gets 5.
                _rollingtransactionID++;

                DebugTransaction d = new DebugTransaction();
                d.TransactionID = _rollingtransactionID;
                d.SchoolID = SchoolID;
                // Only the school and the type are copied. StudentCardNo stays null, both amounts
                // stay 0 and no card balance changes. Refunding one of these IDs therefore marks
                // it refunded and returns Status 1 without crediting any card.
                d.TransactionType = offline.TransactionType;
                _debugTransactions.Add(d);
            }

            // The result carries only a status; the IDs assigned above are not returned to the
            // caller.
            AddOfflinePOSTransactionsResult result = new AddOfflinePOSTransactionsResult();
            result.Status = 1;
            result.StatusMsg = string.Empty;
            return result;
        }

        /// <summary>
        /// One seeded card, held by reference in _StudentCards, so a change to Balance is seen by
        /// every later lookup.
        /// </summary>
        public class StudentCard
        {
            /// <summary>
            /// Matched by exact string equality in every lookup, charge and refund.
            /// </summary>
            public string CardNumber;
            /// <summary>
            /// Stored as a double. Charges round it to two places.
            /// </summary>
            public double Balance;
            public string Name;
            public string Details;
        }

        /// <summary>
        /// One log entry per accepted sale, held in _debugTransactions and matched by ID on refund.
        /// </summary>
        public class DebugTransaction
        {
            /// <summary>
            /// Unique within an instance, because it comes from the pre-incremented counter.
            /// </summary>
            public int TransactionID;
            public int SchoolID;
            public int TransactionType;
            /// <summary>
            /// Null for entries recorded by AddOfflinePOSTransactions.
            /// </summary>
            public string StudentCardNo;
            public Double CashAmount;
            /// <summary>
            /// For types 0–2, the CardAmount passed in. A refund adds exactly this value back to
            /// the card.
            /// </summary>
            public Double CardAmount;
            public OutputStockItem StockID;
            /// <summary>
            /// Starts false and is set once by RefundLastPOSTransaction. Once set, the entry can no
            /// longer match a refund.
            /// </summary>
            public bool Refunded;
        }

        #region - REFUND LAST TRANSACTION

        /// <summary>
        /// Refunds by ID, not just the newest entry. Any logged ID that hasn't yet been refunded
        /// can be given, in any order.
        /// </summary>
        public RefundLastPOSTransactionResult RefundLastPOSTransaction(string AuthToken, int SchoolID, int TransactionID)
        {
            // Status is set to 1 only inside a match, so the check after the loop tells whether
            // anything was refunded.
            RefundLastPOSTransactionResult result = new RefundLastPOSTransactionResult();

            // Matches on TransactionID alone; AuthToken and SchoolID are not consulted. The card
            // amount recorded for that transaction is added back to the card it named, once.
            foreach (var transaction in _debugTransactions)
            {
                // IDs come from an ever-increasing counter, so at most one entry can match. An ID
                // of 0 or below never matches, since the first issued ID is 1.
                if (transaction.TransactionID == TransactionID && !transaction.Refunded)
                {
                    // Flagged before the card is credited. A second call with the same ID fails
                    // the !Refunded test and ends with Status 2.
                    transaction.Refunded = true;
                    result.Status = 1;
                    result.StatusMsg = string.Empty;
                    foreach (var student in _StudentCards)
                    {
                        if (student.CardNumber == transaction.StudentCardNo)
                        {
                            // The credit is added as computed, with no rounding step; a 4.80
                            // charge that took 53.40 to 48.60 adds 4.80 back. An offline entry,
                            // whose card number is null, matches no card here.
                            student.Balance = student.Balance + transaction.CardAmount;
                        }
                    }
                }
            }


            // Reached with Status still not 1 when no entry had the ID or the matching entry was
            // already refunded. Both cases report Status 2.
            if (result.Status != 1)
            {
                result.Status = 2;
                result.StatusMsg = "No transaction to refund for specified transaction ID";
            }
            return result;


        }

        #endregion


        #endregion
    }
}
