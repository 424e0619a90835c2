using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

// The program works in its working directory, which is one for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorlaVia.VideoConverter.Tests
{
    /// <summary>
    /// A temporary working directory laid out as beside the exe: the outside programs under their
    /// Windows names (on Linux single file names with backslashes) and the shipped translations.
    /// </summary>
    static class WorkingDirectory
    {
        public static readonly string Source = FindSource();

        static WorkingDirectory()
        {
            Environment.CurrentDirectory = Directory.CreateTempSubdirectory("videoconverter").FullName;
            File.CreateSymbolicLink("FFMPEG\\x64\\ffmpeg.exe", "/usr/bin/ffmpeg");
            File.CreateSymbolicLink("FFMPEG\\x86\\ffprobe.exe", "/usr/bin/ffprobe");
            File.CreateSymbolicLink("MKVEXTRACT\\mkvextract.exe", "/usr/bin/mkvextract");
            foreach (string file in Directory.GetFiles(Path.Combine(Source, "TRANSLATIONS")))
            {
                File.Copy(file, "TRANSLATIONS\\" + Path.GetFileName(file));
            }
        }

        public static void Enter()
        {
        }

        /// <summary>Runs a tool of the machine and returns what it printed on standard output.</summary>
        public static string Run(string program, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("/usr/bin/" + program, arguments);
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                Task<string> error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, program + " " + arguments + "\n" + error.Result);
                return output;
            }
        }

        static string FindSource()
        {
            DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "src", "TRANSLATIONS")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "src");
        }
    }
}
