namespace Legends_Info_Plugin
{
    public static class PluginInfo
    {
        /// <summary>
        /// The plug-in's version, as set in its project file, as "Major.Minor".
        /// </summary>
        public static string GetPluginVersionMajMin()
        {
            System.Version oVersion = typeof(PluginInfo).Assembly.GetName().Version;
            return oVersion.Major + "." + oVersion.Minor;
        }
    }
}
