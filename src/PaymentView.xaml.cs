using System.Windows.Controls;

namespace TotalControlLite
{
    /// <summary>
    /// Interaction logic for PaymentView.xaml
    /// </summary>
    public partial class PaymentView : UserControl
    {
        /// <summary>
        /// The constructor only loads the XAML; this class has no other logic.
        /// </summary>
        public PaymentView()
        {
            InitializeComponent();
        }
    }
}
