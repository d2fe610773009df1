/*
 * Wraps the signed-in user inside the server's current-login reply.
 */
namespace IxdeRex.Classes
{
    public class GetCurrentLoginInformationsResult
    {
        public UserModel user { get; set; } = new UserModel();
    }
}
