/*
 * Prints key/description pairs and other text to the console. Text is word-wrapped at the console
 * window width, and continuation lines are indented so they line up under the start of the first
 * line's text.
 */
using System;
using System.Linq;

namespace FwUpdateCmd
{
    /// <summary>
    /// The utilities of FwUpdateCmd.
    /// </summary>
    internal static class CmdUtilities
    {
        public static void WriteDescription(string key, string description, int? keyFieldWidth = null)
        {
            // By default the key gets one trailing space. For example, key "list" gives width 5,
            // and the indentation becomes 5 + 2 = 7.
            int width = keyFieldWidth ?? key.Length + 1;
            Console.Write("{0," + -width + "}{1}", key, "- ");
            int indentation = width + "- ".Length;
            WriteWrappedLine(description, indentation);
        }

        public static void WriteWrappedLine(string message, int indentation = 0)
        {
            int maxWidth = Console.WindowWidth - indentation - 1;
            var words = message.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var lines = words.Skip(1).Aggregate(words.Take(1).ToList(), (list, word) =>
            {
                // Greedy wrap: a word starts a new line once the current line plus the word would
                // reach maxWidth. The joining space is not counted.
                if (list.Last().Length + word.Length >= maxWidth)
                {
                    list.Add(word);
                }
                else
                {
                    list[list.Count - 1] += " " + word;
                }

                return list;
            });

            Console.WriteLine(lines.FirstOrDefault());
            var indentFormatString = "{0," + indentation + "}{1}";
            foreach (string line in lines.Skip(1))
            {
                // The null argument is padded out to indentation spaces, so each wrapped line
                // starts in the same column as the first line's text.
                Console.WriteLine(indentFormatString, null, line);
            }
        }
    }
}
