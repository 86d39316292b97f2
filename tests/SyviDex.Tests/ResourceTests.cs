/*
 * Scans the app's source tree for names that code and markup reference, namely resource keys,
 * x:Uid strings and packaged asset paths, and fails with a list of each one that has no definition
 * or file. The tests use regular expressions on raw file text, so commented-out references count
 * too and references built at run time are not seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SyviDex.Tests
{
    /// <summary>
    /// Reads the app's own files: every resource the code and markup name must exist.
    /// </summary>
    public class ResourceTests
    {
        /// <summary>
        /// Found once, when the class is first used, by walking up from the test's output folder.
        /// </summary>
        private static readonly string Src = FindSrc();

        private static string FindSrc()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Stops at the first ancestor that holds src/SyviDex.csproj.
            while (!File.Exists(Path.Combine(dir.FullName, "src", "SyviDex.csproj")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "src");
        }

        private static IEnumerable<string> Files(string pattern)
        {
            // Leaves out paths under obj and bin folders so build output is not scanned.
            return Directory.EnumerateFiles(Src, pattern, SearchOption.AllDirectories)
                .Where(f => !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar)
                         && !f.Contains(Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar));
        }

        private static IEnumerable<string> Matches(string text, string pattern)
        {
            return Regex.Matches(text, pattern).Select(m => m.Groups[1].Value);
        }

        private static HashSet<string> KeysIn(string text)
        {
            // Collects both x:Key and x:Name values as defined names.
            return new HashSet<string>(Matches(text, "x:(?:Key|Name)=\"([^\"]+)\""));
        }

        [Fact]
        public void EveryResourceKeyTheAppReadsIsDefined()
        {
            HashSet<string> appKeys = KeysIn(File.ReadAllText(Path.Combine(Src, "App.xaml")) + File.ReadAllText(Path.Combine(Src, "Common", "StandardStyles.xaml")));
            var missing = new List<string>();
            foreach (string file in Files("*.cs"))
            {
                // Any Resources["key"] lookup in C# must be a key of App.xaml or
                // StandardStyles.xaml.
                missing.AddRange(Matches(File.ReadAllText(file), "Resources\\[\"([^\"]+)\"\\]").Where(k => !appKeys.Contains(k)).Select(k => Path.GetFileName(file) + ": " + k));
            }
            foreach (string file in Files("*.xaml"))
            {
                string text = File.ReadAllText(file);
                HashSet<string> own = KeysIn(text);
                // A StaticResource may also be defined in the same file; keys ending in ThemeBrush
                // are skipped.
                missing.AddRange(Matches(text, "\\{StaticResource ([^}\\s]+)\\}")
                    .Where(k => !appKeys.Contains(k) && !own.Contains(k) && !k.EndsWith("ThemeBrush"))
                    .Select(k => Path.GetFileName(file) + ": " + k));
            }
            Assert.Empty(missing);
        }

        [Fact]
        public void EveryUidWhoseMarkupGivesNoTextHasAString()
        {
            string strings = File.ReadAllText(Path.Combine(Src, "Strings", "zh-CN", "Resources.resw"));
            // Only tags with an x:Uid and neither a Text= nor a Content= attribute are checked;
            // each needs a resw entry whose name starts with the uid and a dot, matched as plain
            // text.
            var missing = Files("*.xaml")
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "<[^>]*x:Uid=\"([^\"]+)\"[^>]*>"))
                .Where(m => !Regex.IsMatch(m.Value, "\\s(Text|Content)="))
                .Select(m => m.Groups[1].Value)
                .Where(uid => !strings.Contains("name=\"" + uid + "."))
                .ToList();
            Assert.Empty(missing);
        }

        [Fact]
        public void EveryPackagedFileTheAppNamesExists()
        {
            var missing = Files("*.cs").Concat(Files("*.xaml"))
                .SelectMany(f => Matches(File.ReadAllText(f), "ms-appx:///(Assets/[^\"]*)\""))
                .Where(path => path != "Assets/Action" && !File.Exists(Path.Combine(Src, path)))
                .ToList();
            Assert.Empty(missing);
        }
    }
}
