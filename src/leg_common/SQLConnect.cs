using MySql.Data.MySqlClient;

namespace leg_common
{
    /// <summary>
    /// The database named in the master settings.
    /// </summary>
    public class SQLConnect
    {
        public string ConString;

        public SQLConnect()
        {
            MasterConfig myMasterConfig = new MasterConfig();
            MySqlConnectionStringBuilder oBuilder = new MySqlConnectionStringBuilder();
            oBuilder.Server = myMasterConfig.Server ?? "";
            oBuilder.UserID = myMasterConfig.User ?? "";
            oBuilder.Password = myMasterConfig.Password ?? "";
            oBuilder.Database = myMasterConfig.Database ?? "";
            this.ConString = oBuilder.ConnectionString;
        }

        /// <summary>
        /// Runs one statement on a connection of its own. A timeout of 0 seconds waits as long
        /// as the statement takes.
        /// </summary>
        public static void SQLExecDirect(string sQuery, int iTimeout)
        {
            using (MySqlConnection myConn = new MySqlConnection(new SQLConnect().ConString))
            {
                using (MySqlCommand mySqlCommand = new MySqlCommand(sQuery, myConn))
                {
                    mySqlCommand.CommandTimeout = iTimeout;
                    myConn.Open();
                    mySqlCommand.ExecuteNonQuery();
                }
            }
        }
    }
}
