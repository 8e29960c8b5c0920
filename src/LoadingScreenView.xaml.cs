using System.Windows.Controls;

namespace TotalControlLite
{
    /// <summary>
    /// Interaction logic for LoadingScreenView.xaml
    /// </summary>
    public partial class LoadingScreenView : UserControl
    {
        /// <summary>
        /// The constructor only loads the XAML; this class has no other logic.
        /// </summary>
        public LoadingScreenView()
        {
            InitializeComponent();
        }
    }
}
