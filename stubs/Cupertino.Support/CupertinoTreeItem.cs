// Stands in for the Cupertino.Support library, which no registry serves.
using System.Windows;
using System.Windows.Controls;

namespace Cupertino.Support.UI.Units
{
    /// <summary>
    /// A TreeViewItem whose own child containers are CupertinoTreeItem too, at every depth.
    /// </summary>
    public class CupertinoTreeItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CupertinoTreeItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CupertinoTreeItem;
        }
    }
}
