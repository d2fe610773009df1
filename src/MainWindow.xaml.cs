/*
 * Main window that takes a local file from the constructor, a named-pipe message, the browse
 * dialog or a drag-drop, lets the user pick a client from a filterable combo box, browse that
 * client's remote folder tree, and upload the file or create a folder there through ApiClient.
 * _fileOutput holds the local file to send, and _currentlySelectedClientId (-1 for none) gates the
 * upload and new-folder actions. Each remote call passes _credentials.AccessToken. The flow is
 * SetStateChoosingClient loading the clients, btnSelectClient_Click loading the root listing, then
 * FileUpload or CreateNewFolder. Tree nodes are filled lazily on expand and emptied on collapse. A
 * background thread accepts pipe messages and hands them to the UI thread.
 */
using Prirenia.Handlers;
using IxdeRex.Classes;
using IxdeRex.Handlers;
using Cupertino.Support.Local.Models;
using Cupertino.Support.UI.Units;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using TextBox = System.Windows.Controls.TextBox;


namespace IxdeRex
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Session data; its AccessToken goes with every ApiClient request and its UserData fills
        /// the profile area.
        /// </summary>
        private CredentialsModel _credentials;
        /// <summary>
        /// Local path of the file to upload, set by SetStateChoosingClient and read by FileUpload.
        /// </summary>
        private string? _fileOutput;
        /// <summary>
        /// Path handed over at construction, acted on once the window has loaded.
        /// </summary>
        private string? _receivedFilePath;
        /// <summary>
        /// True only while PopulateTreeView expands the root in code, so FileTreeView_Expanded does
        /// not fetch the root listing a second time.
        /// </summary>
        private bool _rootItemFirstExpand;
        /// <summary>
        /// Client whose tree is shown; -1 means no client has been confirmed with the select
        /// button.
        /// </summary>
        private int _currentlySelectedClientId = -1;
        public List<FileItem> Files { get; set; }

        /// <summary>
        /// Upload and new-folder stay disabled until a client is confirmed, and the pipe listener
        /// starts here so files sent later reach this window.
        /// </summary>
        public MainWindow(string? receivedFilePath, CredentialsModel credentials)
        {
            InitializeComponent();
            _receivedFilePath = receivedFilePath; // Store the path
            DisableUploadButton();
            DisableNewFolderButton();

            _credentials = credentials; // Store the credentials

            SetProfileData(_credentials.UserData); // Set the profile data
            StartPipeThread();


        }

        /// <summary>
        /// An empty or null path leaves the window in its default state.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Use the received file path in the MainWindow
            if (!string.IsNullOrEmpty(_receivedFilePath))
            {
                SetStateChoosingClient(_receivedFilePath);
            }
        }

        private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is held, so the check guards the call.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        private void FileNameTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void FileNameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Recursively fills source with local entries under root, folders first and then files at
        /// each level, each tagged with its nesting depth. For example, a root holding folder "a"
        /// with file "b.pdf" inside gives "a" at depth 0 and "b.pdf" at depth 1 in a.Children. Date
        /// gets fixed strings rather than real timestamps.
        /// </summary>
        private void GetFiles(string root, List<FileItem> source, int depth)
        {
            var dirs = Directory.GetDirectories(root);
            var fs = Directory.GetFiles(root);

            foreach (var dir in dirs)
            {
                var itm = new FileItem();
                itm.Name = Path.GetFileNameWithoutExtension(dir);
                itm.Path = dir;
                itm.Date = "dw";
                itm.Type = "Folder";
                itm.Depth = depth;
                itm.Children = new List<FileItem>();

                source.Add(itm);
                // Recursion goes into each folder before its sibling files are listed.
                GetFiles(dir, itm.Children, depth + 1);
            }

            foreach (var file in fs)
            {
                var itm = new FileItem();
                itm.Name = Path.GetFileNameWithoutExtension(file);
                itm.Path = file;
                itm.Date = "as";
                itm.Type = "File";
                // Only file items get an Extension, and they get no Children list.
                itm.Extension = new FileInfo(file).Extension;
                itm.Depth = depth;

                source.Add(itm);
            }
        }

        /// <summary>
        /// Filters the client list as the user types: the default collection view of the combo
        /// box's items keeps only clients whose clientName contains the typed text, ignoring case,
        /// so typing "ac" keeps "Acme".
        /// </summary>
        private void comboBoxClients_TextChanged(object sender, TextChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // The editable text box is a template part, so it is looked up by its template name.
            TextBox? textBox = comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox;

            string filter = textBox.Text;

            ICollectionView dataView = CollectionViewSource.GetDefaultView(comboBox.ItemsSource);
            if (dataView != null)
            {
                dataView.Filter = item =>
                {
                    var client = item as ClientModel;
                    return client != null && client.clientName.Contains(filter, StringComparison.InvariantCultureIgnoreCase);
                };
                // Refresh makes the view reapply the new filter right away.
                dataView.Refresh();
            }

            // Open the dropdown arrow on manual input only
            comboBox.IsDropDownOpen = true;
            // Move the caret to the end of the text
            textBox.SelectionStart = textBox.Text.Length;
        }

        /// <summary>
        /// Backspace or Delete drops the current selection so the text can be edited freely; the
        /// select button is not disabled here.
        /// </summary>
        private void comboBoxClients_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            TextBox? textBox = comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox;

            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                // Reset the selected item
                comboBox.SelectedItem = null;
                // Keep the focus in the text box in case of Backspace or Delete
                textBox.Focus();
            }
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private int GetSelectedClientId()
        {
            // Returns the selected Client id or -1
            var selectedClient = comboBoxClients.SelectedItem as ClientModel;
            return selectedClient == null ? -1 : selectedClient.id;
        }

        /// <summary>
        /// Loads the root listing for the client; a null response becomes an empty container, so
        /// the tree then shows only the root folder.
        /// </summary>
        private async Task InitializeFileTree(int clientId)
        {
            Loading.ShowForm(this);
            RemoteDirContainer? rdirCont = await ApiClient.GetRemoteDirectoryAsync(clientId, "/", _credentials.AccessToken);
            Loading.CloseForm();
            rdirCont ??= new RemoteDirContainer();
            PopulateTreeView(FileTreeView, rdirCont.files);
        }

        /// <summary>
        /// Wraps the top-level remote items under one synthetic root item with path "/" and depth
        /// 0; each child is converted without a parent, so it gets depth 1.
        /// </summary>
        private void PopulateTreeView(TreeView treeView, IEnumerable<RemoteDirItem> items)
        {
            // Clear the tree view
            treeView.ItemsSource = null;

            // Create the root folder item
            var rootFolderItems = new List<FileItem>();
            var rootFolderItem = new FileItem
            {
                Name = "/ (root folder)",
                Path = "/",
                Type = "Folder",
                Date = "",
                Depth = 0,
                Children = new List<FileItem>()
            };
            rootFolderItems.Add(rootFolderItem);

            // Add the items to the root folder box
            foreach (var item in items)
            {
                var fileItem = RemoteDirItemToFileItem(item);
                // Add the item to the root folder
                rootFolderItem.Children.Add(fileItem);
            }

            // Populate the tree view with the root folder item
            FileTreeView.ItemsSource = rootFolderItems;

            // Expand the root folder item
            var rootTreeViewItem = FileTreeView.ItemContainerGenerator.ContainerFromItem(FileTreeView.Items[0]) as CupertinoTreeItem;
            // The container may not be generated yet, in which case it is null and the root stays
            // collapsed.
            if (rootTreeViewItem != null)
            {
                // Setting IsExpanded raises Expanded at once, so the flag must be on around the
                // assignment to skip the fetch, since the root's children are already filled.
                _rootItemFirstExpand = true;
                rootTreeViewItem.IsExpanded = true;
                _rootItemFirstExpand = false;
            }

        }

        /// <summary>
        /// Converts one remote entry to a tree item. The path joins the parent path (or "/" without
        /// a parent) and the name, and depth is 1 at top level or the parent's depth plus one, so a
        /// child of a depth-2 folder gets depth 3. Only the exact type "Folder" makes a folder;
        /// anything else is a file.
        /// </summary>
        private FileItem RemoteDirItemToFileItem(RemoteDirItem rdi, FileItem? parent = null)
        {
            string parentPath = "/";
            string newItemType = "File";
            int itemDepth = 1;
            if (parent != null)
            {
                parentPath = parent.Path;
                itemDepth = parent.Depth + 1;
            }

            if (rdi.type.Equals("Folder"))
            {
                newItemType = "Folder";
            }

            FileItem newItem = new FileItem
            {
                Name = rdi.name,
                Path = GenericMethods.CombinePathsWithForwardSlashes(new[] { parentPath, rdi.name }),
                Type = newItemType,
                Date = rdi.dateCreated.ToString(),
                Depth = itemDepth,
                Children = rdi.hasChild ? new List<FileItem>{new FileItem {
                    Name = "Loading...", // Temporary item to show the expander
                    Type = "Loading"
                }} : new List<FileItem>()
            };
            return newItem;
        }

        /// <summary>
        /// Replaces a node's children with a fresh remote listing of its path, sent with a trailing
        /// slash, e.g. "/docs" is asked for as "/docs/". A null response gives an empty child list.
        /// </summary>
        private async Task PopulateTreeViewItem(CupertinoTreeItem cti)
        {
            FileItem parentItem = cti.DataContext as FileItem;
            if (parentItem == null)
            {
                return;
            }
            string dirPath = parentItem.Path;
            if (!dirPath.EndsWith("/"))
            {
                dirPath += "/";
            }
            if (!string.IsNullOrEmpty(dirPath))
            {
                Loading.ShowForm(this);
                RemoteDirContainer? rdirCont = await ApiClient.GetRemoteDirectoryAsync(_currentlySelectedClientId, dirPath, _credentials.AccessToken);
                Loading.CloseForm();
                rdirCont ??= new RemoteDirContainer();
                var childrenItems = new List<FileItem>();
                foreach (var rdirItem in rdirCont.files)
                {
                    var fileItem = RemoteDirItemToFileItem(rdirItem, parentItem);
                    childrenItems.Add(fileItem);

                }
                // Update the FileItem's Children
                parentItem.Children = childrenItems;

                // Refresh the tree view item
                var parentContainer = parentItem.Depth == 0 ? FileTreeView.ItemContainerGenerator : GetParentTreeViewItem(cti)?.ItemContainerGenerator;
                var treeViewItemToRefresh = parentContainer.ContainerFromItem(parentItem) as CupertinoTreeItem;
                if (treeViewItemToRefresh != null)
                {
                    // Clearing first makes the next assignment a real change for the control, so
                    // it rebuilds its child containers from the new list.
                    treeViewItemToRefresh.ItemsSource = null;

                    // Re-bind the ItemsSource with the updated children
                    treeViewItemToRefresh.ItemsSource = parentItem.Children;
                }

            }
        }

        /// <summary>
        /// Expanded bubbles up from nested items, so OriginalSource is the node actually expanded;
        /// every non-root expand reloads that node from the server.
        /// </summary>
        private async void FileTreeView_Expanded(object sender, RoutedEventArgs e)
        {
            if (!_rootItemFirstExpand)
            {
                if (e.OriginalSource is CupertinoTreeItem treeItem)
                {
                    await PopulateTreeViewItem(treeItem);
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree from the element's parent and returns the nearest TreeViewItem
        /// ancestor, or null when there is none.
        /// </summary>
        private TreeViewItem GetParentTreeViewItem(DependencyObject item)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(item);
            while (parent != null && parent is not TreeViewItem)
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as TreeViewItem;
        }

        /// <summary>
        /// On collapse the node's children are dropped and replaced by the placeholder, so the
        /// expander stays visible and the next expand fetches a fresh listing.
        /// </summary>
        private void FileTreeView_Collapsed(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is CupertinoTreeItem treeItem)
            {
                // Remove all the children from the dir node
                FileItem parentItem = treeItem.DataContext as FileItem;
                if (parentItem != null)
                {
                    parentItem.Children.Clear();
                    parentItem.Children.Add(new FileItem
                    {
                        Name = "Loading...", // Temporary item to show the expander
                        Type = "Loading"
                    });
                    // Same container lookup as in PopulateTreeViewItem.
                    var parentContainer = parentItem.Depth == 0 ? FileTreeView.ItemContainerGenerator : GetParentTreeViewItem(treeItem)?.ItemContainerGenerator;
                    TreeViewItem treeViewItemToRefresh = parentContainer.ContainerFromItem(parentItem) as TreeViewItem;
                    if (treeViewItemToRefresh != null)
                    {
                        treeViewItemToRefresh.ItemsSource = null;
                        // Re-bind the ItemsSource with the updated children
                        treeViewItemToRefresh.ItemsSource = parentItem.Children;

                    }
                }
            }
        }

        /// <summary>
        /// Always ends with a slash: ("/docs/", "a") gives "/docs/a/", and ("/", "a") gives "/a/"
        /// since trimming leaves an empty string.
        /// </summary>
        private string CombinePaths(string basePath, string name)
        {
            return basePath.TrimEnd('/') + "/" + name + "/";
        }

        /// <summary>
        /// Reloads the selected node's children, or the whole tree when nothing is selected. It is
        /// async void, so callers go on without waiting for the reload.
        /// </summary>
        private async void RefreshCurrentNode()
        {
            var selectedItem = FileTreeView.SelectedItem;
            if (selectedItem != null)
            {
                // Get the TreeViewItem associated with the selected item
                var treeViewItem = FileTreeView.ItemContainerGenerator.ContainerFromItem(selectedItem) as CupertinoTreeItem;

                // Recursively search for the correct TreeViewItem if not found directly
                if (treeViewItem == null)
                {
                    treeViewItem = GetTreeViewItem(FileTreeView, selectedItem);
                }

                if (treeViewItem != null)
                {
                    // Refresh the node's children
                    await PopulateTreeViewItem(treeViewItem); // Make sure to await the call
                }
            }
            else
            {

                await InitializeFileTree(_currentlySelectedClientId);
            }
        }

        /// <summary>
        /// Depth-first search through generated containers; children with no generated container
        /// give null and are skipped, so items inside never-expanded nodes are not found.
        /// </summary>
        private CupertinoTreeItem GetTreeViewItem(ItemsControl parent, object item)
        {
            if (parent == null) return null;

            var container = parent.ItemContainerGenerator.ContainerFromItem(item) as CupertinoTreeItem;
            if (container != null)
            {
                return container;
            }

            // Recursively check child items
            foreach (var child in parent.Items)
            {
                var childItemsControl = parent.ItemContainerGenerator.ContainerFromItem(child) as ItemsControl;
                var resultContainer = GetTreeViewItem(childItemsControl, item);
                if (resultContainer != null)
                {
                    return resultContainer;
                }
            }
            return null;
        }

        private void EnableUploadButton()
        {
            btnUpload.IsEnabled = true;
        }
        private void DisableUploadButton()
        {
            btnUpload.IsEnabled = false;
        }
        private void EnableNewFolderButton()
        {
            btnNewFolder.IsEnabled = true;
        }
        private void DisableNewFolderButton()
        {
            btnNewFolder.IsEnabled = false;
        }
        /// <summary>
        /// Later checks override earlier ones, so a user flagged both client and admin is shown as
        /// "Administrator".
        /// </summary>
        private void SetProfileData(GetCurrentLoginInformationsResult userData)
        {
            string userRole = "Individual";

            if (userData.user.isClient)
            {
                userRole = "Client";
            }

            if (userData.user.isAdmin)
            {
                userRole = "Administrator";
            }

            ProfileName.Text = userData.user.fullName;

            ProfileDescription.Text = userRole;

            // An empty picture URL falls back to the image packed with the application.
            if (string.IsNullOrEmpty(userData.user.profilePictureUrl))
            {
                // Use the default
                ProfilePicture.ImageSource = new System.Windows.Media.Imaging.BitmapImage(
                        new Uri("pack://application:,,,/Images/default-profile.png")
                    );
            }
            else
            {
                // Use the given one
                ProfilePicture.ImageSource = new System.Windows.Media.Imaging.BitmapImage(
                        new Uri(userData.user.profilePictureUrl)
                    );
            }


        }

        /// <summary>
        /// Turning Topmost on and straight off raises the window above others without leaving it
        /// pinned there.
        /// </summary>
        private void BringMeToFront()
        {
            this.Topmost = true;
            this.Activate();
            this.Topmost = false; // Reset the Topmost property
        }
        private void StartPipeThread()
        {
            // A background thread does not keep the process alive once the main window has closed.
            Thread pipeThread = new Thread(ListenForMessages)
            {
                IsBackground = true
            };
            pipeThread.Start();
        }
        /// <summary>
        /// Runs forever on the pipe thread: each pass creates an inbound server with the instance
        /// name, blocks until one client connects, and reads until the writer closes. Only the last
        /// line read is kept, so sending "a" then "b" yields "b".
        /// </summary>
        public void ListenForMessages()
        {
            while (true)
            {
                using (var pipeServer = new NamedPipeServerStream(EntryPoint.InstanceName, PipeDirection.In))
                {
                    pipeServer.WaitForConnection();
                    Console.WriteLine("Client connected. Listening for messages...");

                    using (var reader = new StreamReader(pipeServer))
                    {
                        try
                        {
                            string? message = string.Empty;
                            while (!reader.EndOfStream)
                            {
                                message = reader.ReadLine();
                            }
                            // Process the message
                            if (!string.IsNullOrEmpty(message))
                            {
                                // Controls belong to the UI thread, so the work is marshalled
                                // there; Invoke blocks this thread until the handler reaches its
                                // first await.
                                Dispatcher.Invoke(() =>
                                {
                                    BringMeToFront(); // Bring the WPF window to the front
                                    SetStateChoosingClient(message);
                                });
                            }
                        }
                        catch (IOException)
                        {
                            Console.WriteLine("Pipe connection closed. Reconnecting...");
                        }
                    }
                    if (pipeServer.IsConnected) { pipeServer.Disconnect(); }
                }

            }
        }

        /// <summary>
        /// Resets the window for a new file: clears the chosen client, buttons, client list and
        /// tree, stores the path, and loads the clients. If the API returns null or no clients, it
        /// stops with the lists empty and the tab unchanged; otherwise it switches to the second
        /// tab and enlarges the window.
        /// </summary>
        private async Task SetStateChoosingClient(string fileToUpload)
        {
            // The client list is loaded again, so the client chosen for an earlier file is dropped.
            _currentlySelectedClientId = -1;
            DisableUploadButton();
            DisableNewFolderButton();
            // If the file has the .tmp extension, it's from the printer
            // That means it's new, so we have to find a name for it
            // Otherwise, it's directly from explorer, so just set the file name
            if (Path.GetExtension(fileToUpload) == ".tmp")
            {
                // The name follows the pattern Document_yyyy_MM_dd_HH_mm_ss.pdf in local time.
                FileNameTextBox.Text = "Document_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".pdf";
            }
            else
            {
                FileNameTextBox.Text = Path.GetFileName(fileToUpload);
            }
            comboBoxClients.ItemsSource = null;
            FileTreeView.ItemsSource = null;
            FileTreeView.Items.Refresh();
            _fileOutput = fileToUpload;
            Loading.ShowForm(this);
            ClientsContainer? clients = await ApiClient.GetAllClientsAsync(_credentials.AccessToken);
            Loading.CloseForm();

            if (clients == null || clients.result == null || !clients.result.Any())
            {
                return;
            }
            comboBoxClients.ItemsSource = clients.result;
            comboBoxClients.DisplayMemberPath = "clientName";
            comboBoxClients.SelectedValuePath = "id";
            MainTab.SelectedIndex = 1;
            this.Height = 800;
        }

        /// <summary>
        /// Returns to the first tab and the smaller height. Clearing the file name raises
        /// FileNameTextBox_TextChanged, which disables the upload button when the text actually
        /// changes.
        /// </summary>
        private void SetStateDefault()
        {
            _currentlySelectedClientId = -1;
            FileNameTextBox.Text = string.Empty;
            comboBoxClients.ItemsSource = null;
            DisableNewFolderButton();
            MainTab.SelectedIndex = 0;
            this.Height = 600;
        }

        /// <summary>
        /// Stores the id before loading the tree, since node expansion and uploads read the field.
        /// The select button stays disabled until the combo box selection changes again.
        /// </summary>
        private async void btnSelectClient_Click(object sender, EventArgs e)
        {
            int clientId = GetSelectedClientId();
            if (clientId != -1)
            {
                _currentlySelectedClientId = clientId;
                btnSelectClient.IsEnabled = false;
                await InitializeFileTree(_currentlySelectedClientId);
                EnableUploadButton();
                EnableNewFolderButton();
            }
        }

        private bool ClientSelected()
        {
            return _currentlySelectedClientId != -1;
        }
        private void btnUpload_Click(object sender, EventArgs e)
        {
            FileUpload();
        }
        /// <summary>
        /// Checks that a client is chosen, that a file name is entered and that the destination is
        /// a folder. It then confirms, asks before overwriting an existing file, uploads, and
        /// refreshes the tree. With nothing selected the target is the root "/".
        /// </summary>
        private async void FileUpload()
        {
            if (_currentlySelectedClientId == -1)
            {
                MessageBoxWindow.Show(this, "Please select a client first!", MessageBoxWindow.MessageType.Error);
                return;
            }
            if (FileNameTextBox.Text.Length == 0)
            {
                MessageBoxWindow.Show(this, "Please fill in the file name!", MessageBoxWindow.MessageType.Error);
                return;
            }
            // Validate the file destination
            string folderPath = "/";
            if (FileTreeView.SelectedItem != null)
            {
                FileItem selectedItem = FileTreeView.SelectedItem as FileItem;
                // The placeholder item has type "Loading", so selecting it is rejected as not a
                // folder.
                string itemType = selectedItem.Type;
                if (string.IsNullOrEmpty(itemType))
                {
                    MessageBoxWindow.Show(this, "Please select a valid destination!", MessageBoxWindow.MessageType.Error);
                    return;
                }
                else if (!itemType.Equals("Folder"))
                {
                    MessageBoxWindow.Show(this, "Please select a folder to upload the file!", MessageBoxWindow.MessageType.Error);
                    return;
                }
                else
                {
                    // Upload to the selected folder

                    folderPath = selectedItem.Path;
                    if (string.IsNullOrEmpty(folderPath))
                    {
                        MessageBoxWindow.Show(this, "The destination folder is invalid, please select another!", MessageBoxWindow.MessageType.Error);
                        return;
                    }

                }
            }
            // Otherwise, the folder is the root folder ("/")
            if (!folderPath.EndsWith("/"))
            {
                folderPath += "/";
            }
            var (result, _) = MessageBoxWindow.Show(this, "Are you sure you want to upload the file to \"" + folderPath + "\" ?", MessageBoxWindow.MessageType.Question);
            if (result == true) // If the action is confirmed
            {
                Loading.ShowForm(this);
                // If a file with the current fileName already exists in that location, prompt user to overwrite
                var resultCheckExists = await CheckFileOrFolderExistsRemotely(folderPath + FileNameTextBox.Text, false);
                if (resultCheckExists)
                {
                    // The loading form is closed before the prompt so it does not cover it, and it
                    // is shown again only when overwriting goes ahead.
                    Loading.CloseForm();
                    var (resultOverwrite, _) = MessageBoxWindow.Show(this, "A file with such name already exists, are you sure you want to overwrite it?", MessageBoxWindow.MessageType.Question);
                    if (resultOverwrite == false)
                    {
                        return;
                    }
                    Loading.ShowForm(this);
                }
                // A false result closes the loading form and shows no message.
                bool uploadResult = await ApiClient.UploadClientFileAsync(_currentlySelectedClientId, folderPath, _fileOutput, FileNameTextBox.Text, _credentials.AccessToken);
                Loading.CloseForm();
                if (uploadResult)
                {

                    MessageBoxWindow.Show(this, "File successfully uploaded!", MessageBoxWindow.MessageType.Default);
                    RefreshCurrentNode();
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing happens unless the user confirms.
            var (result, _) = MessageBoxWindow.Show(this, "Are you sure you want to cancel?", MessageBoxWindow.MessageType.Question);
            if (result == true) // If the action is confirmed
            {
                SetStateDefault();
            }

        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*";
            dlg.Title = "Select a File";
            // Display the dialog and get the selected file
            if (dlg.ShowDialog() == true)
            {
                string selectedFilePath = dlg.FileName;
                SetStateChoosingClient(selectedFilePath);
            }
        }

        private void FileNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (FileNameTextBox.Text.Length == 0)
            {
                DisableUploadButton();
            }
            else if (ClientSelected())
            {
                EnableUploadButton();
            }
        }

        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            var (result, _) = MessageBoxWindow.Show(this, "Are you sure you want to log out?", MessageBoxWindow.MessageType.Question);
            if (result == true) // If the action is confirmed
            {
                // Relaunch only happens when the local data was removed; the mutex is released
                // before the new process starts, while this one is still running.
                if (LocalDataHandler.RemoveAllData())
                {
                    EntryPoint.Mutex.ReleaseMutex();
                    System.Diagnostics.Process.Start(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                    Application.Current.Shutdown();
                }
            }

        }

        /// <summary>
        /// Only enables the select button on a real client selection; clearing the selection does
        /// not disable it.
        /// </summary>
        private void comboBoxClients_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GetSelectedClientId() != -1)
            {
                btnSelectClient.IsEnabled = true;
            }
        }

        private void SetDragPanelColor(bool active)
        {
            if (active)
            {
                // active color
                dragPanelBorder.Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4B2472"));
            }
            else
            {
                // inactive color
                dragPanelBorder.Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D4D4D8"));
            }
        }

        private void DragLeaveProcess()
        {
            SetDragPanelColor(false);
        }

        private void DragEnterProcess(DragEventArgs e)
        {
            // Only file drops are accepted; they get the copy effect and the highlighted border.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
                SetDragPanelColor(true);
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private async void DropProcess(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                // When several files are dropped, only the first is used, and the highlight is
                // reset only after the client list has loaded.
                if (files.Any())
                {
                    await SetStateChoosingClient(files.First());
                    SetDragPanelColor(false);
                }
            }
        }

        private void Border_DragEnter(object sender, DragEventArgs e)
        {
            DragEnterProcess(e);
        }

        private void Border_Drop(object sender, DragEventArgs e)
        {
            DropProcess(e);
        }

        private void Border_DragLeave(object sender, DragEventArgs e)
        {
            DragLeaveProcess();
        }

        private async void btnNewFolder_Click(object sender, RoutedEventArgs e)
        {

            await CreateNewFolder();
        }

        /// <summary>
        /// Asks for the new folder path, prefilled with the selected folder's path, or with the
        /// containing directory when a file is selected, or with "/". It asks again while a folder
        /// of that name exists, and stops when the user cancels or enters nothing. Then it creates
        /// the folder under its parent and refreshes the tree.
        /// </summary>
        private async Task CreateNewFolder()
        {
            string folderPath = "/";
            if (FileTreeView.SelectedItem != null)
            {
                FileItem selectedItem = FileTreeView.SelectedItem as FileItem;
                string itemType = selectedItem.Type;

                folderPath = selectedItem.Path;
                if (itemType.Equals("File"))
                {
                    folderPath = Path.GetDirectoryName(folderPath);
                }
            }

            bool newFolderPathCleared = false;
            string? newFolderPath = string.Empty;

            while (!newFolderPathCleared)
            {
                var (result, output) = MessageBoxWindow.Show(this, "Please input the path and name of the new folder:", MessageBoxWindow.MessageType.Input,folderPath);
                if (result == true && !string.IsNullOrEmpty(output))
                {
                    Loading.ShowForm(this);
                    var resultCheck = await CheckFileOrFolderExistsRemotely(output, true);
                    if (resultCheck)
                    {
                        Loading.CloseForm();
                        MessageBoxWindow.Show(this, "A folder with such name already exists!", MessageBoxWindow.MessageType.Error);
                    }
                    else
                    {
                        newFolderPath = output;
                        newFolderPathCleared = true;
                    }
                }
                else
                {
                    Loading.CloseForm();
                    return;
                }
            }
            if (!string.IsNullOrEmpty(newFolderPath))
            {
                // The parent is derived from the typed path and normalized to forward slashes with
                // a trailing one; an input with no directory part gets "/" as parent.
                var parentDirectory = Path.GetDirectoryName(newFolderPath);
                if (string.IsNullOrEmpty(parentDirectory))
                {
                    parentDirectory = "/";
                }
                var parentDirectoryFixed = GenericMethods.ReplacePathsWithForwardSlashes(parentDirectory);
                if (!parentDirectoryFixed.EndsWith("/"))
                {
                    parentDirectoryFixed += "/";
                }
                var createDirName = GenericMethods.GetLastFolderName(newFolderPath);
                // The creation result is not checked; the tree is refreshed either way.
                await ApiClient.CreateRemoteDirectoryAsync(_currentlySelectedClientId, parentDirectoryFixed, createDirName, _credentials.AccessToken);
                Loading.CloseForm();
                RefreshCurrentNode();
            }



            return;
        }

        /// <summary>
        /// Lists the parent directory of the path and looks for an entry with the same name, a
        /// folder when isFolder is set, otherwise anything not typed "Folder". Names are compared
        /// case-sensitively, and a null listing counts as not existing.
        /// </summary>
        private async Task<bool> CheckFileOrFolderExistsRemotely(string suppliedPath, bool isFolder)
        {
            // On Windows GetDirectoryName returns backslashes, e.g. "/docs/a.pdf" gives "\docs",
            // which the next steps turn into "/docs/"; a bare "a.pdf" gives an empty string and
            // falls back to "/".
            var parentDirectory = Path.GetDirectoryName(suppliedPath);
            if (string.IsNullOrEmpty(parentDirectory))
            {
                parentDirectory = "/";
            }
            var parentDirectoryFixed = GenericMethods.ReplacePathsWithForwardSlashes(parentDirectory);
            if (!parentDirectoryFixed.EndsWith("/"))
            {
                parentDirectoryFixed += "/";
            }
            var remoteContent = await ApiClient.GetRemoteDirectoryAsync(_currentlySelectedClientId, parentDirectoryFixed, _credentials.AccessToken);
            if (remoteContent == null)
            {
                return false;
            }
            if (isFolder)
            {
                var folderName = GenericMethods.GetLastFolderName(suppliedPath);
                foreach (var item in remoteContent.files)
                {
                    if (item.name == folderName && item.type == "Folder")
                    {
                        return true;
                    }
                }
            }
            else
            {
                var fileName = Path.GetFileName(suppliedPath);
                foreach (var item in remoteContent.files)
                {
                    if (item.name == fileName && item.type != "Folder")
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
