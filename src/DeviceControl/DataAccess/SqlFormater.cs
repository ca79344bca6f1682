/*
 * Escapes text for SQL: single quotes are doubled, and slashes, brackets, %, &, _ and parentheses
 * get a slash prefix.
 */
namespace DeviceControl.DataAccess
{
    class SqlFormater
    {
        public static string FormatParam(string param)
        {
            // Slash goes first so later prefixes stay single: "a_b" becomes "a/_b".
            return param.Replace("/", "//").Replace("'", "''").Replace("[", "/[")
                        .Replace("]", "/]").Replace("%", "/%").Replace("&", "/&").Replace("_", "/_")
                        .Replace("(", "/(").Replace(")", "/)");
        }
    }
}
