/*
 * Holds three values of leg_info.ini, which ConfigFile locates; a field is null when its key is
 * missing.
 */
namespace leg_common
{
    /// <summary>
    /// The plug-in's own settings, from leg_info.ini.
    /// </summary>
    public class InfoConfig
    {
        public string Version;
        public string InfoDBPrefix;
        public string CrierCount;

        public InfoConfig()
        {
            // The file is read only once, at construction.
            ConfigFile myFile = new ConfigFile("leg_info");
            this.Version = myFile.Get("VERSION");
            this.InfoDBPrefix = myFile.Get("DBINFOTPREFIX");
            this.CrierCount = myFile.Get("CRIERCOUNT");
        }
    }
}
