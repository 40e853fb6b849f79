/*
 * Looks up a user's e-mail address in an LDAP directory. Connect_to_Server reads server, account
 * and authentication type from the application settings and keeps a DirectoryEntry in a field, and
 * get_mail_from_user searches beneath that entry, so it needs a prior connect. Lookup failures
 * come back as an empty string instead of an exception, and a connect failure leaves its text in
 * ErrorMessage.
 */
using System;
using System.Linq;
using System.Text;
using System.DirectoryServices;

namespace BeAUserSync
{
    namespace AD
    {
        class SHUAD
        {
            private DirectoryEntry di;

            private string ldapServer = "";
            private string userName = "";
            private string password = "";
            private string AuthType = "";
            private string filter = "";
            /// <summary>
            /// Holds the message of the last failed connect; nothing clears it.
            /// </summary>
            public string ErrorMessage = "";

            public bool Connect_to_Server()
            {
                ldapServer = BeAUserSync.Properties.Settings.Default.LDAPServer;
                userName = BeAUserSync.Properties.Settings.Default.UserName;
                password = BeAUserSync.Properties.Settings.Default.Password;
                AuthType = BeAUserSync.Properties.Settings.Default.AutheticationType;

                Console.WriteLine(ldapServer);
                Console.WriteLine(userName);

                try
                {
                    // Enum.Parse accepts a member name or a numeric string; an unknown value
                    // throws and ends in the catch below, leaving di null.
                    AuthenticationTypes iAuthType = (System.DirectoryServices.AuthenticationTypes)Enum.Parse(typeof(System.DirectoryServices.AuthenticationTypes), AuthType);
                    if (userName != "")
                    {
                        if (password == "")
                        {
                            Console.Write("Passwort für User:" + userName);
                            password = Console.ReadLine();
                        }
                        // DirectoryEntry binds lazily, so true means only that the entry was
                        // built; a wrong server or password shows up on the first search.
                        di = new DirectoryEntry(ldapServer, userName, password, iAuthType);
                        return true;
                    }
                    else
                    {
                        // Without a configured user the entry uses default credentials, yet false
                        // is returned, which stops the Normal run in Program.
                        di = new DirectoryEntry(ldapServer);
                        return false;
                    }

                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    return false;
                }

            }

            public string get_mail_from_user(string userid)
            {
                try
                {
                    string result = "";
                    DirectorySearcher ds = new DirectorySearcher(di);
                    // For attribute uid and id ab*c the filter becomes (uid=ab\2ac).
                    ds.Filter = "(" + global::BeAUserSync.Properties.Settings.Default.LoginAttribute + "=" + EscapeLdapFilterValue(userid) + ")";
                    ds.PropertiesToLoad.Add(global::BeAUserSync.Properties.Settings.Default.emailattribute);
                    SearchResult rs = ds.FindOne();
                    try
                    {
                        // A null FindOne result or an entry without the attribute throws here and
                        // yields an empty string; only the first value is returned.
                        result = rs.Properties[global::BeAUserSync.Properties.Settings.Default.emailattribute][0].ToString();
                        return result;
                    }
                    catch (Exception he)
                    {
                        return "";
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    return "";
                }
            }

            /// <summary>
            /// Replaces backslash, asterisk, parentheses and NUL with a backslash and their hex
            /// code so they match literally; null and empty input return unchanged.
            /// </summary>
            private static string EscapeLdapFilterValue(string value)
            {
                if (string.IsNullOrEmpty(value))
                    return value;
                StringBuilder sb = new StringBuilder();
                foreach (char c in value)
                {
                    switch (c)
                    {
                        case '\\': sb.Append(@"\5c"); break;
                        case '*': sb.Append(@"\2a"); break;
                        case '(': sb.Append(@"\28"); break;
                        case ')': sb.Append(@"\29"); break;
                        case '\0': sb.Append(@"\00"); break;
                        default: sb.Append(c); break;
                    }
                }
                return sb.ToString();
            }

        }
    }
}
