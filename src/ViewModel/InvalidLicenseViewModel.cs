using GalaSoft.MvvmLight.Messaging;
using TotalControlLite.Interfaces;
using TotalControlLite.License;
using TotalControlLite.Message;
using TotalControlLite.Model;

namespace TotalControlLite.ViewModel
{
    /// <summary>
    /// Shows why the licence was refused and checks it again on request; a licence that now
    /// passes asks App for the login window.
    /// </summary>
    public class InvalidLicenseViewModel : ModelBase
    {
        private string _message;

        public InvalidLicenseViewModel(LicenseResult result)
        {
            Message = result.Message;
            CheckAgainCommand = new DelegateCommand(null, CheckAgain);
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; OnPropertyChanged(nameof(Message)); }
        }

        public DelegateCommand CheckAgainCommand { get; }

        private void CheckAgain(object parameter)
        {
            LicenseResult result = License.License.ValidateLicense();
            Message = result.Message;
            if (result.Success)
            {
                Messenger.Default.Send(new ShowLoginScreenMessage());
            }
        }
    }
}
