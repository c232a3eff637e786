using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Evritra.SimpleTapAddOns.WikipediaNS
{
    /// <summary>
    /// Reads the suggestion service's JSON replies: an array becomes an ArrayList, an object a
    /// Hashtable, a number a double, true/false a bool. A reply that is not one whole JSON value
    /// gives null.
    /// </summary>
    public static class JSON
    {
        public static object JsonDecode(string json)
        {
            try
            {
                int index = 0;
                object value = ParseValue(json, ref index);
                SkipWhiteSpace(json, ref index);
                return index == json.Length ? value : null;
            }
            catch (Exception)
            {
                // Cut-off or malformed text runs past the end or fails a parse.
                return null;
            }
        }

        private static object ParseValue(string json, ref int index)
        {
            if (Take(json, ref index, Constants.StrLeftBrace))
                return ParseObject(json, ref index);
            if (Take(json, ref index, Constants.StrLeftSquareBracket))
                return ParseArray(json, ref index);
            if (Take(json, ref index, Constants.StrDoubleQuote))
                return ParseString(json, ref index);
            if (Take(json, ref index, Constants.StrTrue))
                return true;
            if (Take(json, ref index, Constants.StrFalse))
                return false;
            if (Take(json, ref index, Constants.StrNull))
                return null;
            return ParseNumber(json, ref index);
        }

        private static Hashtable ParseObject(string json, ref int index)
        {
            Hashtable table = new Hashtable();
            if (Take(json, ref index, Constants.StrRightBrace))
                return table;
            do
            {
                if (!Take(json, ref index, Constants.StrDoubleQuote))
                    throw new FormatException();
                string name = ParseString(json, ref index);
                if (!Take(json, ref index, Constants.StrColon))
                    throw new FormatException();
                table[name] = ParseValue(json, ref index);
            }
            while (Take(json, ref index, ","));
            if (!Take(json, ref index, Constants.StrRightBrace))
                throw new FormatException();
            return table;
        }

        private static ArrayList ParseArray(string json, ref int index)
        {
            ArrayList list = new ArrayList();
            if (Take(json, ref index, Constants.StrRightSquareBracket))
                return list;
            do
            {
                list.Add(ParseValue(json, ref index));
            }
            while (Take(json, ref index, ","));
            if (!Take(json, ref index, Constants.StrRightSquareBracket))
                throw new FormatException();
            return list;
        }

        /// <summary>
        /// Reads from after the opening quote up to and past the closing one.
        /// </summary>
        private static string ParseString(string json, ref int index)
        {
            StringBuilder text = new StringBuilder();
            while (true)
            {
                char c = json[index++];
                if (c == Constants.ChrQuote)
                    return text.ToString();
                if (c != Constants.ChrSlash)
                {
                    text.Append(c);
                    continue;
                }
                c = json[index++];
                switch (c)
                {
                    case Constants.ChrQuote:
                    case Constants.ChrSlash:
                    case Constants.ChrFowardslash: text.Append(c); break;
                    case Constants.Chrb: text.Append(Constants.ChrSlashb); break;
                    case Constants.CharF: text.Append(Constants.ChrSlashf); break;
                    case Constants.Chrn: text.Append(Constants.ChrSlashn); break;
                    case Constants.Chrr: text.Append(Constants.ChrSlashr); break;
                    case Constants.CharT: text.Append(Constants.ChrSlasht); break;
                    case Constants.CharU:
                        text.Append((char)int.Parse(json.Substring(index, Constants.TotalWidth), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
                        index += Constants.TotalWidth;
                        break;
                    default: throw new FormatException();
                }
            }
        }

        private static double ParseNumber(string json, ref int index)
        {
            int start = index;
            while (index < json.Length && Constants.StrExponentialString.IndexOf(json[index]) >= 0)
                index++;
            return double.Parse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Skips white space, then steps over the token if the text goes on with it.
        /// </summary>
        private static bool Take(string json, ref int index, string token)
        {
            SkipWhiteSpace(json, ref index);
            if (string.CompareOrdinal(json, index, token, 0, token.Length) != 0)
                return false;
            index += token.Length;
            return true;
        }

        private static void SkipWhiteSpace(string json, ref int index)
        {
            while (index < json.Length && Constants.StrWhiteSpace.IndexOf(json[index]) >= 0)
                index++;
        }
    }
}
