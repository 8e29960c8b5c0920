/*
 * Gives models a PropertyChanged event, raised by the public OnPropertyChanged helper with a given
 * property name.
 */
namespace TotalControlLite.Model
{
    public class ModelBase : System.ComponentModel.INotifyPropertyChanged
    {
        public void OnPropertyChanged(string name)
        {
            // With no subscribers the null-conditional call does nothing.
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
