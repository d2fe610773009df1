using System;

namespace IxdeRex.Classes
{
    /// <summary>
    /// A remote folder or file; type is "Folder" for a folder, and hasChild tells whether a folder
    /// holds entries.
    /// </summary>
    public class RemoteDirItem
    {
        public string name { get; set; } = string.Empty;
        public string type { get; set; } = string.Empty;
        public DateTime dateCreated { get; set; }
        public bool hasChild { get; set; }
    }
}
