using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace BeAUserSync.Tests
{
    // Runs BeAUserSync.exe as users do.
    public class ProgramTests
    {
        public static string Execute(string file, string arguments, string workingDirectory, string input = "")
        {
            var start = new ProcessStartInfo(file, arguments) { WorkingDirectory = workingDirectory, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
            start.EnvironmentVariables["LANG"] = "C.UTF-8";
            using (Process process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                bool ended = process.WaitForExit(60000);
                if (!ended)
                    process.Kill();
                Assert.True(ended, file + " " + arguments + " did not end:\n" + output.Result);
                return output.Result;
            }
        }

        private string Run(string arg, string input = "")
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BeAUserSync.exe");
            return Execute("mono", "\"" + exe + "\" " + arg, Path.GetTempPath(), input);
        }

        [Fact]
        public void WrongArgumentPrintsTheArguments()
        {
            string output = Run("Foo");
            Assert.Contains("Fehlerhafte Argumente - möglich sind:\nADTest - Kommandozeilen-Test für AD-Zugriffe\nNoAD - DB-Update ohne AD", output);
            Assert.Contains("\nNormal - E-Mail-Bezug aus AD", output);
        }
    }
}
