/*
 * Holds the maximum and current attempt counts for data binding; each setter raises a change
 * notification under its own property name, even when the value is unchanged.
 */
namespace TotalControlLite.ViewModel
{
    public class ProcessingViewModel : Model.ModelBase
    {
        private int _maxTries;
        private int _currentTry;

        public int MaxTries
        {
            get => _maxTries;
            set
            {
                _maxTries = value;
                OnPropertyChanged("MaxTries");
            }
        }

        public int CurrentTry
        {
            get => _currentTry;
            set
            {
                _currentTry = value;
                OnPropertyChanged("CurrentTry");
            }
        }
    }
}
