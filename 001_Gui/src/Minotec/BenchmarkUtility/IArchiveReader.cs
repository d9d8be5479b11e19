namespace Minotec.BenchmarkUtility
{
    public interface IArchiveReader
    {
        /// <summary>
        /// Add archives first. ReadFileBytes and Extract only find files inside archives added
        /// here.
        /// </summary>
        void AddArchiveFile (string archiveName);

        // reads the file bytes, file must be in the archives

        byte[] ReadFileBytes(string fileName);

        // extracts the file to destinationpath with its own filename base dir
        // returns the extracted filename
        string Extract (string fileName, string destinationPath);

        // extracts all files to given destination path
        void ExtractAll (string destinationPath);

        // deletes all the temporarily extracted files
        void DeleteExtractedFiles ();

    }
}
