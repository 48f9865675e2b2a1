/*
 * Where the main server keeps its files, and the mode it runs in. The folders default to ones
 * beside the program; the program's start may point them elsewhere.
 */
using System;
using System.IO;

namespace PJAW
{
    /// <summary>Normal polls devices; Record also saves what was read; Demo replays it.</summary>
    public enum ApplicationMode { Normal, Record, Demo }

    public static class ApplicationInfo
    {
        public static ApplicationMode Mode { get; set; } = ApplicationMode.Normal;
        public static string DataFolderPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        public static string DefinitionsFileFolder { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Definitions");
        public static string InitSettingFileFolder { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InitSetting");
        public static string ProjectorTreeFile => Path.Combine(DataFolderPath, "projector_tree.xml");
    }
}
