// Stands in for the Cupertino.Support library, which no registry serves.
using System.Collections.Generic;

namespace Cupertino.Support.Local.Models
{
    /// <summary>
    /// A folder or file shown in a tree; Children holds a folder's entries.
    /// </summary>
    public class FileItem
    {
        public string Name { get; set; } = string.Empty;
        public string Path { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string Date { get; set; } = string.Empty;
        public string Extension { get; set; } = string.Empty;
        public int Depth { get; set; }
        public List<FileItem> Children { get; set; } = new List<FileItem>();
    }
}
