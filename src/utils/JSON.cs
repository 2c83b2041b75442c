/*
 * Recursive-descent JSON reader. Parse skips leading whitespace and reads one value through
 * ParseValue, which picks the object, array, string, number or literal reader by the first
 * character; Parse then rejects any non-blank text that follows. Every reader shares the text and
 * a ref position: it starts on its own first character and leaves the position just past what it
 * consumed, so the caller carries on from there. SkipSpace also serves as the end-of-text check
 * before any character is read. Numbers and literals are kept as unquoted text, and errors are
 * FormatExceptions that carry the character offset.
 */
using System;
using System.Globalization;
using System.Text;

namespace utils
{
    /// <summary>Reads JSON text into a tree of JSONNode.</summary>
    public static class JSON
    {
        /// <summary>
        /// Parses standard JSON (raw control characters inside strings are let through). Empty or
        /// blank text gives a null node; malformed text throws FormatException.
        /// </summary>
        public static JSONNode Parse(string text)
        {
            int pos = 0;
            if (text == null || !SkipSpace(text, ref pos))
            {
                // A null text is handled the same way as blank text.
                return JSONData.Null;
            }
            var node = ParseValue(text, ref pos);
            if (SkipSpace(text, ref pos))
            {
                throw Error(pos, "unexpected text after the value");
            }
            return node;
        }

        private static JSONNode ParseValue(string text, ref int pos)
        {
            if (!SkipSpace(text, ref pos))
            {
                throw Error(pos, "a value is missing");
            }
            // SkipSpace returned true, so pos is in range here.
            var c = text[pos];
            switch (c)
            {
                case '{':
                    return ParseObject(text, ref pos);
                case '[':
                    return ParseArray(text, ref pos);
                case '"':
                    return new JSONData(ParseString(text, ref pos));
                // Only the first letter is checked here, and ParseLiteral compares the whole word,
                // so text such as 'nul' throws.
                case 't':
                    return ParseLiteral(text, ref pos, "true");
                case 'f':
                    return ParseLiteral(text, ref pos, "false");
                case 'n':
                    ParseLiteral(text, ref pos, "null");
                    // The null literal maps to the shared JSONData.Null, so the result compares
                    // equal to null.
                    return JSONData.Null;
            }
            // A leading '+' or '.' does not start a JSON number, so it falls through to the error
            // below.
            if (c == '-' || (c >= '0' && c <= '9'))
            {
                return ParseNumber(text, ref pos);
            }
            throw Error(pos, "unexpected character '" + c + "'");
        }

        private static JSONClass ParseObject(string text, ref int pos)
        {
            var obj = new JSONClass();
            pos++;
            // An immediate '}' makes an empty object; if the text ends here instead, the key check
            // below reports it.
            if (SkipSpace(text, ref pos) && text[pos] == '}')
            {
                pos++;
                return obj;
            }
            while (true)
            {
                if (!SkipSpace(text, ref pos) || text[pos] != '"')
                {
                    throw Error(pos, "a key string is expected");
                }
                var key = ParseString(text, ref pos);
                if (!SkipSpace(text, ref pos) || text[pos] != ':')
                {
                    throw Error(pos, "':' is expected");
                }
                pos++;
                // A repeated key replaces the earlier value through JSONClass.Add.
                obj.Add(key, ParseValue(text, ref pos));
                if (!SkipSpace(text, ref pos))
                {
                    throw Error(pos, "'}' is missing");
                }
                // pos moves past the separator before it is checked, which is why pos - 1 is used
                // below; a trailing comma, as in {"a":1,}, then fails at the key check.
                if (text[pos++] == '}')
                {
                    return obj;
                }
                if (text[pos - 1] != ',')
                {
                    throw Error(pos - 1, "',' or '}' is expected");
                }
            }
        }

        private static JSONArray ParseArray(string text, ref int pos)
        {
            var arr = new JSONArray();
            pos++;
            if (SkipSpace(text, ref pos) && text[pos] == ']')
            {
                pos++;
                return arr;
            }
            while (true)
            {
                // ParseValue does its own whitespace skip, so the trailing comma in [1,] fails on
                // the unexpected ']'.
                arr.Add(ParseValue(text, ref pos));
                if (!SkipSpace(text, ref pos))
                {
                    throw Error(pos, "']' is missing");
                }
                if (text[pos++] == ']')
                {
                    return arr;
                }
                if (text[pos - 1] != ',')
                {
                    throw Error(pos - 1, "',' or ']' is expected");
                }
            }
        }

        /// <summary>
        /// Entered on the opening quote and left just past the closing one; characters other than a
        /// quote or a backslash are copied unchanged.
        /// </summary>
        private static string ParseString(string text, ref int pos)
        {
            var sb = new StringBuilder();
            pos++;
            while (pos < text.Length)
            {
                var c = text[pos++];
                if (c == '"')
                {
                    return sb.ToString();
                }
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                // A backslash as the last character breaks out to the not-closed error.
                if (pos >= text.Length)
                {
                    break;
                }
                c = text[pos++];
                switch (c)
                {
                    case '"':
                    case '\\':
                    case '/':
                        sb.Append(c);
                        break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        if (pos + 4 > text.Length || !int.TryParse(text.AsSpan(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                        {
                            throw Error(pos, "\\u needs four hex digits");
                        }
                        sb.Append((char)code);
                        pos += 4;
                        break;
                    default:
                        throw Error(pos - 1, "unknown escape '\\" + c + "'");
                }
            }
            throw Error(pos, "a string is not closed");
        }

        /// <summary>
        /// Follows the JSON number grammar: an optional minus, then a single 0 or a run of digits,
        /// an optional fraction and an optional exponent. -012 reads as -0 and leaves 12 behind,
        /// which the caller then rejects.
        /// </summary>
        private static JSONData ParseNumber(string text, ref int pos)
        {
            int start = pos;
            // ParseValue calls this only on '-' or a digit.
            if (text[pos] == '-')
            {
                pos++;
            }
            if (pos < text.Length && text[pos] == '0')
            {
                pos++;
            }
            else if (SkipDigits(text, ref pos) == 0)
            {
                // A lone '-' with no digits after it ends up here.
                throw Error(pos, "a digit is expected");
            }
            if (pos < text.Length && text[pos] == '.')
            {
                pos++;
                if (SkipDigits(text, ref pos) == 0)
                {
                    throw Error(pos, "a digit is expected after '.'");
                }
            }
            if (pos < text.Length && (text[pos] == 'e' || text[pos] == 'E'))
            {
                pos++;
                if (pos < text.Length && (text[pos] == '+' || text[pos] == '-'))
                {
                    pos++;
                }
                if (SkipDigits(text, ref pos) == 0)
                {
                    throw Error(pos, "a digit is expected in the exponent");
                }
            }
            // The text is kept verbatim, e.g. 1.50e+3, so it is written back unchanged.
            return new JSONData(text.Substring(start, pos - start), false);
        }

        private static JSONData ParseLiteral(string text, ref int pos, string literal)
        {
            // When the text ends early, fewer characters compare and the lengths differ, so 'tru'
            // at the end throws instead of reading out of range; 'truex' matches here, and the
            // caller rejects the 'x'.
            if (string.CompareOrdinal(text, pos, literal, 0, literal.Length) != 0)
            {
                throw Error(pos, "unknown literal");
            }
            pos += literal.Length;
            return new JSONData(literal, false);
        }

        private static int SkipDigits(string text, ref int pos)
        {
            int start = pos;
            while (pos < text.Length && text[pos] >= '0' && text[pos] <= '9')
            {
                pos++;
            }
            // Returns how many digits were skipped, so zero means none were there.
            return pos - start;
        }

        /// <summary>Skips JSON whitespace; false at the end of the text.</summary>
        private static bool SkipSpace(string text, ref int pos)
        {
            // Only the four JSON whitespace characters count; other Unicode spaces are reported as
            // unexpected characters.
            while (pos < text.Length && (text[pos] == ' ' || text[pos] == '\t' || text[pos] == '\n' || text[pos] == '\r'))
            {
                pos++;
            }
            return pos < text.Length;
        }

        private static FormatException Error(int pos, string message)
        {
            // pos is the zero-based character offset into the text.
            return new FormatException("JSON: " + message + " at " + pos);
        }
    }
}
