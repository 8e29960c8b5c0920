/*
 * Code-behind for the main view, with two click handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace TotalControlLite
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnClicked(object sender, RoutedEventArgs e)
        {
            // For a WPF Button, ToString returns the type name followed by the button's content.
            MessageBox.Show(sender.ToString());
        }
    }
}
