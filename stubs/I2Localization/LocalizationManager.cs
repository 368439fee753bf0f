// Stand-in for I2 Localization (I2.Loc): translations read from Resources/I2Languages.csv beside
// the build, one "Key,English" line a term; an unknown term gives an empty string.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        public static string GetTranslation(string term)
        {
            if (terms == null)
            {
                var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv")).Skip(1);
                terms = lines.Select(line => line.Split(new[] { ',' }, 2)).ToDictionary(p => p[0], p => p[1]);
            }
            return terms.TryGetValue(term, out var text) ? text : "";
        }
    }
}
