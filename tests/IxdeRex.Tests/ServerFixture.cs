/*
 * Launches the built DocumentServer.dll as a separate dotnet process with --storage pointing at a
 * temp folder, then polls the ServerUrl address until any HTTP reply arrives. xUnit runs
 * InitializeAsync before the class's tests and DisposeAsync after them; DisposeAsync kills the
 * process tree and deletes the storage folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace IxdeRex.Tests
{
    /// <summary>
    /// Starts the document server stand-in on the address of the app's ServerUrl setting, with a
    /// fresh storage folder, and stops it after the tests.
    /// </summary>
    public class ServerFixture : IAsyncLifetime
    {
        public string Storage { get; } = Directory.CreateTempSubdirectory("ixderex-storage").FullName;

        private Process? _server;

        public async Task InitializeAsync()
        {
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "DocumentServer.dll"));
            start.ArgumentList.Add("--storage=" + Storage);
            _server = Process.Start(start);
            using var client = new HttpClient();
            // 150 attempts 100 ms apart give the server about 15 seconds; any reply, even a 404,
            // counts as started, because only a connection failure is retried.
            for (int attempt = 0; attempt < 150; attempt++)
            {
                try
                {
                    await client.GetAsync(Properties.Settings.Default.ServerUrl);
                    return;
                }
                catch (HttpRequestException)
                {
                    await Task.Delay(100);
                }
            }
            throw new TimeoutException("The document server stand-in did not start.");
        }

        public Task DisposeAsync()
        {
            _server?.Kill(true);
            Directory.Delete(Storage, true);
            return Task.CompletedTask;
        }
    }
}
