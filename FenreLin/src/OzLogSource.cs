/*
 * Names a place log messages come from and forms a tree of named sub-sources. FullName holds the
 * slash-joined path used as a key, while NiceName is the short name. Name(level) builds a dotted
 * display name from up to level ancestors. Sub-sources are cached per parent in a concurrent
 * dictionary, so registering the same name again returns the existing child.
 */
using System.Collections.Concurrent;
using System.Text;

namespace FenreLin
{
    public class OzLogSource
    {
        protected OzLogSource Parent;
        readonly ConcurrentDictionary<string, OzLogSource> _subSources;

        /// <summary>
        /// How many levels of the name Name() shows; values of 1 or less show only NiceName.
        /// </summary>
        public int DisplayLevel;

        public string FullName { get; set; }
        public string NiceName { get; set; }
        
        public string Name()
        {
            return Name(DisplayLevel);
        }
        
        /// <summary>
        /// With sources A &gt; B &gt; C, C.Name(3) is "A.B.C", C.Name(2) is "B.C", and C.Name(1) is
        /// "C"; it stops early at the root.
        /// </summary>
        public string Name(int level)
        {
            if (level > 1 && Parent != null)
            {
                var name = new StringBuilder();
                name.Append(Parent.Name(level - 1));
                name.Append(".");
                name.Append(NiceName);

                return name.ToString();
            }
            return NiceName;
        }
        
        public OzLogSource(string logSourceName)
        {
            FullName = logSourceName;
            NiceName = logSourceName;
            _subSources = new ConcurrentDictionary<string, OzLogSource>();
        }
        
        protected OzLogSource(OzLogSource parent, string logSourceName)
        {
            Parent = parent;
            FullName = logSourceName;
            NiceName = logSourceName;
            _subSources = new ConcurrentDictionary<string, OzLogSource>();
        }
        
        /// <summary>
        /// The key and the child's FullName are this FullName plus "/" plus the name, so "COM1"
        /// with "7" gives "COM1/7", while the child's NiceName stays "7".
        /// </summary>
        public OzLogSource RegisterSubSource(string subSourceName)
        {
            var sb = new StringBuilder();
            sb.Append(FullName);
            sb.Append("/");
            sb.Append(subSourceName);
            var index = sb.ToString();
            if (_subSources.ContainsKey(index))
            {
                return _subSources[index];
            }
            var subSource = new OzLogSource(this, index) { NiceName = subSourceName };
            _subSources.TryAdd(index, subSource);
            return subSource;
        }
    }
}
