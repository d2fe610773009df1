using System.Collections.Generic;

namespace IxdeRex.Classes
{
    /// <summary>
    /// The entries of one remote folder.
    /// </summary>
    public class RemoteDirContainer
    {
        public List<RemoteDirItem> files { get; set; } = new List<RemoteDirItem>();
    }
}
