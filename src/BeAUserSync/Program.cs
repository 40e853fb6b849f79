/*
 * Syncs the EMail column of active staff rows and logs each change. Main builds the staff query
 * from the Dataselect setting, then acts on the first argument: ADTest runs an interactive lookup
 * loop, NoAD derives addresses from TGNummer, and Normal fetches them through SHUAD. Both update
 * modes keep one order: load the log table, add a start entry, load and edit the staff rows, save
 * them, add an end entry, then save the log. Log entries stay in memory until that last save.
 */
using System;
using System.Linq;

namespace BeAUserSync
{
    class Program
    {
        private const string CONFIG_ITEM_DIRECTORY = @"ConfigurationItems\";
        private const string AD_CONFIGURATION_ITEM_NAME = "ActiveDirectory";

        private static SqlTableStore database = new SqlTableStore();
        private static SqlTableStore adlog = new SqlTableStore();
        private static string dataselect = "";
        private string s = "";
        static void Main(string[] args)
        {
            dataselect = BeAUserSync.Properties.Settings.Default.Dataselect;
            int top;
            // A numeric setting caps the rows, e.g. "2" gives Select top 2; any other value falls
            // back to the full query and is not used as query text.
            if (int.TryParse(dataselect, out top))
            {
                dataselect = @"Select top " + top + " Personalnr, TGNummer, EMail from personal where aktiv=1 and isnull(tgnummer,'')<>''";
            }
            else
            {
                dataselect = "Select Personalnr, TGNummer, EMail from personal where aktiv = 1 and isnull(tgnummer,'')<>''";
            }
            Console.WriteLine(dataselect);



            string cmd = "";
            // With no argument only the query is printed and nothing is synced.
            if (args.Length == 0)
            {
            }
            else
            {
                cmd=args[0];
                // Unknown arguments print the usage and wait for Enter before exiting.
                if ((cmd != "ADTest") && (cmd != "NoAD")&& (cmd != "Normal"))
                {
                    Console.WriteLine("Fehlerhafte Argumente - möglich sind:");
                    Console.WriteLine("ADTest - Kommandozeilen-Test für AD-Zugriffe");
                    Console.WriteLine("NoAD - DB-Update ohne AD - Email aus TGNummer und @firma.example");
                    Console.WriteLine("Normal - E-Mail-Bezug aus AD");
                    Console.ReadLine();
                    return;
                }

                switch (cmd)
                {
                    case "ADTest":
                        AD.SHUAD ad = new AD.SHUAD();
                        if (ad.Connect_to_Server())
                        {
                            Console.WriteLine("Connection OK");
                        }
                        else
                        {
                            Console.WriteLine("Connection NOK");
                            Console.WriteLine(ad.ErrorMessage);
                        }

                        string userid = "";
                        Console.WriteLine("UserID:");
                        userid = Console.ReadLine();
                        // An empty line ends the loop; after an exception the next line read
                        // becomes the new id without a prompt.
                        while (userid != "")
                        {
                            try
                            {
                                Console.WriteLine(ad.get_mail_from_user(userid));
                                Console.WriteLine("");
                                Console.WriteLine("UserID:");
                                userid = Console.ReadLine();
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message);
                                userid = "";
                                userid = Console.ReadLine();
                            }
                        }
                        break;
                    case "NoAD":
                        // The log table must be loaded before Log_Insert, which adds rows to its
                        // first table; its rows matter here only as the column layout.
                        adlog.Get_Tabeldata_for_Update("Select * from adlog where id=-1");
                        Log_Insert("Start Abgleich");
                        
                        database.Get_Tabeldata_for_Update(dataselect);
                        foreach (System.Data.DataRow daten in database.dsdaten.Tables[0].Rows)
                        {
                            string mail = "";
                            // The address is TGNummer plus a fixed domain suffix; the lowercase
                            // column names still resolve because DataRow lookup falls back to a
                            // case-insensitive match.
                            mail = daten["tgnummer"].ToString() + "@firma.example";
                            // A DBNull email reads as an empty string, so such rows are always
                            // updated.
                            if ((mail != "") && (mail != daten["email"].ToString()))
                            {
                                daten["email"] = mail;
                                Log_Insert(daten["tgnummer"].ToString() + " - " + mail);
                            }

                        }
                        
                        database.Update_Tabeldata();
                        Log_Insert("Ende Abgleich");

                        adlog.Update_Tabeldata();
                        break;
                    default:
                        AD.SHUAD adn = new AD.SHUAD();
                        // A false result, including a connect without a configured user, ends the
                        // run before any table is touched.
                        if (!adn.Connect_to_Server())
                        {
                            Console.WriteLine("Connection NOK");
                            return;
                        }
                        adlog.Get_Tabeldata_for_Update("Select * from adlog where id=-1");
                        Log_Insert("Start Abgleich");

                        database.Get_Tabeldata_for_Update(dataselect);

                        foreach (System.Data.DataRow daten in database.dsdaten.Tables[0].Rows)
                        {
                            string mail = "";
                            Console.WriteLine(daten["tgnummer"]);
                            mail = adn.get_mail_from_user(daten["tgnummer"].ToString());
                            if ((mail != "") && (mail != daten["email"].ToString()))
                            {
                                daten["email"] = mail;
                                Log_Insert(daten["tgnummer"].ToString() + " - " + mail);
                            }
                            else
                            {
                                // Rows whose address already matches are left alone and not
                                // logged; only missing directory entries get a log line.
                                if (mail == "")
                                {
                                    Log_Insert(daten["tgnummer"].ToString() + " - kein AD-Eintrag");
                                }
                            }

                        }

                        // All row edits reach the database in this one call; if it throws, the log
                        // rows are never saved.
                        database.Update_Tabeldata();
                        Log_Insert("Ende Abgleich");

                        adlog.Update_Tabeldata();

                        break;
                }



            }
        }

        private static void Log_Insert(string logentry)
        {
            // Adds an in-memory row with the text and local time; adlog must be filled first,
            // otherwise Tables[0] does not exist.
            System.Data.DataRow log = adlog.dsdaten.Tables[0].NewRow();
            log["Eintrag"] = logentry;
            log["Zeit"]=DateTime.Now;
            adlog.dsdaten.Tables[0].Rows.Add(log);
        }



    }
}
