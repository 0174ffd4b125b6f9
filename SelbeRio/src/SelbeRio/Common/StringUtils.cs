using System;
using System.Collections.Generic;
using System.Text;

namespace SelbeRio.Common
{
    public static class StringUtils
    {
        public static string Base64Decode(string encoded)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
        }

        /// <summary>
        /// Splits the text at newline, then packs each part's words into lines of at most maxChars; a longer word
        /// keeps a line of its own.
        /// </summary>
        public static List<string> WordWrap(string text, int maxChars, string newline)
        {
            var lines = new List<string>();
            foreach (string paragraph in text.Split(newline))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    if (line.Length > 0 && line.Length + 1 + word.Length > maxChars)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = line.Length > 0 ? line + " " + word : word;
                    }
                }
                lines.Add(line);
            }
            return lines;
        }
    }
}
