// Stand-in for the game backend's store catalogue: the packages (packages.json beside the billing
// stand-in) with their items, prices and bank display data
using System.IO;

namespace Backend
{
    /// <summary>
    /// The server's package list as JSON. Fails like the other server calls while the server is not
    /// reachable.
    /// </summary>
    public static class PackageCatalogue
    {
        public static string GetPackagesJson()
        {
            if (!GameServer.Reachable)
            {
                throw new ServerException(0, "Server not reachable");
            }

            return File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(PackageCatalogue).Assembly.Location), "Billing", "packages.json"));
        }
    }
}
