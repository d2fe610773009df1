/*
 * Builds a small modal WPF window in code with a prompt, a text box prefilled with the placeholder
 * and an OK button, shows it over the owner, and returns the typed text only when OK was clicked,
 * or null otherwise.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxdeRex.Handlers
{
    public static class CustomInputDialog
    {
        public static string? ShowInputDialog(Window owner, string message, string placeholder)
        {
            var dlg = new Window
            {
                Title = message,
                Width = 400,
                Height = 300,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Owner = owner,
                Content = new StackPanel
                {
                    Margin = new Thickness(20),
                    Children =
                    {
                        new TextBlock { Text = message, Margin = new Thickness(0, 0, 0, 10) },
                        new TextBox { Name = "InputText", Margin = new Thickness(0, 0, 0, 10) },
                        new Button { Content = "OK", IsDefault = true, Width = 100, HorizontalAlignment = HorizontalAlignment.Center }
                    }
                }
            };

            // The controls are fetched back by position, so the order of the StackPanel children
            // above must stay text block, text box, button.
            var textBox = ((StackPanel)dlg.Content).Children[1] as TextBox;
            var okButton = ((StackPanel)dlg.Content).Children[2] as Button;

            if (textBox == null || okButton == null)
            {
                return null;
            }

            textBox.Text = placeholder;
            textBox.Focus();

            // Stays null unless OK is clicked, so closing the window any other way makes the
            // method return null.
            bool? dialogResult = null;

            okButton.Click += (sender, e) =>
            {
                dialogResult = true;
                dlg.Close();
            };

            dlg.ShowDialog();
            return dialogResult == true ? textBox.Text : null;
        }
    }
}
