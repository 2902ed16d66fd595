/*
 * Stand-in for the Windows Script Host's WshShell COM object, which these machines lack.
 * A shortcut is saved as plain text at its path, one property a line.
 */
namespace IWshRuntimeLibrary
{
    using System.IO;

    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    class WshShortcut : IWshShortcut
    {
        private readonly string fullName;

        internal WshShortcut(string fullName)
        {
            this.fullName = fullName;
        }

        public string Description { get; set; }
        public string IconLocation { get; set; }
        public string TargetPath { get; set; }
        public string WorkingDirectory { get; set; }

        public void Save()
        {
            File.WriteAllLines(fullName, new[]
            {
                "TargetPath=" + TargetPath,
                "WorkingDirectory=" + WorkingDirectory,
                "IconLocation=" + IconLocation,
                "Description=" + Description,
            });
        }
    }
}
