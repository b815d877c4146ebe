using System;
using System.IO;
using Xunit;

// The tests change the working folder, so they don't run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OpenZapper.Tests
{
    /// <summary>
    /// A temporary working folder with an SD folder in it, the working folder until disposed
    /// </summary>
    public class SdFolder : IDisposable
    {
        public readonly string WorkingFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        private string _previous = Directory.GetCurrentDirectory();

        public SdFolder()
        {
            Directory.CreateDirectory(Path.Combine(this.WorkingFolder, "SD"));
            Directory.SetCurrentDirectory(this.WorkingFolder);
        }

        public SdFolder Write(string path, string text)
        {
            string file = Path.Combine("SD", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return this;
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(this._previous);
            Directory.Delete(this.WorkingFolder, true);
        }
    }
}
