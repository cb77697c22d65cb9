/*
 * Finds files by name across candidate directories built from every existing root directory
 * combined with every registered sub path, and remembers where each file was found. Initialize
 * fills both lists once, from the constructor's sub paths and a fixed list of roots relative to
 * the executable directory, and then builds the search path in one pass. Each rebuild publishes a
 * fresh snapshot in SearchPathCopy and raises OnSearchPathUpdated; FindFile walks that snapshot in
 * order, so earlier roots win. BuildResourceDirectory separately mirrors web asset files from
 * fixed source trees into a Resources folder under the executable directory.
 */
namespace FenreLin
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class OzFileLocator
    {
        /// <summary>
        /// Raised after every rebuild of the search path, once SearchPathCopy has been replaced and
        /// the search path lock has been released.
        /// </summary>
        public event EventHandler<EventArgs> OnSearchPathUpdated;

        /// <summary>
        /// Combined root and sub directories in search order; access is guarded by locking the list
        /// itself, and callers read it only through GetSearchPathCopy.
        /// </summary>
        private List<string> _searchPath;

        /// <summary>
        /// A snapshot that is replaced as a whole on each rebuild, so a reader holding the old list
        /// keeps a stable view while the new one is built.
        /// </summary>
        public List<string> SearchPathCopy;
        private List<string> _searchRootPath;
        private List<string> searchSubPath;
        /// <summary>
        /// Maps a separator-normalized file name to the full path where it was first found; only
        /// hits are stored, and nothing here removes entries, so a cached path stays in use after
        /// the search path changes.
        /// </summary>
        private ConcurrentDictionary<string, string> fileLocationCache;

        // inicializalto
        private bool _initialized = false;
        /// <summary>
        /// Sub paths that Initialize registers; this must not be null because Initialize enumerates
        /// it.
        /// </summary>
        private string[] _initialSubPathList;

        /// <summary>
        /// When true, skipped duplicates, missing directories and failed lookups are logged at
        /// DEBUG or TRACE level.
        /// </summary>
        public bool TraceFileLocation = false;
        private string name;

        private OzLogSource _defaultLogSource;

        private void CallOnSearchPathUpdated()
        {
            OnSearchPathUpdated?.Invoke(this, EventArgs.Empty);
        }
        
        public OzFileLocator(string searchname, OzLogSource defaultLogSource, string[] initialSubPathList, bool traceFileLocation)
        {
            this.name = searchname;
            this._initialSubPathList = initialSubPathList;
            this._defaultLogSource = defaultLogSource;
            this.TraceFileLocation = traceFileLocation;
            this._searchRootPath = new List<string>();
            this._searchPath = new List<string>();
            this.fileLocationCache = new ConcurrentDictionary<string, string>();
            this.searchSubPath = new List<string>();
            // Initialize runs last, after every collection it fills has been created.
            this.Initialize();
        }

        public void Initialize()
        {
            // The cache doubles as the lock object, so concurrent callers run the setup only once,
            // and the flag turns every later call into a no-op.
            lock (this.fileLocationCache)
            {
                if (!this._initialized)
                {
                    this._initialized = true;

                    foreach (var initialSubPath in this._initialSubPathList)
                    {
                        var subpath = initialSubPath;
                        this.PrepareFilename(ref subpath);
                        // Adding with update set to false defers the rebuild until all roots and
                        // sub paths are in place.
                        this.AddSearchSubPath(subpath, false);
                    }

                    // Order matters because FindFile returns the first hit: the executable
                    // directory (the empty entry) is searched first, then Resources, then the
                    // progressively higher FenreLin folders.
                    var initialRootPathList = new[]
                        {
                            string.Empty,
                            "Resources",
                            "../../Resources",
                            "../../FenreLin",
                            "../../../FenreLin",
                            "../../../../FenreLin",
                            "../../../../../FenreLin",
                            "../../../../../../FenreLin",
                            "../../"
                        };

                    foreach (var initialRootPath in initialRootPathList)
                    {
                        var rootpath = initialRootPath;
                        this.PrepareFilename(ref rootpath);
                        // Each root is appended directly to OzFileManager.ExeDir and is kept only
                        // if that directory exists.
                        this.AddSearchRootPath(OzFileManager.ExeDir + rootpath, false);
                    }

                    this.UpdateSearchPath();
                }
            }
        }

        private void AddSearchRootPath(string rootpath, bool update = true)
        {
            // A root that does not exist is dropped here and never revisited, because Initialize
            // runs only once.
            if (System.IO.Directory.Exists(rootpath))
            {
                OzLogger.Log(this._defaultLogSource, LogLevel.INFO, this.name + " directory exists, and added to search path '" + rootpath + "'.");

                lock (this._searchRootPath)
                {
                    // Normalizing before the duplicate check means the same directory written with
                    // either slash style is stored only once.
                    this.PrepareFilename(ref rootpath);
                    if (!this._searchRootPath.Contains(rootpath))
                    {
                        this._searchRootPath.Add(rootpath);
                        if (update)
                        {
                            this.UpdateSearchPath();
                        }
                    }
                    else
                    {
                        if (this.TraceFileLocation)
                        {
                            OzLogger.Log(this._defaultLogSource, LogLevel.DEBUG, this.name + " root path not added to search path, because it was already added. '" + rootpath + "'");
                        }
                    }
                }   
            }
            else
            {
                if (this.TraceFileLocation)
                {
                    OzLogger.Log(this._defaultLogSource, LogLevel.TRACE, this.name + " root path removed from search path, because it does not exist. '" + rootpath + "'");
                }
            }
        }

        public void AddSearchSubPath(string subpath, bool update = true)
        {
            // With update true, the search path is rebuilt immediately and listeners are notified.
            lock (this.searchSubPath)
            {
                if (!this.searchSubPath.Contains(subpath))
                {
                    this.PrepareFilename(ref subpath);
                    this.searchSubPath.Add(subpath);

                    if (update)
                    {
                        this.UpdateSearchPath();
                    }
                }
                else
                {
                    if (this.TraceFileLocation)
                    {
                        OzLogger.Log(this._defaultLogSource, LogLevel.DEBUG, this.name + " sub path not added to search path, because it was already added. '" + subpath + "'");
                    }
                }
            }
        }

        private void UpdateSearchPath()
        {
            lock (this._searchPath)
            {
                // The list is rebuilt from scratch, so the order follows the roots first and the
                // sub paths within each root. Example: roots R1 and R2 with sub paths "" and "img"
                // give R1, R1/img, R2, R2/img, each kept only if it exists.
                this._searchPath.Clear();

                foreach (var rootpath in this._searchRootPath)
                {
                    foreach (var subpath in this.searchSubPath)
                    {
                        if (subpath != string.Empty)
                        {
                            // building the searchpath
                            var tmpPath = new StringBuilder();
                            tmpPath.Append(rootpath);
                            tmpPath.Append(OzCommonStrings.FileSep);
                            tmpPath.Append(subpath);
                            var pathName = tmpPath.ToString();

                            if (!this._searchPath.Contains(pathName) && System.IO.Directory.Exists(pathName))
                            {
                                this._searchPath.Add(pathName);
                            }
                        }
                        else
                        {
                            // An empty sub path stands for the root directory itself.
                            if (System.IO.Directory.Exists(rootpath))
                            {
                                this._searchPath.Add(rootpath);
                            }
                        }
                    }
                }
            }

            // The snapshot is taken after the lock is released; GetSearchPathCopy takes the lock
            // again to copy the list.
            this.SearchPathCopy = this.GetSearchPathCopy();
            this.CallOnSearchPathUpdated();
        }

        public string FindFile(string fileName)
        {
            // Normalizing first makes "a/b.txt" and "a\b.txt" share one cache key and one on-disk
            // path form.
            this.PrepareFilename(ref fileName);

            // check the cache first
            if (this.fileLocationCache.ContainsKey(fileName))
            {
                return this.fileLocationCache[fileName];
            }

            var searchPath = this.SearchPathCopy;

            foreach (var dir in searchPath)
            {
                var filePathBuilder = new StringBuilder();
                filePathBuilder.Append(dir);
                filePathBuilder.Append(OzCommonStrings.FileSep);
                filePathBuilder.Append(fileName);
                var filePath = filePathBuilder.ToString();

                if (System.IO.File.Exists(filePath))
                {
                    // TryAdd keeps an existing entry if another thread cached the same name first;
                    // either way, this call returns the path it found.
                    this.fileLocationCache.TryAdd(fileName, filePath);
                    return filePath;
                }
            }

            if (this.TraceFileLocation)
            {
                OzLogger.Log(this._defaultLogSource, LogLevel.TRACE, "Could not find file. '" + fileName + "' in " + this.name + " search path.");
            }

            // Misses are not cached, so each lookup for a missing file scans every directory
            // again.
            return string.Empty;
        }

        public void PrepareFilename(ref string fileName)
        {
            // Sets a consistent path format like "subpath/subpath/filename", or "filename".
            fileName = fileName.Replace('/', OzCommonStrings.FileSep);
            fileName = fileName.Replace('\\', OzCommonStrings.FileSep);
        }

        public void BuildResourceDirectory()
        {
            var destDir = OzFileManager.ExeDir + "Resources";
            OzFileManager.CreateDirIfNe(destDir);

            // All the source trees are merged into the same Resources folder, so files with the
            // same relative path in different sources target the same destination.
            BuildTree(destDir, "C:\\Work\\Development2\\FenreLin\\FenreLin.Web\\");
            BuildTree(destDir, "C:\\Work\\Development2\\FenreLin\\FenreLin.Web.AV\\");
            BuildTree(destDir, "C:\\Work\\Development2\\FenreLin\\FenreLin.Web.WebGL\\");
            BuildTree(destDir, "C:\\Work\\Development2\\FenreLin\\FenreLin.Robot\\");
            BuildTree(destDir, "C:\\Work\\Development2\\FenreLin\\FenreLin.Net.SMS\\");
        }

        private string FindMasterLayoutPath()
        {
            // Initialize is a no-op after its first call, so this only ensures that the search
            // path has been built.
            this.Initialize();

            var searchPath = this.SearchPathCopy;

            foreach (var dir in searchPath)
            {
                var pathBuilder = new StringBuilder();
                pathBuilder.Append(dir);
                pathBuilder.Append(OzCommonStrings.FileSep);
                pathBuilder.Append("MasterLayout.html");
                var path = pathBuilder.ToString();

                if (System.IO.File.Exists(path))
                {
                    // Returns the first search directory that holds MasterLayout.html, in the path
                    // form that GetDirectoryName produces.
                    return System.IO.Path.GetDirectoryName(path);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Recursively copies one source directory into destDir while keeping the subdirectory
        /// structure; only the listed web, image and model file types are copied.
        /// </summary>
        private static void BuildTree(string destDir, string srcDir)
        {
            var dirs = OzFileManager.ListSubDirs(srcDir);
            var files = OzFileManager.ListFiles(srcDir, "*.html", "*.js", "*.css", "*.gif", "*.png", "*.jpg", "*.jpeg", "*.ico", "*.stl", "*.STL");

            // The destination is created only when this level has files to copy; subdirectories
            // are handled by the recursive calls, each of which creates its own destination when
            // it has files.
            if (files.Count > 0 && !System.IO.Directory.Exists(destDir))
            {
                OzFileManager.CreateDirIfNe(destDir);
            }

            var fileNameBuilder = new StringBuilder();

            foreach (var filename in files)
            {
                fileNameBuilder.Append(srcDir);
                fileNameBuilder.Append(OzCommonStrings.FileSep);
                fileNameBuilder.Append(filename);

                OzFileManager.CopyIfNewer(fileNameBuilder.ToString(), destDir);
                // One builder is reused for every file, so it has to be cleared after each path.
                fileNameBuilder.Clear();
            }

            foreach (var dirname in dirs)
            {
                var destSubDir = new StringBuilder();
                destSubDir.Append(destDir);
                destSubDir.Append(OzCommonStrings.FileSep);
                destSubDir.Append(dirname);

                var srcSubDir = new StringBuilder();
                srcSubDir.Append(srcDir);
                srcSubDir.Append(OzCommonStrings.FileSep);
                srcSubDir.Append(dirname);

                BuildTree(destSubDir.ToString(), srcSubDir.ToString());
            }
        }

        public List<string> GetSearchPathCopy()
        {
            // A new list holding the same strings, so callers can iterate it while the search path
            // is being rebuilt.
            var spath = new List<string>();

            lock (this._searchPath)
            {
                foreach (var d in this._searchPath)
                {
                    spath.Add(d);
                }
            }

            return spath;
        }
    }
}
