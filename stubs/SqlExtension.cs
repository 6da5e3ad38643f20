// Stand-in for the maker's MyLibrary SQL string extensions, which are not here: an extra WHERE text
// joins the statement's conditions, an ORDER given replaces its ORDER BY, an extra SELECT or SET
// text joins the statement's list; empty strings leave the statement as it is.
using System.Text.RegularExpressions;

namespace MyLibrary
{
    public static class SqlExtension
    {
        private const string OrderBy = @"\bORDER\s+BY\b";

        public static string SelectExtension(this string pSQL, string pSELECT, string pWHERE, string pORDER)
        {
            string vSQL = JoinList(pSQL, pSELECT);
            if (!string.IsNullOrWhiteSpace(pORDER))
                vSQL = vSQL.Substring(0, Find(vSQL, OrderBy)) + "ORDER BY " + pORDER + "\n";
            return InsertBefore(vSQL, OrderBy, pWHERE);
        }

        public static string DeleteSqlExtension(this string pSQL, string pWHERE)
        {
            return InsertBefore(pSQL, @"\z", pWHERE);
        }

        public static string UpdateSqlExtension(this string pSQL, string pSET, string pWHERE)
        {
            return InsertBefore(JoinList(pSQL, pSET), @"\z", pWHERE);
        }

        private static string JoinList(string pSQL, string pItems)
        {
            return string.IsNullOrWhiteSpace(pItems) ? pSQL : InsertBefore(pSQL, @"\bFROM\b", ", " + pItems);
        }

        private static string InsertBefore(string pSQL, string pPattern, string pText)
        {
            if (string.IsNullOrWhiteSpace(pText)) return pSQL;
            return pSQL.Insert(Find(pSQL, pPattern), pText + "\n");
        }

        private static int Find(string pSQL, string pPattern)
        {
            return Regex.Match(pSQL, pPattern + @"|\z", RegexOptions.IgnoreCase).Index;
        }
    }
}
