/*
 * A process-wide singleton holds one CommonResourceInfo, loaded from the "AwsResource" resources
 * of this assembly, and passes string, font and culture requests to it. Detail and procedure
 * messages are templates from DefinitionManager that MacroStringReplacer fills with an error
 * status value. Parts names come from DefinitionManager without changes.
 */
using System.Resources;
using System.Drawing;
using System.Reflection;

using PJAW.Definition;

namespace PJAW.Resource
{
    public class ResourceManager
    {
        #region Field

        // 共通リソース情報
        private CommonResourceInfo _resourceInfo;

        #endregion

        #region Singleton

        /// <summary>
        /// Created during type initialization; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static ResourceManager _instance = new ResourceManager();

        public static ResourceManager Instance
        {
            get
            {
                return _instance;
            }
        }

        #endregion Singleton

        #region Propertys

        /// <summary>
        /// リソース情報参照
        /// </summary>
        public CommonResourceInfo ResourceInfo
        {
            get
            {
                return _resourceInfo;
            }
        }

        #endregion

        #region Constructors

        private ResourceManager()
        {
            // GetExecutingAssembly is the assembly containing this class, so resources are looked
            // up there.
            _resourceInfo = new CommonResourceInfo("AwsResource", System.Reflection.Assembly.GetExecutingAssembly());
        }

        #endregion

        #region Methods

        public string GetString(string name)
        {
            return (_resourceInfo.GetString(name));
        }

        public string GetDetailMessage(string messageId, ProjectorInformation.ErrorStatusValue value)
        {
            string message;

            // When ReplaceMacro returns false, any partly filled output is discarded and callers
            // get an empty string instead.
            if (MacroStringReplacer.ReplaceMacro(DefinitionManager.Instance.GetDetailMessage(messageId), value, out message))
            {
                return message;
            }

            return string.Empty;
        }

        public string GetProcedureMessage(string messageId, ProjectorInformation.ErrorStatusValue value)
        {
            string message;

            // Same fallback as GetDetailMessage: a false result from ReplaceMacro gives an empty
            // string.
            if (MacroStringReplacer.ReplaceMacro(DefinitionManager.Instance.GetProcedureMessage(messageId), value, out message))
            {
                return message;
            }

            return string.Empty;
        }

        public string GetPartsName(string partsId)
        {
            return DefinitionManager.Instance.GetPartsName(partsId);
        }

        /// <summary>
        /// Localize時に利用するフォント取得
        /// </summary>
        public Font GetLocalizeFont()
        {
            return _resourceInfo.GetLocalizeFont();
        }

        /// <summary>
        /// install_pathに基づきculture情報を再設定
        /// </summary>
        /// <param name="install_path"></param>
        public void ResetCulture(string install_path)
        {
            // Changes the one shared _resourceInfo, so the change reaches every caller of
            // Instance.
            _resourceInfo.SetCulture(install_path);
        }

        #endregion

    }
}
