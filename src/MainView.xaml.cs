/*
 * The wizard's window, whose layout comes from its XAML markup.
 */
using System.Windows;

namespace CustomBA
{
    public partial class MainView : Window
    {
        public MainView()
        {
            // Loads the markup; bindings take effect once the model becomes DataContext.
            InitializeComponent();
        }
    }
}
