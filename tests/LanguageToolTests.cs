/*
 * Collects every literal key passed to GetVocabular in the program's source and checks that each
 * shipped language resolves all of them after loading English and then that language.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TorlaVia.VideoConverter.Tests
{
    public class LanguageToolTests
    {
        [Theory]
        [InlineData("English")]
        [InlineData("Deutsch")]
        public void ShippedLanguageHoldsEveryKeyTheProgramAsksFor(string language)
        {
            WorkingDirectory.Enter();
            string[] keys = Directory.GetFiles(WorkingDirectory.Source, "*.cs", SearchOption.AllDirectories)
                .SelectMany(file => Regex.Matches(File.ReadAllText(file), "GetVocabular\\(\"(\\w+)\"\\)"))
                .Select(match => match.Groups[1].Value).Distinct().ToArray();
            // Pinning the count makes a new key, or a call the pattern misses, fail here.
            Assert.Equal(34, keys.Length);

            // As MainWindow starts: English first, then the saved choice.
            LanguageTool.LoadLanguage("English");
            LanguageTool.LoadLanguage(language);

            foreach (string key in keys)
            {
                Assert.False(string.IsNullOrWhiteSpace(LanguageTool.GetVocabular(key)), key);
                Assert.DoesNotContain("not found!]", LanguageTool.GetVocabular(key));
            }
            // An unknown key yields a marker string instead of throwing; the loop's "not found!]"
            // check depends on this.
            Assert.Equal("[String _Unknown not found!]", LanguageTool.GetVocabular("_Unknown"));
        }
    }
}
