/*
 * Models a scanned directory tree in which every directory and file occupies a span [Start, End)
 * on one running byte offset, so an item's size is End minus Start and siblings lie back to back.
 * Trees are built either from text lines through NewChildItem or from DirectoryInfo and FileInfo
 * objects through NewChildDirectory and NewChildFile, and both paths append children at the
 * parent's current End. Errors are counted on the item and on every ancestor. The newest file is
 * found bottom-up, with regex filters for names to skip, and FileTypes totals sizes and counts per
 * extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace WhereIsMyData
{
    // Abstract base class
    public abstract class DirListItem
    {
        protected string name = "";
        public string Name
        {
            get { return name; }
        }

        protected DirListDir parent;
        public DirListDir Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Start and End are offsets on the shared byte axis, not positions within a file; Length
        /// is their difference.
        /// </summary>
        protected long start;
        public long Start
        {
            get { return start; }
        }
        protected long end;
        public long End
        {
            get { return end; }
        }

        protected string error = "";
        public string Error
        {
            get { return error; }
        }
        protected int errors = 0;
        public int Errors
        {
            get { return errors; }
        }

        public abstract DateTime LastWriteTime
        {
            get;
        }

        public long Length
        {
            get { return end - start; }
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// The root has no parent and contributes an empty string, so its own name never appears: a
        /// child "docs" of the root yields "docs", and a file "a.txt" inside it yields "docs\a.txt"
        /// on Windows.
        /// </summary>
        public string FullName
        {
            get
            {
                if (parent == null) return "";
                return Path.Combine(parent.FullName, name);
            }
        }

        public abstract List<DirListItem> Children
        {
            get;
        }

        public void SetError(string s)
        {
            error = s;
            IncreaseErrorCount();
        }

        /// <summary>
        /// Each call adds one to this item and to every ancestor up to the root, so a directory's
        /// Errors counts all errors beneath it as well as its own.
        /// </summary>
        public void IncreaseErrorCount()
        {
            errors++;
            if (parent != null) parent.IncreaseErrorCount();
        }
    }

    // Class for directories
    public class DirListDir : DirListItem
    {
        private DirListFile lastWriteFile;
        public DirListFile LastWriteFile
        {
            get { return lastWriteFile; }
        }

        public override DateTime LastWriteTime
        {
            get
            {
                if (lastWriteFile == null) return DateTime.MinValue;
                return lastWriteFile.LastWriteTime;
            }
        }

        private List<DirListItem> children = new List<DirListItem>();
        public override List<DirListItem> Children
        {
            get { return children; }
        }

        public DirListDir() { }
        public DirListDir(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Reads each subdirectory's stored LastWriteFile without recursing, so subdirectories must
        /// be computed before their parent for results to reach the top. With no qualifying
        /// children the result is null, and LastWriteTime then returns DateTime.MinValue.
        /// </summary>
        public void CalculateLastWriteTime(string[] ignoreDirs, string[] ignoreFiles)
        {
            lastWriteFile = null;

            foreach (DirListItem i in children)
            {
                if (i is DirListDir)
                {
                    DirListDir d = (DirListDir)i;

                    // check if directory should be ignored
                    bool breakout = false;
                    foreach (string itr in ignoreDirs)
                    {
                        // Patterns are tested against the bare name, not the path, and IsMatch
                        // finds them anywhere in the name unless they are anchored; the first
                        // matching pattern drops the directory's whole subtree from the result.
                        Regex reg = new Regex(itr);
                        if (reg.IsMatch(d.Name))
                        {
                            breakout = true;
                            break;
                        }
                    }
                    if (breakout) continue;

                    if (d.lastWriteFile != null)
                        if (lastWriteFile == null || lastWriteFile.LastWriteTime < d.LastWriteFile.LastWriteTime)
                            lastWriteFile = d.LastWriteFile;
                }

                else if (i is DirListFile)
                {
                    // check if file should be ignored
                    bool breakout = false;
                    foreach (string itr in ignoreFiles)
                    {
                        Regex reg = new Regex(itr);
                        if (reg.IsMatch(i.Name))
                        {
                            breakout = true;
                            break;
                        }
                    }
                    if (breakout) continue;

                    // The strict less-than keeps the earlier child when two files have the same
                    // time.
                    if (lastWriteFile == null || lastWriteFile.LastWriteTime < i.LastWriteTime)
                        lastWriteFile = (DirListFile)i;
                }
            }
        }

        // Used by file parser
        public DirListItem NewChildItem(string s)
        {
            // Each line begins with a tag, and for "Dir" the name starts at index 4, after the tag
            // and one separator character.
            if (s.StartsWith("Dir"))
            {
                DirListDir d = new DirListDir(s.Substring(4));
                d.parent = this;
                // A new directory starts empty at the parent's current End; the parent's End does
                // not move here, only through MoveEnd.
                d.start = d.end = end;
                children.Add(d);
                return d;
            }
            else if (s.StartsWith("Fil"))
            {
                DirListFile f = new DirListFile(s, this, end);
                // Appending a file advances only this directory's End to the file's End, so the
                // next sibling starts right after it.
                end = f.End;
                children.Add(f);
                return f;
            }
            else if (s.StartsWith("Err"))
            {
                // An "Err" line records its text on this directory and raises the error counts up
                // the chain; returning this keeps the parser at the same level.
                SetError(s.Substring(4));
                return this;
            }
            else if (s.StartsWith("/Dir"))
                return null;

            // A "/Dir" line yields null to end the current directory; any other tag is rejected
            // with an exception that carries the line.
            throw new Exception("Can not parse line: " + s);
        }

        // Used by file scanner
        public DirListDir NewChildDirectory(DirectoryInfo di)
        {
            DirListDir d = new DirListDir(di.Name);
            d.parent = this;
            d.start = d.end = end;
            children.Add(d);
            return d;
        }
        public DirListFile NewChildFile(FileInfo fi)
        {
            DirListFile f = new DirListFile(fi, this, end);
            end = f.End;
            children.Add(f);
            return f;
        }

        /// <summary>
        /// Sets this directory's End and every ancestor's End to the same value; for example,
        /// calling MoveEnd(180) on a subdirectory that finished at 180 stretches each enclosing
        /// span to 180.
        /// </summary>
        public void MoveEnd(long newEnd)
        {
            end = newEnd;
            if (parent != null) parent.MoveEnd(newEnd);
        }
    }

    // Class for files
    public class DirListFile : DirListItem
    {
        private DateTime lastWriteTime = DateTime.MinValue;
        public override DateTime LastWriteTime
        {
            get { return lastWriteTime; }
        }

        public override List<DirListItem> Children
        {
            // Returns a new empty list on each call, so anything added to it is discarded.
            get { return new List<DirListItem>() ; }
        }

        public DirListFile(string s, DirListDir parent, long start)
        {
            // Parses "tag time length name". For "Fil 123 456 a b.txt", index is 7 and index2 is
            // 11, so the name is "a b.txt" with its space kept. The time field "123" goes through
            // DateTime.FromBinary, and the length field " 456" parses to 456 because
            // Convert.ToInt64 allows the leading space.
            int index = s.IndexOf(' ', 4);
            int index2 = s.IndexOf(' ', index + 1);
            name = s.Substring(index2 + 1);
            this.parent = parent;
            lastWriteTime = DateTime.FromBinary(Convert.ToInt64(s.Substring(4, index - 4)));
            this.start = start;
            end = start + Convert.ToInt64(s.Substring(index, index2 - index));
        }

        public DirListFile(FileInfo fi, DirListDir parent, long start)
        {
            name = fi.Name;
            this.parent = parent;
            this.start = start;
            // End starts equal to Start, so a file whose properties cannot be read keeps zero
            // length and a MinValue time.
            end = start;
            try
            {
                lastWriteTime = fi.LastWriteTime;
                end = start + fi.Length;
            }
            catch (Exception ex)
            {
                // Remove line breaks
                string err = ex.GetType().ToString() + " " + ex.Message;
                // Line breaks become spaces so that the stored error text is a single line.
                err = err.Replace('\n', ' ').Replace('\r', ' ');

                SetError(err);
            }
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class FileTypeItem
    {
        /// <summary>
        /// Extention holds the key used by FileTypes, which is either the extension with its
        /// leading dot or one of the placeholder labels; Size and Count are running totals.
        /// </summary>
        public string Extention;
        public long Size;
        public long Count;

        public FileTypeItem(string extention)
        {
            Extention = extention;
        }
    }

    public class FileTypes
    {
        /// <summary>
        /// The SortedList keeps Items in key order, and its keys are case-sensitive, so ".TXT" and
        /// ".txt" become separate entries.
        /// </summary>
        SortedList<string, FileTypeItem> data = new SortedList<string, FileTypeItem>();

        public FileTypes() { }

        public IList<FileTypeItem> Items
        {
            get { return data.Values; }
        }

        public void Clear()
        {
            data.Clear();
        }

        public void Add(DirListFile f)
        {
            // add extention to list
            string extention = System.IO.Path.GetExtension(f.Name);
            // Path.GetExtension includes the dot, so the length limit of 6 keeps ".docx" but sends
            // ".backup" (7 characters) to "<Other>".
            if (extention == "") extention = "<No extention>";

            // Lump very long extentions and extentions with underscore together since most likely not extentions. 
            // This is done so that the extention file types list doesn't grow too long.
            // (Skip annoying version numbered extentions as an extra measure)
            else if (extention.Length > 6 || extention.Contains("_"))
                extention = "<Other>";

            FileTypeItem ft;

            if (!data.Keys.Contains(extention))
            {
                // create new item
                ft = new FileTypeItem(extention);
                data.Add(extention, ft);
            }
            else ft = data[extention];

            // Size adds the file's span length, so a file whose properties could not be read adds
            // 0 but is still counted.
            ft.Size += f.Length;
            ft.Count++;
        }
    }
}
