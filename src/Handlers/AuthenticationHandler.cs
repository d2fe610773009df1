using IxdeRex.Classes;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Prirenia.Handlers
{
    public static class AuthenticationHandler
    {
        /// <summary>
        /// Signs in with the user name and password; gives the access token, or an empty string
        /// when the server refuses them or can't be reached.
        /// </summary>
        public static async Task<string> Authenticate(CredentialsModel credentials)
        {
            var content = JsonContent.Create(new { userName = credentials.UserName, password = credentials.Password });
            var body = await ApiClient.SendAsync(HttpMethod.Post, "api/TokenAuth/Authenticate", null, content);
            return body == null ? string.Empty : JsonNode.Parse(body)?["result"]?["accessToken"]?.GetValue<string>() ?? string.Empty;
        }
    }
}
