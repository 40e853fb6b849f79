/*
 * Loads an SQL query's rows into a DataSet and writes changed rows back; Get_Tabeldata_for_Update
 * must run before Update_Tabeldata, which reuses its adapter.
 */
using System.Data;
using System.Data.SqlClient;

namespace BeAUserSync
{
    class SqlTableStore
    {
        private string Connectionstring = "";
        public System.Data.DataSet dsdaten = new System.Data.DataSet();
        private SqlDataAdapter dadaten;
        public SqlTableStore()
        {
            if (Connectionstring == "")
                Connectionstring = Get_Connectionstring();
        }

        public string Get_Connectionstring()
        {
            return BeAUserSync.Properties.Settings.Default.connectionstring;

        }

        public void Get_Tabeldata_for_Update(string Tablename, bool StoredProc = false, bool is_SQL_String = false)
        {
            dsdaten.Clear();
            dsdaten.Tables.Clear();
            // The first argument is the query text itself, and the filled table is named after it.
            dadaten = new SqlDataAdapter(Tablename, Connectionstring);
            dadaten.Fill(dsdaten, Tablename);
        }
        public void Update_Tabeldata()
        {
            // The builder attaches generated insert, update and delete commands to the adapter.
            SqlCommandBuilder cb = new SqlCommandBuilder(dadaten);
            dadaten.Update(dsdaten, dsdaten.Tables[0].TableName);
        }


    }
}
