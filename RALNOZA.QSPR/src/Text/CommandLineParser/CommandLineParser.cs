/*
 * Turns a command line into a map from lowercase switch names to values. The text is split at each
 * " -", the first word of each piece becomes the key, and the remaining words become the value. A
 * switch with no words gets "True", and a repeated switch collects its values in an ArrayList. The
 * map is kept in a field, so the indexer and GetValueAsString read the result of the most recent
 * parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RALNOZA.QSPR.Text.CommandLineParser
{
    public class CommandLineParser
    {
        /// <summary>
        /// Replaced on every parse and null until the first one. Values are either a string or an
        /// ArrayList of strings.
        /// </summary>
        Dictionary<string, object> commandMap;

        public Dictionary<string, object> ParseCommandLineArgument(string commandLine)
        {
            try
            {
                // Adding the leading space lets a switch at the very start match the " -"
                // separator.
                if (!commandLine.StartsWith(" "))
                {
                    commandLine = " " + commandLine;
                }
                string[] switchSeparator = new string[1] { " -" };
                char[] wordSeparator = new char[1] { ' ' };
                commandMap = new Dictionary<string, object>();
                string[] commandLineArguments = commandLine.Split(switchSeparator, StringSplitOptions.None);
                // Piece 0 is the text before the first switch and is ignored. For "-in a.txt -v
                // -in b.txt", the pieces after it are "in a.txt", "v" and "in b.txt". A value word
                // that begins with "-" after a space starts a new switch.
                for (int i = 1; i < commandLineArguments.Length; i++)
                {
                    string[] words = commandLineArguments[i].Split(wordSeparator, StringSplitOptions.None);
                    string keyword = "";
                    string parameter = "";
                    for (int j = 0; j < words.Length; j++)
                    {
                        if (j == 0)
                        {
                            // Only the key is lowercased. Parameter words keep their case.
                            keyword = words[j].Trim().ToLower();
                        }
                        else
                        {
                            if (parameter.Length > 0)
                            {
                                parameter += " ";
                            }
                            parameter += words[j].Trim();
                        }
                    }

                    if (parameter.Length <= 0)
                    {
                        parameter = "True";
                    }

                    // In the example, the second "in" turns "a.txt" into the ArrayList
                    // ["a.txt","b.txt"]; a third "in" appends to that same list.
                    if (commandMap.ContainsKey(keyword) == true)
                    {
                        //If keyword is already present in the command Map then convert the value as Array and concat the value

                        ArrayList values;
                        if (commandMap[keyword] is string)
                        {
                            values = new ArrayList();
                            values.Add(commandMap[keyword]);
                        }
                        else
                        {
                            values = (ArrayList)commandMap[keyword];
                        }
                        values.Add(parameter);
                        commandMap.Remove(keyword);
                        commandMap.Add(keyword, values);
                    }
                    else
                    {
                        commandMap.Add(keyword, parameter);
                    }
                }
                return commandMap;
            }
            catch (Exception er)
            {
                Console.WriteLine("Parser.Parser.ParseCommandLineArgument(string) causing exception");
                throw er;
            }
        }

        public Dictionary<string, object> ParseCommandLineArgument(string[] command)
        {
            try
            {

                // The array is joined with spaces and the trailing space is trimmed. Any quoting
                // of the original arguments is lost.
                String argCommand = StringUtils.ConvertTostring(command).TrimEnd();
                return ParseCommandLineArgument(argCommand);
            }
            catch (Exception er)
            {
                Console.WriteLine("Parser.Parser.ParseCommandLineArgument(string []) causing exception");
                throw er;
            }
        }

        public object this[string param]
        {
            // Keys are stored lowercase, so lookups must use lowercase. An unknown key throws
            // KeyNotFoundException from Dictionary.
            get { return commandMap == null ? null : commandMap[param]; }
        }

        public string GetValueAsString(string keyword)
        {
            string returnValue = "";
            // Returns "" when the switch is absent or was repeated, because a repeated switch
            // holds an ArrayList rather than a string.
            if (commandMap.ContainsKey(keyword) == true && commandMap[keyword] is string)
            {
                returnValue = Convert.ToString(commandMap[keyword]);
            }
            return returnValue;
        }
    }
}
