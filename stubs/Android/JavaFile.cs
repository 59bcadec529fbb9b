// Stand-in for Java.IO.File: a path on the phone's storage, as Context.FilesDir returns it.
using System.IO;

namespace Java.IO
{
    public sealed class File
    {
        public File(string path)
        {
            AbsolutePath = Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}
