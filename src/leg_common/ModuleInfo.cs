/*
 * Gives the open module's tag, read through NWN2ToolsetMainForm.App.
 */
using NWN2Toolset;

namespace leg_common
{
    public static class ModuleInfo
    {
        public static string GetModuleTag()
        {
            return NWN2ToolsetMainForm.App.Module.Tag;
        }
    }
}
