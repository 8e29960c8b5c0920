using System.Windows;

namespace TotalControlLite
{
    /// <summary>
    /// Interaction logic for InvalidLicenseView.xaml
    /// </summary>
    public partial class InvalidLicenseView : Window
    {
        public InvalidLicenseView()
        {
            InitializeComponent();
        }
    }
}
