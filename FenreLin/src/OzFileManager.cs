using System;
using System.Collections.Generic;
using System.IO;

namespace FenreLin
{
    public static class OzFileManager
    {
        public static OzLogSource logSource = OzBase.LogSource.RegisterSubSource("FileManager");

        /// <summary>
        /// The program's directory, ending with a separator.
        /// </summary>
        public static string ExeDir
        {
            get
            {
                string exeDir;
                string inString = Environment.GetCommandLineArgs()[0];

                if (inString.ToLower().EndsWith(".vshost.exe") || inString.Contains("\\bin\\Debug"))
                {
                    exeDir = AppDomain.CurrentDomain.BaseDirectory + ".." + OzCommonStrings.FileSep + ".." + OzCommonStrings.FileSep;
                }
                else
                {
                    exeDir = AppDomain.CurrentDomain.BaseDirectory;
                }

                if (exeDir != "" && !exeDir.EndsWith(OzCommonStrings.FileSep.ToString()))
                    exeDir = exeDir + OzCommonStrings.FileSep;

                return exeDir;
            }
        }

        public static bool CreateDir(string dirName)
        {
            try
            {
                Directory.CreateDirectory(dirName);
                return true;
            }
            catch (Exception ex)
            {
                OzLogger.Log(logSource, LogLevel.ERROR, "Cannot create directory '" + dirName + "'. " + ex.Message);
                return false;
            }
        }

        public static bool CreateDirIfNe(string dirName)
        {
            if (Directory.Exists(dirName))
                return true;
            return CreateDir(dirName);
        }

        public static bool DeleteFile(string fileName)
        {
            try
            {
                File.Delete(fileName);
                return true;
            }
            catch (Exception ex)
            {
                OzLogger.Log(logSource, LogLevel.ERROR, "Cannot delete file '" + fileName + "'. " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Names, without the directory, of the files matching any of the patterns.
        /// </summary>
        public static List<string> ListFiles(string dirName, params string[] patterns)
        {
            var names = new List<string>();
            if (!Directory.Exists(dirName))
                return names;

            foreach (var pattern in patterns)
            {
                foreach (var file in Directory.GetFiles(dirName, pattern))
                {
                    var name = Path.GetFileName(file);
                    if (!names.Contains(name))
                        names.Add(name);
                }
            }
            return names;
        }

        public static List<string> ListSubDirs(string dirName)
        {
            var names = new List<string>();
            if (!Directory.Exists(dirName))
                return names;

            foreach (var dir in Directory.GetDirectories(dirName))
            {
                names.Add(Path.GetFileName(dir));
            }
            return names;
        }

        /// <summary>
        /// Copies the file into destDir unless the copy there is as new or newer.
        /// </summary>
        public static bool CopyIfNewer(string srcFile, string destDir)
        {
            try
            {
                var destFile = Path.Combine(destDir, Path.GetFileName(srcFile));
                if (!File.Exists(destFile) || File.GetLastWriteTimeUtc(srcFile) > File.GetLastWriteTimeUtc(destFile))
                {
                    File.Copy(srcFile, destFile, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                OzLogger.Log(logSource, LogLevel.ERROR, "Cannot copy file '" + srcFile + "' to '" + destDir + "'. " + ex.Message);
                return false;
            }
        }
    }
}
