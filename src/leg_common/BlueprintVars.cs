using NWN2Toolset.NWN2.Data.Blueprints;

namespace leg_common
{
    /// <summary>
    /// A blueprint's local variables by name and type ("String" or "Integer"). sBlueprintType is
    /// the blueprint's kind: creatures are "NPC".
    /// </summary>
    public static class BlueprintVars
    {
        /// <summary>
        /// The variable's value, or "" when the blueprint has none.
        /// </summary>
        public static string GetBluePrintVariable(NWN2CreatureBlueprint oBlueprint, string sName, string sType, string sBlueprintType)
        {
            NWN2ScriptVariable oVariable = FindVariable(oBlueprint, sName, sType);
            return (oVariable == null) ? "" : oVariable.Value;
        }

        /// <summary>
        /// Sets the variable, adding it when the blueprint has none.
        /// </summary>
        public static void UpdateBluePrintVariable(NWN2CreatureBlueprint oBlueprint, string sName, string sType, string sValue, string sBlueprintType)
        {
            NWN2ScriptVariable oVariable = FindVariable(oBlueprint, sName, sType);
            if (oVariable == null)
            {
                oVariable = new NWN2ScriptVariable();
                oVariable.Name = sName;
                oVariable.VariableType = sType;
                oBlueprint.Variables.Add(oVariable);
            }
            oVariable.Value = sValue;
        }

        private static NWN2ScriptVariable FindVariable(NWN2CreatureBlueprint oBlueprint, string sName, string sType)
        {
            return oBlueprint.Variables.Find(delegate(NWN2ScriptVariable oVariable) { return oVariable.Name == sName && oVariable.VariableType == sType; });
        }
    }
}
