/*
 * Wraps the document server's routes in typed calls that all pass through SendAsync, which
 * resolves the route against the ServerUrl setting, adds the bearer token and turns refused or
 * failed requests into null. Read deserializes a reply body into its model class, while the create
 * and upload calls report only whether a successful body came back.
 */
using IxdeRex.Classes;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Prirenia.Handlers
{
    /// <summary>
    /// Calls the remote document server named by the ServerUrl setting. Each call gives null, or
    /// false, when the server refuses it or can't be reached.
    /// </summary>
    public static class ApiClient
    {
        private static readonly HttpClient Client = new HttpClient();

        public static async Task<GetCurrentLoginInformationsContainer?> GetCurrentLoginInformationsAsync(string token)
        {
            return Read<GetCurrentLoginInformationsContainer>(await SendAsync(HttpMethod.Get, "api/services/app/Session/GetCurrentLoginInformations", token));
        }

        public static async Task<ClientsContainer?> GetAllClientsAsync(string token)
        {
            return Read<ClientsContainer>(await SendAsync(HttpMethod.Get, "api/services/app/Clients", token));
        }

        public static async Task<RemoteDirContainer?> GetRemoteDirectoryAsync(int clientId, string path, string token)
        {
            // Escaping keeps "/" and any "&" or space in the path inside one query value, so
            // "/Invoices/" goes out as "%2FInvoices%2F".
            var route = $"api/services/app/Clients/{clientId}/Files?path={Uri.EscapeDataString(path)}";
            return Read<RemoteDirContainer>(await SendAsync(HttpMethod.Get, route, token));
        }

        public static async Task<bool> CreateRemoteDirectoryAsync(int clientId, string parentPath, string name, string token)
        {
            var content = JsonContent.Create(new { parentPath, name });
            return await SendAsync(HttpMethod.Post, $"api/services/app/Clients/{clientId}/Folders", token, content) != null;
        }

        public static async Task<bool> UploadClientFileAsync(int clientId, string folderPath, string localFilePath, string fileName, string token)
        {
            // The file stays open until the awaited send ends, because the stream content reads
            // from it as the request goes out.
            using var file = File.OpenRead(localFilePath);
            var content = new MultipartFormDataContent
            {
                { new StringContent(folderPath), "folderPath" },
                { new StreamContent(file), "file", fileName }
            };
            return await SendAsync(HttpMethod.Post, $"api/services/app/Clients/{clientId}/Files", token, content) != null;
        }

        /// <summary>
        /// Sends a request, with the token as a bearer header when one is given, and returns the
        /// body of a successful reply, or null.
        /// </summary>
        internal static async Task<string?> SendAsync(HttpMethod method, string route, string? token, HttpContent? content = null)
        {
            using var request = new HttpRequestMessage(method, new Uri(new Uri(IxdeRex.Properties.Settings.Default.ServerUrl), route));
            request.Content = content;
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            try
            {
                using var response = await Client.SendAsync(request);
                // Any status outside 200–299 gives null, so callers can't tell a refused call from
                // an unreachable server.
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return null;
            }
        }

        private static T? Read<T>(string? body) where T : class
        {
            // Property names must match the models' lowercase names exactly, since no serializer
            // options are passed.
            return body == null ? null : JsonSerializer.Deserialize<T>(body);
        }
    }
}
