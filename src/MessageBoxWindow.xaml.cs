/*
 * Shows a modal message dialog centred on an owner window, set up by MessageType. SetIcon picks
 * the icon and which of the OK, Yes, No and Cancel buttons are visible. Input mode also shows a
 * text box prefilled from initialText. The static Show builds the dialog and blocks in ShowDialog
 * until a button handler sets DialogResult and closes it. It then reactivates the owner and
 * returns the result together with InputText.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using IxdeRex.Handlers;

namespace IxdeRex;

public partial class MessageBoxWindow
{
    public enum MessageType { Default, Error, Information, Question, Input }

    /// <summary>
    /// Stays null unless OK is clicked while the input box is visible, so Show returns null text
    /// for every non-Input dialog and for cancelled input.
    /// </summary>
    public string InputText { get; private set; } = null!;

    public MessageBoxWindow(Window owner, string message, MessageType messageType, string initialText = "" )
    {
        InitializeComponent();
        Owner = owner;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        MessageTextBlock.Text = message;
        SetIcon(messageType);

        // Only Input mode goes on to prefill the text box.
        if (messageType != MessageType.Input) return;
        
        // The prefill is whatever GenericMethods.CombinePathsWithForwardSlashes builds from
        // initialText followed by "New Folder", even when initialText is empty.
        InputTextBox.Text = GenericMethods.CombinePathsWithForwardSlashes([initialText, "New Folder"]);
        InputTextBox.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Each case sets the icon and the button set together. Cancel and the input box are only made
    /// visible for Input, so other modes keep whatever visibility the layout declares.
    /// </summary>
    private void SetIcon(MessageType messageType)
    {
        string iconPath = string.Empty;
        switch (messageType)
        {
            case MessageType.Error:
                iconPath = "pack://application:,,,/Images/error-icon.png";
                OkButton.Visibility = Visibility.Visible;
                YesButton.Visibility = Visibility.Collapsed;
                NoButton.Visibility = Visibility.Collapsed;
                break;
            case MessageType.Information:
                iconPath = "pack://application:,,,/Images/info-icon.png";
                OkButton.Visibility = Visibility.Visible;
                YesButton.Visibility = Visibility.Collapsed;
                NoButton.Visibility = Visibility.Collapsed;
                break;
            case MessageType.Question:
                iconPath = "pack://application:,,,/Images/question-icon.png";
                OkButton.Visibility = Visibility.Collapsed;
                YesButton.Visibility = Visibility.Visible;
                NoButton.Visibility = Visibility.Visible;
                break;
            case MessageType.Input:
                iconPath = "pack://application:,,,/Images/info-icon.png";
                OkButton.Visibility = Visibility.Visible;
                YesButton.Visibility = Visibility.Collapsed;
                NoButton.Visibility = Visibility.Collapsed;
                InputTextBox.Visibility = Visibility.Visible;
                CancelButton.Visibility = Visibility.Visible;
                break;
            default:
                iconPath = "pack://application:,,,/Images/info-icon.png";
                OkButton.Visibility = Visibility.Visible;
                YesButton.Visibility = Visibility.Collapsed;
                NoButton.Visibility = Visibility.Collapsed;
                break;
        }

        // Every branch assigns a pack URI to an image in the application's resources, so the Uri
        // is never built from the empty initial value.
        IconPath.Source = new BitmapImage(new Uri(iconPath));
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        // Whether text is captured depends on the box's visibility, not on the message type.
        if (InputTextBox.Visibility == Visibility.Visible)
        {
            InputText = InputTextBox.Text;
        }
        DialogResult = true;
        Close();
    }

    private void YesButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }

    private void NoButton_Click(object sender, RoutedEventArgs e)
    {
        // No and Cancel both report false, as does closing with the title bar, which leaves
        // DialogResult unset.
        DialogResult = false;
        Close();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    public static (bool? dialogResult, string inputText) Show(Window owner, string message,
        MessageType messageType = MessageType.Default, string initialText = "")
    {
        var dialog = new MessageBoxWindow(owner, message, messageType, initialText);
        // ShowDialog returns the DialogResult set by whichever button handler closed the window.
        var result = dialog.ShowDialog();
        // Reactivating the owner after the modal dialog closes brings focus back to it.
        owner.Activate();
        return (result, dialog.InputText);
    }
}
