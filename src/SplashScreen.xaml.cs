/*
 * A splash window that makes itself topmost and activates once it has loaded.
 */
namespace IxdeRex
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }

        void BringMeToFront()
        {
            // Topmost keeps the splash above other windows even after focus moves elsewhere.
            Topmost = true;
            Activate();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            BringMeToFront();
        }
    }
}
