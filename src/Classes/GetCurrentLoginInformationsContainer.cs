namespace IxdeRex.Classes
{
    /// <summary>
    /// The server's reply about the signed-in user.
    /// </summary>
    public class GetCurrentLoginInformationsContainer
    {
        public GetCurrentLoginInformationsResult result { get; set; } = new GetCurrentLoginInformationsResult();
    }
}
