// Stands in for the Cupertino.Support library, which no registry serves.
using System.Windows;
using System.Windows.Controls;

namespace Cupertino.Support.UI.Units
{
    /// <summary>
    /// A TreeView whose item containers are CupertinoTreeItem.
    /// </summary>
    public class CupertinoTreeView : TreeView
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
