using System.Collections.Generic;

namespace IxdeRex.Classes
{
    /// <summary>
    /// The server's list of clients.
    /// </summary>
    public class ClientsContainer
    {
        public List<ClientModel> result { get; set; } = new List<ClientModel>();
    }
}
