/*
 * Holds the state of a popup message for the user: its text, title, status code, kind and display
 * flags. Each setter stores the new value and then calls OnPropertyChanged from ModelBase with the
 * property's name, so bound views refresh. Setters don't compare old and new values, so assigning
 * an unchanged value still raises a notification.
 */
using System.Security.Cryptography;

namespace TotalControlLite.Model
{
    /// <summary>
    /// Generic model to provide a popup message to the user of some sort.
    /// </summary>
    public class InfoPopup : ModelBase
    {
        private int _statusCode = 0;
        private string _message = string.Empty;
        private string _title = string.Empty;
        private bool _isShown = false;
        /// <summary>
        /// Defaults to Error, the first enum member, so a popup whose type is never set counts as
        /// an error.
        /// </summary>
        private enumPopupType _popupType = enumPopupType.Error;
        private bool _isLockScreen = false;
        private bool _isOverlayOnly = false;


        public string Message
        {
            get { return _message; }
            set { _message = value; OnPropertyChanged(nameof(Message)); }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged(nameof(Title)); }
        }
        /// <summary>
        /// Starts false; setting it only changes state and notifies, and does nothing else here.
        /// </summary>
        public bool IsShown
        {
            get { return _isShown; }
            set { _isShown = value; OnPropertyChanged(nameof(IsShown)); }
        }
        public bool IsLockScreen
        {
            get { return _isLockScreen; }
            set { _isLockScreen = value; OnPropertyChanged(nameof(IsLockScreen)); }
        }
        public bool IsOverlayOnly
        {
            get { return _isOverlayOnly; }
            set { _isOverlayOnly = value; OnPropertyChanged(nameof(IsOverlayOnly)); }
        }
        public int StatusCode
        {
            get { return _statusCode; }
            set { _statusCode = value; OnPropertyChanged(nameof(StatusCode)); }
        }
        public enumPopupType PopupType
        {
            get { return _popupType; }
            set { _popupType = value; OnPropertyChanged(nameof(PopupType)); }
        }

        /// <summary>
        /// Nested enum, so code outside the class refers to it as InfoPopup.enumPopupType.
        /// </summary>
        public enum enumPopupType { Error, Information, Warning };
    }
}
