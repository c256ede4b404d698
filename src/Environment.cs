using System.IO;

namespace FenlenexMotionInterface
{
    /// <summary>
    /// Where the catalogs are: the shipped ones beside the program, the user's own in this
    /// program's folder under the user's local application data.
    /// </summary>
    public static class Environment
    {
        private const string dataFolderName = "FenlenexMotionInterface";

        public static string ApplicationFolderCatalogPathname(string name)
        {
            return Path.Combine(System.AppContext.BaseDirectory, name);
        }

        /// <summary>
        /// The data folder is created when it is missing.
        /// </summary>
        public static string DataFolderCatalogPathname(string name)
        {
            string folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create), dataFolderName);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }
    }
}
