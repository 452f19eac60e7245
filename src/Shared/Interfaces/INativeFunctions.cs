/*
 * Native contract for requesting and querying Zxing permission asynchronously, and for reading the
 * app version name.
 */
using System.Threading.Tasks;

namespace Math.Shared.Interfaces
{
    public interface INativeFunctions
    {
        Task<bool> RequestZxingPermission();

        Task<bool> GetZxingPermission();

        string AppVersionName();
    }
}
