using System.IO;

using ICSharpCode.SharpZipLib.Zip;

namespace BrabeVel
{
    /// <summary>
    /// Unpacks a zip archive into a folder, keeping the archive's folders.
    /// </summary>
    class Zip
    {
        /// <summary>
        /// An empty password means none. Without overWrite, files that exist are left as they are.
        /// A damaged archive throws.
        /// </summary>
        internal static void UnZip(string zipFile, string targetDirectory, string password, bool overWrite, bool deleteZipFile)
        {
            using (ZipInputStream zipStream = new ZipInputStream(File.OpenRead(zipFile)))
            {
                if (password != "")
                {
                    zipStream.Password = password;
                }
                ZipEntry entry;
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    string entryPath = Path.Combine(targetDirectory, entry.Name);
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(entryPath);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                    if (overWrite || !File.Exists(entryPath))
                    {
                        using (FileStream output = File.Create(entryPath))
                        {
                            zipStream.CopyTo(output);
                        }
                    }
                }
            }
            if (deleteZipFile) File.Delete(zipFile);
        }
    }
}
