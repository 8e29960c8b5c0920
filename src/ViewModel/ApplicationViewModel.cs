/*
 * Runs one operator session: a remote login (or an offline one on the cached menu), the menu
 * pages, building a sale, taking payment, and refunding the last online sale. Login fills the
 * session Configuration and LoginResult, which every later payment and refund reads to choose the
 * remote service or the local store. The _isBusy flag is shared by the async commands: it is set
 * before the first await and cleared in finally, and the commands check it, so a second press
 * during a call is ignored. The page flags are computed from _isLoggedIn, _isLoading and
 * CurrentPage, and NotifyPages raises all four whenever one of these changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using TotalControlLite.DataFunctions;
using TotalControlLite.Interfaces;
using TotalControlLite.Message;
using TotalControlLite.Model;

namespace TotalControlLite.ViewModel
{
    /// <summary>
    /// Drives the application window: login, loading screen, menu and sale, payment, refund, the
    /// processing window and the operator's popup. Remote and database work runs through Task.Run,
    /// so each await resumes on the UI thread, where the collections are changed.
    /// </summary>
    public class ApplicationViewModel : ModelBase
    {
        private readonly IRemoteData _remoteData;
        private readonly ILocalData _localData;
        private readonly Settings _settings;

        /// <summary>
        /// The token stays empty until an online login, and an offline login sets it back to empty.
        /// </summary>
        private Configuration _configuration = new Configuration() { AuthToken = string.Empty };
        /// <summary>
        /// Anything but Online makes CompletePayment store the sale locally instead of sending it
        /// to the service.
        /// </summary>
        private LoginResultEnum _loginResult = LoginResultEnum.Error;
        private PaymentCompleteResult _paymentResult = PaymentCompleteResult.Cancelled;
        private RequestedPage _currentPage = RequestedPage.Main;
        private bool _isLoggedIn;
        private bool _isLoading;
        private bool _isProcessingShown;
        /// <summary>
        /// Login, Refund, CompletePayment, ClearSale, Pay and CancelPaymentCommand all return early
        /// while this is true.
        /// </summary>
        private bool _isBusy;
        /// <summary>
        /// Zero until an online sale succeeds; it is reset to 0 after a successful refund.
        /// </summary>
        private int _lastTransactionID;
        private string _username = string.Empty;
        private string _pin = string.Empty;
        private string _cardNumber = string.Empty;
        private string _schoolName = string.Empty;
        private ObservableCollection<Layer> _layers = new ObservableCollection<Layer>();
        private ObservableCollection<Model.Menu> _menuItems = new ObservableCollection<Model.Menu>();

        public ApplicationViewModel(IRemoteData remoteData, ILocalData localData, Settings settings)
        {
            _remoteData = remoteData;
            _localData = localData;
            _settings = settings;

            LoginCommand = new DelegateCommand(null, Login);
            SelectLayerCommand = new DelegateCommand(null, SelectLayer);
            AddItemCommand = new DelegateCommand(null, AddItem);
            ClearSaleCommand = new DelegateCommand(null, p => ClearSale());
            PayCommand = new DelegateCommand(null, Pay);
            RefundCommand = new DelegateCommand(null, Refund);
            PayByCardCommand = new DelegateCommand(null, p => CompletePayment(1));
            PayByCashCommand = new DelegateCommand(null, p => CompletePayment(0));
            // While a payment call is running, Cancel is ignored, so the page cannot change
            // underneath it.
            CancelPaymentCommand = new DelegateCommand(null, p => { if (!_isBusy) EndPayment(PaymentCompleteResult.Cancelled, null); });
            ClosePopupCommand = new DelegateCommand(null, p => Popup.IsShown = false);

            // DataFactory sends these from the worker thread it runs on: only scalars are set.
            Messenger.Default.Register<ProcessingWindowMessage>(this, OnProcessingWindowMessage);
        }

        #region Properties

        /// <summary>
        /// The session: the AuthToken and SchoolID of an online login, or the last school offline.
        /// </summary>
        public Configuration Configuration
        {
            get { return _configuration; }
            private set { _configuration = value; OnPropertyChanged(nameof(Configuration)); }
        }
        public LoginResultEnum LoginResult
        {
            get { return _loginResult; }
            private set { _loginResult = value; OnPropertyChanged(nameof(LoginResult)); }
        }
        public PaymentCompleteResult PaymentResult
        {
            get { return _paymentResult; }
            private set { _paymentResult = value; OnPropertyChanged(nameof(PaymentResult)); }
        }
        /// <summary>
        /// The page on show once logged in.
        /// </summary>
        public RequestedPage CurrentPage
        {
            get { return _currentPage; }
            // The Is...Shown flags derive from CurrentPage, so changing the page must also raise
            // them.
            private set { _currentPage = value; OnPropertyChanged(nameof(CurrentPage)); NotifyPages(); }
        }
        /// <summary>
        /// Example: before login and not loading, only IsLoginShown is true; while loading, only
        /// IsLoadingShown is true; logged in on the Payment page, only IsPaymentShown is true.
        /// </summary>
        public bool IsLoginShown => !_isLoggedIn && !_isLoading;
        public bool IsLoadingShown => _isLoading;
        public bool IsMainShown => _isLoggedIn && !_isLoading && CurrentPage == RequestedPage.Main;
        public bool IsPaymentShown => _isLoggedIn && !_isLoading && CurrentPage == RequestedPage.Payment;

        public string Username
        {
            get { return _username; }
            set { _username = value; OnPropertyChanged(nameof(Username)); }
        }
        public string Pin
        {
            get { return _pin; }
            set { _pin = value; OnPropertyChanged(nameof(Pin)); }
        }
        public string SchoolName
        {
            get { return _schoolName; }
            private set { _schoolName = value; OnPropertyChanged(nameof(SchoolName)); }
        }

        public ProcessingViewModel Processing { get; } = new ProcessingViewModel();
        public bool IsProcessingShown
        {
            get { return _isProcessingShown; }
            private set { _isProcessingShown = value; OnPropertyChanged(nameof(IsProcessingShown)); }
        }
        public InfoPopup Popup { get; } = new InfoPopup();

        public ObservableCollection<Layer> Layers
        {
            get { return _layers; }
            private set { _layers = value; OnPropertyChanged(nameof(Layers)); }
        }
        /// <summary>
        /// The buttons of the active layer, in button order.
        /// </summary>
        public ObservableCollection<Model.Menu> MenuItems
        {
            get { return _menuItems; }
            private set { _menuItems = value; OnPropertyChanged(nameof(MenuItems)); }
        }
        public ObservableCollection<Model.Menu> SaleItems { get; } = new ObservableCollection<Model.Menu>();
        /// <summary>
        /// The sum is worked out on every read, e.g. items at 2.50 and 3.00 give 5.50. It is not
        /// tied to collection events, so each change to SaleItems raises SaleTotal by hand.
        /// </summary>
        public decimal SaleTotal => SaleItems.Sum(item => item.StockItemPrice);
        public string CardNumber
        {
            get { return _cardNumber; }
            set { _cardNumber = value; OnPropertyChanged(nameof(CardNumber)); }
        }

        /// <summary>
        /// CommandParameter: the login screen's PasswordBox.
        /// </summary>
        public DelegateCommand LoginCommand { get; }
        /// <summary>
        /// CommandParameter: the Layer.
        /// </summary>
        public DelegateCommand SelectLayerCommand { get; }
        /// <summary>
        /// CommandParameter: the Menu button pressed.
        /// </summary>
        public DelegateCommand AddItemCommand { get; }
        public DelegateCommand ClearSaleCommand { get; }
        public DelegateCommand PayCommand { get; }
        public DelegateCommand RefundCommand { get; }
        public DelegateCommand PayByCardCommand { get; }
        public DelegateCommand PayByCashCommand { get; }
        public DelegateCommand CancelPaymentCommand { get; }
        public DelegateCommand ClosePopupCommand { get; }

        #endregion

        #region Login

        /// <summary>
        /// Online (Status 1): upload offline sales, download the menu, then Main. Status -1 with a
        /// cached menu: Offline on the last school. Anything else stays on the login screen.
        /// </summary>
        private async void Login(object parameter)
        {
            // A login already in progress, or one pressed after the login screen is hidden, does
            // nothing.
            if (_isBusy || !IsLoginShown)
            {
                return;
            }
            string username = Username ?? string.Empty;
            // The password is read straight from the PasswordBox passed as the parameter; a
            // missing box gives an empty password.
            string password = (parameter as System.Windows.Controls.PasswordBox)?.Password ?? string.Empty;
            string pin = Pin ?? string.Empty;

            _isBusy = true;
            try
            {
                // The remote call runs on a worker thread, and the code after each await continues
                // on the UI thread.
                POSLoginResult login = await Task.Run(() => _remoteData.POSLogin(username, password, pin));

                if (login.Status == 1)
                {
                    // The local config is what the worker lambdas below capture, so the upload and
                    // the menu download use this login's token and school.
                    Configuration config = new Configuration() { AuthToken = login.AuthToken, SchoolID = login.SchoolID };
                    Configuration = config;
                    string schoolName = login.SchoolName ?? string.Empty;
                    SchoolName = schoolName;
                    // The loading screen replaces the login screen until both the upload and the
                    // menu download have finished.
                    SetLoading(true);

                    AddOfflinePOSTransactionsResult upload = await Task.Run(() =>
                    {
                        // Saving the school first lets a later offline login start on this school
                        // through GetLastSchoolID.
                        _localData.UpdateLastSchoolDetails(config.SchoolID, schoolName);
                        // Offline sales are sent before the menu download, and a failed upload
                        // does not stop the login; it only becomes a warning.
                        return new OfflineTransaction(_remoteData, _localData, config, _settings).SendOfflineTransactions();
                    });
                    GetPOSMenuItemsResultWithBarcode menu = await Task.Run(() =>
                    {
                        // The brushes are frozen on the same worker thread that has just built the
                        // menu cache, and only when the download succeeded.
                        GetPOSMenuItemsResultWithBarcode result = MenuData.GetMenuData(config.AuthToken, config.SchoolID, _localData, _remoteData);
                        if (result.Status == 1)
                        {
                            FreezeMenuBrushes();
                        }
                        return result;
                    });
                    SetLoading(false);

                    // An upload failure turns into a warning that is appended to a menu error or
                    // shown after Main appears.
                    string warning = upload.Status != 1 ? "Offline sales could not be uploaded; they are kept for the next login." + Environment.NewLine + upload.StatusMsg : null;
                    if (menu.Status != 1)
                    {
                        // _isLoggedIn stays false here, so after the loading screen closes the
                        // login screen shows again.
                        LoginResult = LoginResultEnum.Error;
                        ShowPopup("Menu download failed", menu.StatusMsg + (warning == null ? string.Empty : Environment.NewLine + Environment.NewLine + warning), InfoPopup.enumPopupType.Error);
                        return;
                    }
                    LoginResult = LoginResultEnum.Online;
                    ShowMain();
                    if (warning != null)
                    {
                        ShowPopup("Offline sales", warning, InfoPopup.enumPopupType.Warning);
                    }
                }
                else if (login.Status == -1 && await Task.Run(() => _localData.DoesLocalDataHaveMenu()))
                {
                    // The local cache is prepared and its brushes frozen on a worker thread, and
                    // the last online school is read to become this session's school.
                    int schoolID = await Task.Run(() =>
                    {
                        _localData.SetupLocalData();
                        FreezeMenuBrushes();
                        return _localData.GetLastSchoolID();
                    });
                    Configuration = new Configuration() { AuthToken = string.Empty, SchoolID = schoolID };
                    LoginResult = LoginResultEnum.Offline;
                    ShowMain();
                    // The popup is shown after ShowMain, so it appears over the main page.
                    ShowPopup("Offline", "The service cannot be reached. Sales are stored on this point of sale and uploaded at the next online login.", InfoPopup.enumPopupType.Warning);
                }
                else
                {
                    LoginResult = LoginResultEnum.Error;
                    ShowPopup("Login failed", login.StatusMsg, InfoPopup.enumPopupType.Error);
                }
            }
            catch (Exception ex)
            {
                // Clears the loading screen in case the exception came after SetLoading(true);
                // without this the screen would stay up.
                SetLoading(false);
                LoginResult = LoginResultEnum.Error;
                ShowPopup("Login failed", ex.Message, InfoPopup.enumPopupType.Error);
            }
            finally
            {
                // Runs on every path, including the early return after a failed menu download, so
                // the login can be tried again.
                _isBusy = false;
            }
        }

        /// <summary>
        /// Brushes made on a worker thread belong to it; frozen, the UI thread may use them. Runs on
        /// the thread that just built the menu cache.
        /// </summary>
        private void FreezeMenuBrushes()
        {
            foreach (Layer layer in _localData.GetLocalLayerData())
            {
                foreach (Model.Menu item in _localData.GetLocalMenuData(layer.LayerID))
                {
                    // Null brushes and brushes that cannot be frozen are left as they are.
                    if (item.BackgroundColour != null && item.BackgroundColour.CanFreeze)
                    {
                        item.BackgroundColour.Freeze();
                    }
                }
            }
        }

        #endregion

        #region Main page

        private void ShowMain()
        {
            // The first layer is shown at once; with no layers SelectLayer returns early and
            // MenuItems is left unchanged.
            Layers = _localData.GetLocalLayerData();
            SelectLayer(Layers.FirstOrDefault());
            // _isLoggedIn must be set before CurrentPage, whose setter calls NotifyPages and has
            // to see the new value.
            _isLoggedIn = true;
            CurrentPage = RequestedPage.Main;
        }

        private void SelectLayer(object parameter)
        {
            Layer selected = parameter as Layer;
            if (selected == null)
            {
                return;
            }
            foreach (Layer layer in Layers)
            {
                // Exactly the chosen layer is marked active; every other layer is cleared.
                layer.IsActive = layer == selected;
            }
            // A new collection replaces the old one, ordered by StockIndex, e.g. buttons with
            // indexes 3, 1, 2 come out as 1, 2, 3.
            MenuItems = new ObservableCollection<Model.Menu>(_localData.GetLocalMenuData(selected.LayerID).OrderBy(item => item.StockIndex));
        }

        /// <summary>
        /// A blank button (StockItemID 0) sells nothing.
        /// </summary>
        private void AddItem(object parameter)
        {
            Model.Menu item = parameter as Model.Menu;
            // Presses that arrive while the login, loading or payment page is on show are ignored.
            if (item == null || item.StockItemID == 0 || !IsMainShown)
            {
                return;
            }
            // The same Menu object can be added more than once; each copy adds its price to
            // SaleTotal.
            SaleItems.Add(item);
            OnPropertyChanged(nameof(SaleTotal));
        }

        private void ClearSale()
        {
            if (_isBusy)
            {
                return;
            }
            SaleItems.Clear();
            OnPropertyChanged(nameof(SaleTotal));
        }

        private void Pay(object parameter)
        {
            if (_isBusy || !IsMainShown)
            {
                return;
            }
            // An empty sale stays on Main and shows an information popup.
            if (SaleItems.Count == 0)
            {
                ShowPopup("Pay", "There are no items in the sale.", InfoPopup.enumPopupType.Information);
                return;
            }
            // The card box is emptied so the number from an earlier payment is not used again.
            CardNumber = string.Empty;
            CurrentPage = RequestedPage.Payment;
        }

        /// <summary>
        /// Refunds the last sale paid online in this session.
        /// </summary>
        private async void Refund(object parameter)
        {
            if (_isBusy || !IsMainShown)
            {
                return;
            }

            // The sale id and the session are copied before the await, so the call sends the
            // values that were current when Refund was pressed.
            int transactionID = _lastTransactionID;
            Configuration config = Configuration;
            _isBusy = true;
            try
            {
                RefundLastPOSTransactionResult result = await Task.Run(() => _remoteData.RefundLastPOSTransaction(config.AuthToken, config.SchoolID, transactionID));
                if (result.Status == 1)
                {
                    _lastTransactionID = 0;
                    ShowPopup("Refund", "The last sale has been refunded.", InfoPopup.enumPopupType.Information);
                }
                else
                {
                    ShowPopup("Refund failed", result.StatusMsg, InfoPopup.enumPopupType.Error);
                }
            }
            catch (Exception ex)
            {
                ShowPopup("Refund failed", ex.Message, InfoPopup.enumPopupType.Error);
            }
            finally
            {
                _isBusy = false;
            }
        }

        #endregion

        #region Payment page

        /// <summary>
        /// TransactionType 1 is a card sale, 0 a cash sale. Online the card is looked up and the
        /// sale sent to the service; offline it is stored locally.
        /// </summary>
        private async void CompletePayment(int transactionType)
        {
            if (_isBusy || !IsPaymentShown)
            {
                return;
            }
            // Only a card sale sends a card number, trimmed of spaces; a cash sale sends an empty
            // string.
            string cardNumber = transactionType == 1 ? (CardNumber ?? string.Empty).Trim() : string.Empty;
            // The items and the total are copied before any await, so the sale that is sent is the
            // one on screen when payment began.
            Model.Menu[] items = SaleItems.ToArray();
            decimal total = SaleTotal;
            Configuration config = Configuration;

            _isBusy = true;
            try
            {
                if (LoginResult == LoginResultEnum.Online)
                {
                    // A cash sale keeps this default, and its name is never read because the
                    // success message is only built for card sales.
                    GetStudentDetailsResult student = new GetStudentDetailsResult();
                    if (transactionType == 1)
                    {
                        // The card is looked up first; a failed lookup ends the payment before any
                        // sale is sent.
                        student = await Task.Run(() => _remoteData.GetStudentDetails(config.AuthToken, config.SchoolID, cardNumber));
                        if (student.Status != 1)
                        {
                            EndPayment(PaymentCompleteResult.Failed, student.StatusMsg);
                            return;
                        }
                    }
                    OutputStockItem[] stockItems = items.Select(item => new OutputStockItem() { StockID = item.StockItemID, Price = (double)item.StockItemPrice, VariablePrice = item.IsVariablePrice }).ToArray();
                    // The whole total goes to one amount: a 5.50 cash sale sends cash 5.50 and
                    // card 0, and a card sale sends the reverse.
                    double cashAmount = transactionType == 0 ? (double)total : 0;
                    double cardAmount = transactionType == 1 ? (double)total : 0;
                    string location = _settings.SystemSettings.SystemDeviceLocation;
                    string device = _settings.SystemSettings.SystemDeviceName;

                    AddPOSTransactionResult sale = await Task.Run(() => _remoteData.AddPOSTransaction(config.AuthToken, config.SchoolID, transactionType, cardNumber, cashAmount, cardAmount, stockItems, "", location, device));
                    if (sale.Status != 1)
                    {
                        EndPayment(PaymentCompleteResult.Failed, sale.StatusMsg);
                        return;
                    }
                    // Remembered so that Refund can act on this sale.
                    _lastTransactionID = sale.TransactionID;
                    // A card sale reports the student's name and new balance in currency format; a
                    // cash sale shows no popup.
                    EndPayment(PaymentCompleteResult.Success, transactionType == 1 ? string.Format("{0}{1}New balance: {2:C}", student.StudentName, Environment.NewLine, sale.StudentBalance) : null);
                }
                else
                {
                    StockItem[] stockItems = items.Select(item => new StockItem() { StockID = item.StockItemID, Stockprice = item.StockItemPrice, VariablePrice = item.IsVariablePrice }).ToArray();
                    // The sale is stamped with local time and the session's school, which is the
                    // last online school when offline.
                    AddPOSTransactionResult stored = await Task.Run(() => _localData.InsertOfflineTransaction(DateTime.Now, config.SchoolID, transactionType, stockItems));
                    if (stored.Status != 1)
                    {
                        EndPayment(PaymentCompleteResult.Failed, stored.StatusMsg);
                        return;
                    }
                    EndPayment(PaymentCompleteResult.Success, null);
                }
            }
            catch (Exception ex)
            {
                // Any exception counts as a failed payment, so the sale stays on the payment page
                // for another try.
                EndPayment(PaymentCompleteResult.Failed, ex.Message);
            }
            finally
            {
                _isBusy = false;
            }
        }

        /// <summary>
        /// Success clears the sale and returns to Main; Failed shows the message and keeps the sale
        /// on the payment page; Cancelled returns to Main with the sale kept.
        /// </summary>
        private void EndPayment(PaymentCompleteResult result, string message)
        {
            // PaymentResult is set first so that it already holds the outcome when the page
            // changes below.
            PaymentResult = result;
            switch (result)
            {
                case PaymentCompleteResult.Success:
                    SaleItems.Clear();
                    OnPropertyChanged(nameof(SaleTotal));
                    CardNumber = string.Empty;
                    CurrentPage = RequestedPage.Main;
                    if (message != null)
                    {
                        ShowPopup("Payment complete", message, InfoPopup.enumPopupType.Information);
                    }
                    break;
                case PaymentCompleteResult.Failed:
                    ShowPopup("Payment failed", message, InfoPopup.enumPopupType.Error);
                    break;
                case PaymentCompleteResult.Cancelled:
                    CurrentPage = RequestedPage.Main;
                    break;
            }
        }

        #endregion

        #region Helpers

        private void SetLoading(bool isLoading)
        {
            _isLoading = isLoading;
            NotifyPages();
        }

        private void NotifyPages()
        {
            OnPropertyChanged(nameof(IsLoginShown));
            OnPropertyChanged(nameof(IsLoadingShown));
            OnPropertyChanged(nameof(IsMainShown));
            OnPropertyChanged(nameof(IsPaymentShown));
        }

        private void ShowPopup(string title, string message, InfoPopup.enumPopupType popupType)
        {
            Popup.Title = title;
            // A null message is shown as an empty string.
            Popup.Message = message ?? string.Empty;
            Popup.PopupType = popupType;
            Popup.IsShown = true;
        }

        /// <summary>
        /// Arrives on a worker thread: only scalar properties are set here.
        /// </summary>
        private void OnProcessingWindowMessage(ProcessingWindowMessage message)
        {
            switch (message.MessageType)
            {
                case ProcessingWindowMessageType.Open:
                // Open and Update are handled alike: each one copies the try counts and makes sure
                // the processing window is on show.
                case ProcessingWindowMessageType.Update:
                    Processing.MaxTries = message.MaxTries;
                    Processing.CurrentTry = message.CurrentTry;
                    IsProcessingShown = true;
                    break;
                case ProcessingWindowMessageType.Close:
                    IsProcessingShown = false;
                    break;
            }
        }

        #endregion
    }
}
