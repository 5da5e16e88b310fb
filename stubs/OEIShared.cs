// Stand-in for the toolset's shared library (OEIShared): resource names, types, folders and
// localized strings, with only the members that the plug-in calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace OEIShared.Utils
{
    /// <summary>
    /// A resource name, as the file name of a resource without its extension.
    /// </summary>
    public class OEIResRef
    {
        private string sValue;

        public OEIResRef(string sValue)
        {
            this.sValue = sValue;
        }

        public override string ToString()
        {
            return this.sValue;
        }
    }

    /// <summary>
    /// Numbers the resource types by file extension, in the order they are first asked for.
    /// </summary>
    public static class BWResourceTypes
    {
        private static List<string> lExtensions = new List<string>();

        public static ushort GetResourceType(string sExtension)
        {
            string sLower = sExtension.ToLowerInvariant();
            int iType = lExtensions.IndexOf(sLower);
            if (iType < 0)
            {
                lExtensions.Add(sLower);
                iType = lExtensions.Count - 1;
            }
            return (ushort)iType;
        }

        internal static string GetExtension(ushort iType)
        {
            return lExtensions[iType];
        }
    }

    public static class BWLanguages
    {
        public enum BWLanguage { English }

        public enum Gender { Male, Female }

        public static BWLanguage CurrentLanguage = BWLanguage.English;
    }

    /// <summary>
    /// A string held per language and gender. ToString gives the current language's male form.
    /// </summary>
    public class OEIExoLocString
    {
        private Dictionary<string, string> dStrings = new Dictionary<string, string>();

        public void SetString(string sText, BWLanguages.BWLanguage eLanguage, BWLanguages.Gender eGender)
        {
            this.dStrings[eLanguage + "/" + eGender] = sText;
        }

        public override string ToString()
        {
            string sText;
            return this.dStrings.TryGetValue(BWLanguages.CurrentLanguage + "/" + BWLanguages.Gender.Male, out sText) ? sText : "";
        }
    }
}

namespace OEIShared.IO
{
    using OEIShared.Utils;

    /// <summary>
    /// A resource of a repository. ToString gives its name.
    /// </summary>
    public interface IResourceEntry
    {
    }

    /// <summary>
    /// A resource that is the file &lt;resref&gt;.&lt;extension&gt; in a repository's folder.
    /// </summary>
    public class DirectoryResourceEntry : IResourceEntry
    {
        private OEIResRef oResRef;

        public DirectoryResourceEntry(OEIResRef oResRef)
        {
            this.oResRef = oResRef;
        }

        public override string ToString()
        {
            return this.oResRef.ToString();
        }
    }

    /// <summary>
    /// A repository that is a folder on disk.
    /// </summary>
    public class DirectoryResourceRepository
    {
        public DirectoryResourceRepository(string sDirectoryName)
        {
            this.DirectoryName = sDirectoryName;
        }

        public string DirectoryName { get; private set; }

        /// <summary>
        /// Makes the resource's file when it is missing, and returns the resource.
        /// </summary>
        public IResourceEntry CreateResource(OEIResRef oResRef, ushort iType)
        {
            string sFile = this.GetFileName(oResRef, iType);
            if (!File.Exists(sFile))
            {
                File.WriteAllText(sFile, "");
            }
            return new DirectoryResourceEntry(oResRef);
        }

        /// <summary>
        /// The resource whose file is in the folder, else null.
        /// </summary>
        public IResourceEntry FindResource(OEIResRef oResRef, ushort iType)
        {
            return File.Exists(this.GetFileName(oResRef, iType)) ? new DirectoryResourceEntry(oResRef) : null;
        }

        private string GetFileName(OEIResRef oResRef, ushort iType)
        {
            return Path.Combine(this.DirectoryName, oResRef + "." + BWResourceTypes.GetExtension(iType));
        }
    }
}
