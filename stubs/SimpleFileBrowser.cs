// Stand-in for the file dialog asset (SimpleFileBrowser), in text: it prints its title and reads the
// chosen path from standard input; a blank line cancels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public enum PickMode { Files }

        public class Filter
        {
            public readonly string name;
            public readonly string[] extensions;
            public Filter(string name, params string[] extensions) { this.name = name; this.extensions = extensions; }
        }

        static Filter[] filters = new Filter[0];
        static string defaultFilter;
        static string[] excluded = new string[0];
        static readonly Dictionary<string, string> quickLinks = new Dictionary<string, string>();

        public static bool Success { get; private set; }
        public static string[] Result { get; private set; }

        /// <summary>
        /// showAllFilesFilter is ignored here. The library adds an "All Files" filter when it is
        /// true.
        /// </summary>
        public static void SetFilters(bool showAllFilesFilter, params Filter[] filters) => FileBrowser.filters = filters;
        public static void SetDefaultFilter(string defaultFilter) => FileBrowser.defaultFilter = defaultFilter;
        public static void SetExcludedExtensions(params string[] excludedExtensions) => excluded = excludedExtensions;
        public static bool AddQuickLink(string name, string path, object icon) { quickLinks[name] = path; return true; }

        /// <summary>Succeeds for an existing file whose extension a filter allows and none excludes.</summary>
        public static IEnumerator WaitForLoadDialog(PickMode pickMode, bool allowMultiSelection, string initialPath, string title, string loadButtonText, string selectButtonText)
        {
            // Only title is used. Pick mode, multi-selection, initial path and button texts are
            // ignored, and Result holds at most one path.
            Console.WriteLine(title + " [" + defaultFilter + "] (a path, or a blank line to cancel):");
            string path = Console.ReadLine()?.Trim();
            string ext = Path.GetExtension(path ?? "").ToLowerInvariant();
            Success = !string.IsNullOrEmpty(path) && File.Exists(path) && !excluded.Contains(ext)
                && filters.Any(f => f.extensions.Contains(ext));
            Result = Success ? new[] { Path.GetFullPath(path) } : new string[0];
            yield break;
        }
    }

    public static class FileBrowserHelpers
    {
        public static string ReadTextFromFile(string path) => File.ReadAllText(path);
    }
}
