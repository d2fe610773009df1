using IxdeRex.Classes;
using Prirenia.Handlers;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace IxdeRex.Tests
{
    /// <summary>
    /// The handlers as the windows call them, against the server stand-in.
    /// </summary>
    public class ServerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _server;

        public ServerTests(ServerFixture server)
        {
            _server = server;
        }

        private static Task<string> SignIn()
        {
            return AuthenticationHandler.Authenticate(new CredentialsModel { UserName = "admin", Password = "admin123" });
        }

        [Fact]
        public async Task SignInGivesATokenOnlyForTheRightPassword()
        {
            Assert.NotEmpty(await SignIn());
            Assert.Equal(string.Empty, await AuthenticationHandler.Authenticate(new CredentialsModel { UserName = "admin", Password = "wrong" }));
        }

        [Fact]
        public async Task CurrentUserIsGivenForATokenAndRefusedForABadOne()
        {
            var info = await ApiClient.GetCurrentLoginInformationsAsync(await SignIn());

            Assert.Equal("Ada Admin", info!.result.user.fullName);
            Assert.True(info.result.user.isAdmin);
            // The server refuses an unknown token, and SendAsync turns the refusal into null.
            Assert.Null(await ApiClient.GetCurrentLoginInformationsAsync("not-a-token"));
        }

        [Fact]
        public async Task ClientsAreListed()
        {
            var clients = await ApiClient.GetAllClientsAsync(await SignIn());

            Assert.Contains(clients!.result, client => client.id == 2 && client.clientName == "Borealis Foods");
        }

        [Fact]
        public async Task FolderIsMadeAndItsParentShowsAChild()
        {
            var token = await SignIn();

            Assert.True(await ApiClient.CreateRemoteDirectoryAsync(1, "/Invoices/", "2024", token));

            var root = await ApiClient.GetRemoteDirectoryAsync(1, "/", token);
            var invoices = Assert.Single(root!.files);
            Assert.Equal(("Invoices", "Folder", true), (invoices.name, invoices.type, invoices.hasChild));
            var year = Assert.Single((await ApiClient.GetRemoteDirectoryAsync(1, "/Invoices/", token))!.files);
            Assert.Equal(("2024", "Folder", false), (year.name, year.type, year.hasChild));
            // A folder that doesn't exist lists as empty rather than failing.
            Assert.Empty((await ApiClient.GetRemoteDirectoryAsync(1, "/Missing/", token))!.files);
        }

        [Fact]
        public async Task UploadedFileIsListedAndReplacedByTheNextUpload()
        {
            var token = await SignIn();
            var local = Path.GetTempFileName();
            await ApiClient.CreateRemoteDirectoryAsync(2, "/", "Reports", token);

            File.WriteAllText(local, "first");
            Assert.True(await ApiClient.UploadClientFileAsync(2, "/Reports/", local, "report.pdf", token));
            File.WriteAllText(local, "second");
            // A second upload with the same name overwrites the file, so the listing holds one
            // entry and that entry has the second content.
            Assert.True(await ApiClient.UploadClientFileAsync(2, "/Reports/", local, "report.pdf", token));

            var listed = Assert.Single((await ApiClient.GetRemoteDirectoryAsync(2, "/Reports/", token))!.files);
            Assert.Equal(("report.pdf", "File"), (listed.name, listed.type));
            // Reads the file straight from the fixture's storage folder, which is laid out as
            // client id, then folder path, then file name.
            Assert.Equal("second", File.ReadAllText(Path.Combine(_server.Storage, "2", "Reports", "report.pdf")));
        }
    }
}
