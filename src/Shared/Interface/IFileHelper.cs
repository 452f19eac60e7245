/*
 * Platform file contract: open a file as a stream, check that a file exists, report the system
 * version, ask for storage permission asynchronously and resolve a database file path.
 */
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace Math.Shared.Interface
{
	public interface IFileHelper
	{
        Stream LoadFile(string fileName);

        bool IsFileExist(string filename);

        string GetSystemVersion();

        Task<bool> RequestStoragePermission();

        string GetDbFilePath(string filename);
    }
}
