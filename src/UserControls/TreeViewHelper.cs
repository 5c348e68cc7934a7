using System.Windows.Controls;

namespace BrateNix.UserControls
{
    /// <summary>
    /// Selection, scrolling and expansion of TreeView items by their data item. A TreeView makes
    /// the containers of child items only once their parent is expanded, so the search expands
    /// the nodes on the way to an item and collapses again the ones that did not hold it.
    /// </summary>
    public static class TreeViewHelper
    {
        /// <summary>
        /// Expands the ancestors of item and the item itself, and scrolls it into view.
        /// </summary>
        public static void BringIntoViewItem(TreeView treeView, object item)
        {
            TreeViewItem container = FindContainer(treeView, item);
            if (container != null)
            {
                container.IsExpanded = true;
                container.BringIntoView();
            }
        }

        /// <summary>
        /// Expands every node of the tree, at every level.
        /// </summary>
        public static void ExpandAll(TreeView treeView)
        {
            if (treeView != null)
            {
                ExpandAll((ItemsControl)treeView);
            }
        }

        /// <summary>
        /// Selects item (at any level), expanding its ancestors, and scrolls it into view.
        /// </summary>
        public static void SelectItem(TreeView treeView, object item)
        {
            TreeViewItem container = FindContainer(treeView, item);
            if (container != null)
            {
                container.IsSelected = true;
                container.BringIntoView();
            }
        }

        private static void ExpandAll(ItemsControl parent)
        {
            foreach (object child in parent.Items)
            {
                TreeViewItem container = GetContainer(parent, child);
                if (container != null)
                {
                    container.IsExpanded = true;
                    ExpandAll(container);
                }
            }
        }

        /// <summary>
        /// Depth-first search of the container of item below parent; the nodes passed on the way
        /// stay expanded only when they hold the item.
        /// </summary>
        private static TreeViewItem FindContainer(ItemsControl parent, object item)
        {
            if (parent == null || item == null)
                return null;

            TreeViewItem found = GetContainer(parent, item);
            if (found != null)
                return found;

            foreach (object child in parent.Items)
            {
                TreeViewItem container = GetContainer(parent, child);
                if (container == null || container.Items.Count == 0)
                    continue;

                bool wasExpanded = container.IsExpanded;
                container.IsExpanded = true;
                found = FindContainer(container, item);
                if (found != null)
                    return found;
                container.IsExpanded = wasExpanded;
            }
            return null;
        }

        /// <summary>
        /// The container of item in parent, generated first by a layout pass when parent has not
        /// made it yet (e.g. it has just been expanded).
        /// </summary>
        private static TreeViewItem GetContainer(ItemsControl parent, object item)
        {
            if (!parent.Items.Contains(item))
                return null;

            TreeViewItem container = parent.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            if (container == null)
            {
                parent.ApplyTemplate();
                parent.UpdateLayout();
                container = parent.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            }
            return container;
        }
    }
}
