/*
 * The strings of one resource set of an assembly ("<baseName>.resources" and its satellite
 * cultures), the font that localized text is drawn with, and the culture chosen for an install.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace PJAW.Resource
{
    public class CommonResourceInfo
    {
        /// <summary>File of an install folder that holds the culture name (e.g. "ja-JP").</summary>
        public const string CultureFileName = "culture.txt";

        private readonly System.Resources.ResourceManager _resources;

        public CommonResourceInfo(string baseName, Assembly assembly)
        {
            string name = assembly.GetManifestResourceNames().First(n => n.EndsWith("." + baseName + ".resources"));
            _resources = new System.Resources.ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly);
        }

        /// <summary>The string in the current UI culture; "" when the name is unknown.</summary>
        public string GetString(string name)
        {
            return (name == null ? null : _resources.GetString(name)) ?? string.Empty;
        }

        public Font GetLocalizeFont()
        {
            return new Font(GetString("LocalizeFontName"), float.Parse(GetString("LocalizeFontSize"), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Takes the culture named in the install folder's culture file, or the machine's when
        /// there is none, for this thread and for threads started later.
        /// </summary>
        public void SetCulture(string install_path)
        {
            string file = Path.Combine(install_path ?? string.Empty, CultureFileName);
            var culture = File.Exists(file) ? new CultureInfo(File.ReadAllText(file).Trim()) : CultureInfo.InstalledUICulture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
