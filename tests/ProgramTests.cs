using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Xunit;

namespace BeAUserSync.Tests
{
    // The directory stand-in: slapd on 127.0.0.1:3890 with stubs/directory.ldif, started when nothing answers there.
    public class DirectoryServer : IDisposable
    {
        private readonly Process slapd;
        private readonly string folder;

        public DirectoryServer()
        {
            // If a server already answers on the port, it is reused with whatever data it holds;
            // slapd and folder stay null, so Dispose does nothing.
            if (Answers())
                return;
            folder = ProgramTests.NewFolder();
            string conf = Path.Combine(ProgramTests.Root, "stubs", "slapd.conf");
            // slapadd loads the LDIF into the database configured by slapd.conf before slapd
            // starts, so the entries are there on the first bind.
            ProgramTests.Execute("slapadd", "-f \"" + conf + "\" -l \"" + Path.Combine(ProgramTests.Root, "stubs", "directory.ldif") + "\"", folder);
            // With -d, slapd stays in the foreground, so this Process remains the server itself
            // and Dispose can kill it.
            slapd = Process.Start(new ProcessStartInfo("slapd", "-f \"" + conf + "\" -h ldap://127.0.0.1:3890/ -d 0") { WorkingDirectory = folder, UseShellExecute = false });
            // Polls up to 100 times with 100 ms pauses, about 10 seconds; if slapd still does not
            // answer, the constructor returns anyway and the tests fail when they connect.
            for (int i = 0; i < 100 && !Answers(); i++)
                Thread.Sleep(100);
        }

        private static bool Answers()
        {
            try
            {
                // A TCP connection that opens counts as an answer, and it is closed at once.
                using (new TcpClient("127.0.0.1", 3890))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (slapd != null)
            {
                slapd.Kill();
                // Waiting for the exit before deleting lets slapd release its files in the folder.
                slapd.WaitForExit();
                Directory.Delete(folder, true);
            }
        }
    }

    // Runs BeAUserSync.exe as users do, each test with its own database and its own user.config.
    public class ProgramTests : IClassFixture<DirectoryServer>, IDisposable
    {
        /// <summary>
        /// Four levels above the test output folder is taken as the root that the src and stubs
        /// paths are joined to.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        /// <summary>
        /// The field initializer runs before the constructor body, so the folder exists when Sqlite
        /// creates bea_prod.db in it.
        /// </summary>
        private readonly string folder = NewFolder();

        public ProgramTests()
        {
            // The two scripts are joined, schema first and then data, and piped to sqlite3 as one
            // input.
            Sqlite(File.ReadAllText(Path.Combine(Root, "src/BeAUserSync/adlog.sql")) + File.ReadAllText(Path.Combine(Root, "stubs/bea_prod.sql")));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        public static string NewFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so each folder name is unique
            // and safe in a path.
            string path = Path.Combine(Path.GetTempPath(), "BeAUserSync.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static string Execute(string file, string arguments, string workingDirectory, string input = "", string dataHome = null)
        {
            var start = new ProcessStartInfo(file, arguments) { WorkingDirectory = workingDirectory, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
            // The child writes UTF-8, which matches StandardOutputEncoding, so text such as
            // "möglich" compares equal.
            start.EnvironmentVariables["LANG"] = "C.UTF-8";
            if (dataHome != null)
                start.EnvironmentVariables["XDG_DATA_HOME"] = dataHome;
            using (Process process = Process.Start(start))
            {
                // Output is read asynchronously before any input is written, so a child that fills
                // the output pipe cannot block while the test is still writing. Closing stdin
                // gives the child end-of-file.
                var output = process.StandardOutput.ReadToEndAsync();
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                // After 60 seconds the process is killed and the assertion fails with the output
                // so far; output.Result waits for the read to finish.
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
            // Each entry is split only at its first '=', so "Data Source=..." keeps its value.
            // Grouping by name and taking the last entry lets a test setting replace a default:
            // "Dataselect=2" overrides "alle", and "UserName=" gives an empty value.
            var values = new[] { "connectionstring=Data Source=" + Path.Combine(folder, "bea_prod.db"), "LDAPServer=LDAP://127.0.0.1:3890/dc=example,dc=com", "Dataselect=alle" }
                .Concat(settings).Select(s => s.Split(new[] { '=' }, 2)).GroupBy(s => s[0]).Select(g => g.Last());
            // SecurityElement.Escape escapes XML special characters such as & and < in the values.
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

        [Fact]
        public void NormalTakesTheMailFromTheDirectory()
        {
            Run("Normal");
            Assert.Equal("1|anna.albers@firma.example\n2|bernd.brandt@firma.example\n3|T300@firma.example\n4|\n5|\n6|\n", Sqlite("select Personalnr, EMail from personal;"));
            Assert.Equal("Start Abgleich\nT100 - anna.albers@firma.example\nT200 - bernd.brandt@firma.example\nT600 - kein AD-Eintrag\nEnde Abgleich\n", Sqlite("select Eintrag from adlog order by rowid;"));
        }

        [Fact]
        public void NormalWithoutUserNameEndsWithConnectionNok()
        {
            string output = Run("Normal", "", "UserName=");
            Assert.Contains("Connection NOK", output);
            Assert.Equal("2|alt@firma.example\n3|T300@firma.example\n", Sqlite("select Personalnr, EMail from personal where EMail is not null;"));
            Assert.Equal("", Sqlite("select * from adlog;"));
        }

        [Fact]
        public void ADTestPrintsTheMailForEachUserIdUntilAnEmptyLine()
        {
            string output = Run("ADTest", "T100\nT200\n\nT300\n");
            Assert.Contains("Connection OK\nUserID:\nanna.albers@firma.example\n\nUserID:\nbernd.brandt@firma.example\n", output);
            // The empty line ends the loop, so T300 after it is never looked up.
            Assert.DoesNotContain("T300", output);
        }

        [Fact]
        public void ADTestFindsNothingForFilterCharactersInTheUserId()
        {
            // The * and )( in the user ids must match literally; as wildcards, "T1*" would have
            // found T100.
            string output = Run("ADTest", "T1*\n*)(uid=T2*\n\n");
            Assert.Contains("Connection OK", output);
            Assert.DoesNotContain("@firma.example", output);
        }

        [Fact]
        public void ADTestAsksForAnEmptyPasswordAndBindsWithIt()
        {
            // With an empty Password setting the program first reads a password from stdin.
            // "password" binds successfully, while "falsch" fails with Invalid Credentials and no
            // lookup output.
            string output = Run("ADTest", "password\nT100\n\n", "Password=");
            Assert.Contains("Passwort für User:cn=read-only-admin,dc=example,dc=com", output);
            Assert.Contains("anna.albers@firma.example", output);
            output = Run("ADTest", "falsch\nT100\n\n", "Password=");
            Assert.Contains("Invalid Credentials", output);
            Assert.DoesNotContain("anna.albers@firma.example", output);
        }
    }
}
