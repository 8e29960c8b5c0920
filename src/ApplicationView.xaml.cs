/*
 * Main application window; closing it ends the whole process.
 */
using System.Windows;
using System.ComponentModel;
using TotalControlLite.Model;
namespace TotalControlLite
{
    /// <summary>
    /// Interaction logic for ApplicationView.xaml
    /// </summary>
    public partial class ApplicationView : Window
    {
        public ApplicationView()
        {
            InitializeComponent();
            Closing += MainWindow_Closing;
        }
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Exit(0) runs as closing begins, so the close is never cancelled and no other open
            // window keeps the process alive.
            System.Environment.Exit(0);
        }
    }
}
