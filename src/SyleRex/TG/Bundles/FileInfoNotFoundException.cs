/*
 * An exception for a missing file info entry within the file storage errors.
 */
namespace SyleRex.TG.Bundles
{
    public class FileInfoNotFoundException: FileStorageException
    {
        public FileInfoNotFoundException(string message) : base(message)
        {
        }
    }
}
