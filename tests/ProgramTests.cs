using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace BeAUserSync.Tests
{
    // Runs BeAUserSync.exe as users do, each test with its own database and its own user.config.
    public class ProgramTests : IDisposable
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        private readonly string folder = NewFolder();

        public ProgramTests()
        {
            Sqlite(File.ReadAllText(Path.Combine(Root, "src/BeAUserSync/ConsoleApp1/adlog.sql")) + File.ReadAllText(Path.Combine(Root, "stubs/bea_prod.sql")));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "BeAUserSync.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static string Execute(string file, string arguments, string workingDirectory, string input = "", string dataHome = null)
        {
            var start = new ProcessStartInfo(file, arguments) { WorkingDirectory = workingDirectory, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
            start.EnvironmentVariables["LANG"] = "C.UTF-8";
            if (dataHome != null)
                start.EnvironmentVariables["XDG_DATA_HOME"] = dataHome;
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

        private string Sqlite(string sql)
        {
            return Execute("sqlite3", "bea_prod.db", folder, sql);
        }

        // settings: "Name=Value", over the defaults that point the program at this test's stand-ins
        private string Run(string arg, string input = "", params string[] settings)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BeAUserSync.exe");
            string hash;
            using (SHA1 sha1 = SHA1.Create())
                hash = string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes("file://" + exe)).Select(b => b.ToString("x2")));
            string dir = Path.Combine(folder, "BeAUserSync", "BeAUserSync.exe_Url_" + hash);
            Directory.CreateDirectory(dir);
            var values = new[] { "connectionstring=Data Source=" + Path.Combine(folder, "bea_prod.db"), "Dataselect=alle" }
                .Concat(settings).Select(s => s.Split(new[] { '=' }, 2)).GroupBy(s => s[0]).Select(g => g.Last());
            File.WriteAllText(Path.Combine(dir, "user.config"), "<configuration><userSettings><BeAUserSync.Properties.Settings>"
                + string.Concat(values.Select(v => "<setting name=\"" + v[0] + "\" serializeAs=\"String\"><value>" + SecurityElement.Escape(v[1]) + "</value></setting>"))
                + "</BeAUserSync.Properties.Settings></userSettings></configuration>");
            return Execute("mono", "\"" + exe + "\" " + arg, folder, input, folder);
        }

        [Fact]
        public void WrongArgumentPrintsTheArguments()
        {
            string output = Run("Foo");
            Assert.Contains("Fehlerhafte Argumente - möglich sind:\nADTest - Kommandozeilen-Test für AD-Zugriffe\nNoAD - DB-Update ohne AD", output);
            Assert.Contains("\nNormal - E-Mail-Bezug aus AD", output);
        }

        [Fact]
        public void NoADSetsTheMailFromTheTgNummerAndLogsEachChange()
        {
            Run("NoAD");
            Assert.Equal("1|T100@firma.example\n2|T200@firma.example\n3|T300@firma.example\n4|\n5|\n6|T600@firma.example\n", Sqlite("select Personalnr, EMail from personal;"));
            Assert.Equal("Start Abgleich\nT100 - T100@firma.example\nT200 - T200@firma.example\nT600 - T600@firma.example\nEnde Abgleich\n", Sqlite("select Eintrag from adlog order by rowid;"));
        }

        [Fact]
        public void DataselectAsANumberTakesOnlyThatManyRows()
        {
            Run("NoAD", "", "Dataselect=2");
            Assert.Equal("T100 - T100@firma.example\nT200 - T200@firma.example\n", Sqlite("select Eintrag from adlog where Eintrag like 'T%' order by rowid;"));
        }
    }
}
