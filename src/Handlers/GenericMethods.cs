using System.Linq;

namespace IxdeRex.Handlers
{
    /// <summary>
    /// Path helpers for the server's folder paths, which use forward slashes only.
    /// </summary>
    public static class GenericMethods
    {
        /// <summary>
        /// Joins the parts with one "/" between each two, so "\Invoices" and "New Folder" give
        /// "/Invoices/New Folder".
        /// </summary>
        public static string CombinePathsWithForwardSlashes(string[] parts)
        {
            return string.Join("/", parts.Select((part, index) => index == 0
                ? ReplacePathsWithForwardSlashes(part).TrimEnd('/')
                : ReplacePathsWithForwardSlashes(part).Trim('/')));
        }

        public static string ReplacePathsWithForwardSlashes(string path)
        {
            return path.Replace('\\', '/');
        }

        /// <summary>
        /// The last part of a path: "/Invoices/New Folder" gives "New Folder".
        /// </summary>
        public static string GetLastFolderName(string path)
        {
            var trimmed = ReplacePathsWithForwardSlashes(path).TrimEnd('/');
            return trimmed.Substring(trimmed.LastIndexOf('/') + 1);
        }
    }
}
