/*
 * Extension methods that classify a path string by its leading text and rebuild paths. projectPath
 * derives the project root from Application.dataPath, and IsAbsolute and RelativeToAbsoluteUri
 * both build on it.
 */
using System;
using System.IO;
using UnityEngine;

namespace AssetsPathExtUtils
{
    public static class StringExtension
    {
        /// <summary>
        /// Removes one trailing "Assets" and makes sure the result ends in a separator, so
        /// "/p/Game/Assets" becomes "/p/Game/".
        /// </summary>
        static string projectPath()
        {
            var assetsPath = Application.dataPath;
            // cut only the last "Assets"
            if (assetsPath.EndsWith("Assets"))
                assetsPath = assetsPath.Substring(0, assetsPath.Length - "Assets".Length);

            if (!assetsPath.EndsWith("/"))
                assetsPath += "/";

            return assetsPath;
        }

        public static bool IsRelativeStreamingAssets(this string str)
        {
            return str.StartsWith("Assets/StreamingAssets") || str.StartsWith("StreamingAssets");
        }

        public static bool IsRelativeTemp(this string str)
        {
            return str.StartsWith("Temp");
        }

        public static bool IsAbsolute(this string str)
        {
            return str.StartsWith(StringExtension.projectPath());
        }

        public static Uri RelativeToAbsoluteUri(this string relativeURL)
        {
            var relativeUri = new Uri(relativeURL, UriKind.Relative);
            // The base needs its trailing separator, or URI resolution would replace the last
            // folder with the relative path.
            return new Uri(new Uri(StringExtension.projectPath()), relativeUri);
        }

        public static string FileNameWithExt(this string str, string newExt)
        {
            var oldExt = Path.GetExtension(str);
            // For "a/b.txt" with ".png", the old ".txt" has length 4, so extensionStart is 3 and the result is
            // "a/b.png". With no extension, newExt is just appended.
            var extensionStart = str.Length - oldExt.Length;
            return str.Substring(0, extensionStart) + newExt;
        }
    }
}
