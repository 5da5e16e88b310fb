/*
 * Holds the database connection and campaign-level settings of leg_master.ini, which ConfigFile
 * locates; a field is null when its key is missing.
 */
namespace leg_common
{
    /// <summary>
    /// The settings of the family's master configurator, from leg_master.ini.
    /// </summary>
    public class MasterConfig
    {
        /// <summary>
        /// SQLConnect replaces a null Server, User, Password or Database with an empty string.
        /// </summary>
        public string Server;
        public string User;
        public string Password;
        public string Database;
        public string CampaignLevel;

        public MasterConfig()
        {
            ConfigFile myFile = new ConfigFile("leg_master");
            this.Server = myFile.Get("SERVER");
            this.User = myFile.Get("USER");
            this.Password = myFile.Get("PASSWORD");
            this.Database = myFile.Get("DATABASE");
            this.CampaignLevel = myFile.Get("CAMPAIGNLEVEL");
        }
    }
}
