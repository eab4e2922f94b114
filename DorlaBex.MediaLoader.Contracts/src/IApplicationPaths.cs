using System.IO;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Where the program and its data live.
    /// </summary>
    public interface IApplicationPaths
    {
        FileInfo ExecutablePath { get; }

        FileInfo FileLoggerPath { get; }

        DirectoryInfo UserDataPath { get; }
    }
}
