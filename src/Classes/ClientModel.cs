/*
 * A client as the server lists it, by number and name.
 */
namespace IxdeRex.Classes
{
    public class ClientModel
    {
        public int id { get; set; }
        public string clientName { get; set; } = string.Empty;
    }
}
