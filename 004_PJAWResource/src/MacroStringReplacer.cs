/*
 * Fills the %NAME% macros of a message template with the values of an error status.
 */
using System.Text;
using PJAW.ProjectorInformation;

namespace PJAW.Resource
{
    public static class MacroStringReplacer
    {
        /// <summary>
        /// Replaces each %NAME% of the template; "%%" stands for one '%'. False when a macro has
        /// no value or is not closed.
        /// </summary>
        public static bool ReplaceMacro(string template, ErrorStatusValue value, out string result)
        {
            var sb = new StringBuilder();
            result = null;
            template = template ?? string.Empty;
            for (int i = 0; i < template.Length; i++)
            {
                if (template[i] != '%')
                {
                    sb.Append(template[i]);
                    continue;
                }
                int end = template.IndexOf('%', i + 1);
                if (end < 0)
                    return false;
                string name = template.Substring(i + 1, end - i - 1), text;
                if (name.Length == 0)
                    text = "%";
                else if (value == null || !value.Values.TryGetValue(name, out text))
                    return false;
                sb.Append(text);
                i = end;
            }
            result = sb.ToString();
            return true;
        }
    }
}
