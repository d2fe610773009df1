using System.Windows;
using System.Windows.Controls;

namespace IxdeRex.Handlers
{
    /// <summary>
    /// A small modeless "Loading..." window shown over its owner while the server is called.
    /// </summary>
    public static class Loading
    {
        private static Window? _form;

        public static void ShowForm(Window owner)
        {
            CloseForm();
            _form = new Window
            {
                Owner = owner,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = new TextBlock { Text = "Loading...", Margin = new Thickness(30, 20, 30, 20) }
            };
            _form.Show();
        }

        /// <summary>
        /// Closes the open form; does nothing when none is open.
        /// </summary>
        public static void CloseForm()
        {
            _form?.Close();
            _form = null;
        }
    }
}
