/*
 * Holds the UI strings of one language, loaded from a file of alternating key and value lines, and
 * returns a visible placeholder for missing keys.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TorlaVia.VideoConverter
{
    static class LanguageTool
    {
        public static Dictionary<string, string> Vocabulary = new Dictionary<string, string>();
        public static void LoadLanguage(string language)
        {
            using (StreamReader sr = new StreamReader("TRANSLATIONS\\"+language))
            {
                // Cleared only after the file opens, so a missing file throws and keeps the old
                // strings, while a repeated key makes Add throw.
                Vocabulary.Clear();
                while (!sr.EndOfStream)
                {
                    Vocabulary.Add(sr.ReadLine(), sr.ReadLine());
                }
            }
        }
        public static string GetVocabular(string key)
        {
            if (Vocabulary.ContainsKey(key))
            {
                return Vocabulary[key];
            }
            else
            {
                return "[String " + key+ " not found!]";
            }
        }
    }
}
