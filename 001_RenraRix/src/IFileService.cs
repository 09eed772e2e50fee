/*
 * Contract for saving a picture stream under a name and location.
 */
using System.IO;

namespace RenraRix
{
    public interface IFileService
    {
        /// <summary>
        /// When no location is passed, it defaults to "temp".
        /// </summary>
        void SavePicture(string name, Stream data, string location= "temp");
    }
}
