using System;
using System.Linq;
using System.IO;

namespace RALNOZA.QSPR
{
    public class PathUtils
    {

        /// <summary>
        /// This function converts the relative path of the format @"..\..\.." + pathToConvert
        /// to the absolute path based on the given base path, for example @"C:\Work\App\App.UI\bin\Debug"
        /// </summary>
        /// <param name="basePath">@"C:\Work\App\App.UI\bin\Debug"</param>
        /// <param name="pathToConvert">@"..\..\..\DataResources\ParameterDef\ParameterDef.xml"</param>
        /// <returns>@"C:\Work\App\DataResources\ParameterDef\ParameterDef.xml"</returns>
        public static string ConvertToAbsolute(string basePath, string pathToConvert)
        {
            // Trim is called before the empty check, so a null basePath or pathToConvert throws
            // here rather than being returned unchanged.
            if (string.IsNullOrEmpty(pathToConvert.Trim()) || string.IsNullOrEmpty(basePath.Trim()))
            {
                return pathToConvert;
            }
            // A path starting with two separators is returned as given, without being resolved
            // against basePath.
            if (IsNetworkPath(pathToConvert))
            {
                return pathToConvert;
            }
            if (IsPathRelative(pathToConvert))
            {
                //if the path is a file path, the get the directory of the path, 
                //as Path.Combine assumes that the basepath wont have any filename
                //but only the directory along with its complete path
                if(File.Exists(basePath) || (!Directory.Exists(basePath) && Path.GetExtension(basePath) != ""))
                {
                    basePath = Path.GetDirectoryName(basePath);
                }

                // Path.Combine drops basePath when pathToConvert is rooted, but this branch only
                // runs for relative paths.
                string pathCombined = Path.Combine(basePath, pathToConvert);
                // Create an instance of the Uri class by passing
                // the directory path and the file name.
                Uri uri = new Uri(pathCombined);

                // Return the canonicalized file path
                return ConvertToFilePath(Uri.UnescapeDataString(uri.LocalPath));
            }
            return pathToConvert;
        }

        /// <summary>
        /// This function converts the path of @"C:\Work\App\DataResources\ParameterDef\ParameterDef.xml"
        /// to a relative path of the format starting with @".\...\.."
        /// based on the provided base path. Based on an example, If the base path is
        /// @"C:\Work\App\App.UI\bin\Debug"
        /// then the relative path that is returned is of the form @"..\..\.."
        /// </summary>
        /// <param name="basePath">@"C:\Work\App\App.UI\bin\Debug"</param>
        /// <param name="pathToConvert">@"C:\Work\App\DataResources\ParameterDef\ParameterDef.xml"</param>
        /// <returns></returns>
        public static string ConvertToRelative(string basePath, string pathToConvert)
        {
            if (string.IsNullOrEmpty(pathToConvert.Trim()) || string.IsNullOrEmpty(basePath.Trim()))
            {
                return pathToConvert;
            }

            // A network path can be made relative only to a network base, and a path that is
            // already relative is returned unchanged.
            if ((IsNetworkPath(pathToConvert) && !IsNetworkPath(basePath)) || IsPathRelative(pathToConvert))
            {
                //file has a windows network path starting with @"\\" (@"\\usr\")
                //but the base path is a local path (C:/dev/.../..);
                //which isnt a network path.Hence an directory level conversion cant happen
                //so return the path as is.
                return pathToConvert;
            }

            //if the path is a file path, the get the directory of the path, 
            //as Path.Combine assumes that the relative path wont have any filename
            //but only the directory along with its complete path
            if (File.Exists(basePath))
            {
                basePath = Path.GetDirectoryName(basePath);
            }


            // Create an instance of the Uri class by passing the absolute path of the file
            Uri uri = new Uri(@pathToConvert);

            // Create an instance of the Uri class by passing the complete directory file name
            Uri folderUri;
            //if the base path doesnt end in file path separator, then add it to the base path
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                folderUri = new Uri(basePath + Path.DirectorySeparatorChar);
            }
            else
            {
                folderUri = new Uri(@basePath);
            }


            // MakeRelativeUri returns the relative Uri
            // If the URIs cannot be made relative then an absolute path is returned
            // ( e.g folderUri -> file://upload/test/fold1/fold2, uri -> file://upload/test/sample.xls;
            // In this case a relative path cannot be computed and absolute path is returned 
            // as the relative path of the file from the folderUri path )
            Uri relativeUri = folderUri.MakeRelativeUri(uri);

            // Return the canonicalized file path
            return ConvertToFilePath(Uri.UnescapeDataString(relativeUri.ToString()));
        }

        /// <summary>
        /// This function checks whether the input path is a relative path
        /// For instance,
        /// @"..\..\.." + pathToConvert is a relative path
        /// but 
        /// @"C:\Work\App\App.UI\bin\Debug" isnt a relative path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsPathRelative(string path)
        {
            return !Path.IsPathRooted(path);
        }

        /// <summary>
        /// This function lets you know whether the path it receives is a network path on windows, 
        /// which is the path that starts with "\\Network" for example, @"\\usr\local\"
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsNetworkPath(string path)
        {
            // Matches a UNC prefix, for example \\server\share; a single leading separator does
            // not count.
            return path.StartsWith(Path.DirectorySeparatorChar.ToString() + Path.DirectorySeparatorChar.ToString());
        }

        private static string ConvertToFilePath(string uriString)
        {
            string pathString = @uriString;
            if(pathString.StartsWith("file:///"))
            {
                pathString = pathString.Substring(8);
            }
            else if (pathString.StartsWith("file://"))
            {
                pathString = pathString.Substring(7);
            }
            pathString = pathString.Replace('/', '\\');
            return pathString;
        }
    }
}
