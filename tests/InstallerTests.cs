/*
 * Tests the installer end to end: each test prepares the install folder, runs the install host as
 * a child process, then checks the files and desktop shortcut it leaves behind. The shortcut is
 * read back as text lines, in the order WshShortcut.Save writes them. xUnit builds a new instance
 * per test, so the constructor and Dispose run around each test and share only the static paths.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace BrabeVel.Tests
{
    /// <summary>
    /// Runs the install host, Mono's installutil, on the BrabeVel.dll beside the tests: that folder is the install
    /// folder. Mono's Installer.Install is empty and its installutil calls OnAfterInstall itself.
    /// </summary>
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// The assembly holding Installer sits in the folder that RunInstallHost uses as its
        /// working directory, so installutil finds BrabeVel.dll there.
        /// </summary>
        private static readonly string InstallFolder = Path.GetDirectoryName(typeof(Installer).Assembly.Location);
        private static readonly string[] ProgramFiles = { "KYTool.exe", "KYTool.dll", "UpdateCopy.exe", "swtoolbar.dll" };
        private static readonly string ZipPath = Path.Combine(InstallFolder, "KYTool.zip");
        /// <summary>
        /// Joined with a literal backslash, not Path.Combine, so on a system whose separator is '/'
        /// the backslash stays part of the file name.
        /// </summary>
        private static readonly string DesktopLink = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\凯元工具.lnk";
        private static readonly string StartMenuLink = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + @"\凯元工具.lnk";

        public InstallerTests()
        {
            // Makes sure the desktop folder exists before the host runs.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
        }

        /// <summary>
        /// File.Delete ignores missing files, so a test that created only some of these still
        /// cleans up; Directory.Delete throws on a missing folder, hence the Exists check.
        /// </summary>
        public void Dispose()
        {
            foreach (string name in ProgramFiles)
            {
                File.Delete(Path.Combine(InstallFolder, name));
            }
            if (Directory.Exists(Path.Combine(InstallFolder, "datas")))
            {
                Directory.Delete(Path.Combine(InstallFolder, "datas"), true);
            }
            File.Delete(ZipPath);
            File.Delete(DesktopLink);
            File.Delete(StartMenuLink);
        }

        private static void RunInstallHost()
        {
            // The relative BrabeVel.dll argument resolves against WorkingDirectory.
            ProcessStartInfo startInfo = new ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe BrabeVel.dll");
            startInfo.WorkingDirectory = InstallFolder;
            startInfo.UseShellExecute = false;
            using (Process host = Process.Start(startInfo))
            {
                host.WaitForExit();
                // WaitForExit has no timeout; any nonzero exit code fails the test.
                Assert.Equal(0, host.ExitCode);
            }
        }

        [Fact]
        public void InstallReplacesOldFilesWithZipContentsAndWritesDesktopLink()
        {
            using (ZipArchive archive = new ZipArchive(File.Create(ZipPath), ZipArchiveMode.Create))
            {
                foreach (string name in ProgramFiles)
                {
                    // Writing "old" first lets the later assertions prove the zip's copies
                    // overwrote existing files.
                    File.WriteAllText(Path.Combine(InstallFolder, name), "old");
                    using (StreamWriter writer = new StreamWriter(archive.CreateEntry(name).Open()))
                    {
                        writer.Write("new " + name);
                    }
                }
                // The nested entry checks that UnZip creates datas/IMG before writing the icon.
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry("datas/IMG/048.ico").Open()))
                {
                    writer.Write("icon");
                }
            }

            RunInstallHost();

            foreach (string name in ProgramFiles)
            {
                Assert.Equal("new " + name, File.ReadAllText(Path.Combine(InstallFolder, name)));
            }
            Assert.Equal("icon", File.ReadAllText(Path.Combine(InstallFolder, "datas", "IMG", "048.ico")));
            Assert.Equal(new[]
            {
                "TargetPath=" + InstallFolder + @"\KYTool.exe",
                "WorkingDirectory=" + InstallFolder,
                "IconLocation=" + InstallFolder + @"\datas\IMG\048.ico",
                "Description=凯元工具（KYTool）",
            }, File.ReadAllLines(DesktopLink));
        }

        [Fact]
        public void InstallWithDamagedZipDoesNotThrowAndStillWritesDesktopLink()
        {
            // UnZip throws on this, so the test expects the install to carry on, exit 0 and still
            // write the shortcut.
            File.WriteAllText(ZipPath, "this is no zip");

            RunInstallHost();

            // Dispose removed KYTool.exe after any earlier test, so its absence shows nothing was
            // extracted.
            Assert.False(File.Exists(Path.Combine(InstallFolder, "KYTool.exe")));
            Assert.True(File.Exists(DesktopLink));
        }
    }
}
