/*
 * Android implementations of the file and native-function services, registered with the
 * Xamarin.Forms DependencyService by the assembly attributes above, together with ZhiFuManager.
 * The existence check and the database path both resolve under the app's personal folder, while
 * LoadFile reads packaged assets. The permission methods wrap Xamarin.Essentials and reduce the
 * status to granted or not.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.OS;
using Math.Shared.Interface;
using Math.Shared.Interfaces;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(Math.Shared.Droid.DroidFileHelper))]
[assembly: Xamarin.Forms.Dependency(typeof(Math.Shared.Droid.DroidNativeFunctions))]
[assembly: Xamarin.Forms.Dependency(typeof(Math.Stubs.ZhiFuManager))]

namespace Math.Shared.Droid
{
    /// <summary>
    /// Files: the app's assets, and the database in the app's own folder.
    /// </summary>
    public class DroidFileHelper : IFileHelper
    {
        public Stream LoadFile(string fileName) => Android.App.Application.Context.Assets.Open(fileName);

        /// <summary>
        /// This looks in the personal folder through GetDbFilePath, not in the assets that LoadFile
        /// opens. An asset name therefore reports false unless a copy exists there.
        /// </summary>
        public bool IsFileExist(string filename) => File.Exists(GetDbFilePath(filename));

        public string GetSystemVersion() => Build.VERSION.Release;

        public async Task<bool> RequestStoragePermission()
        {
            return await Permissions.RequestAsync<Permissions.StorageWrite>() == PermissionStatus.Granted;
        }

        public string GetDbFilePath(string filename) => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), filename);
    }

    /// <summary>
    /// The camera permission that the scanner needs, and the app's version.
    /// </summary>
    public class DroidNativeFunctions : INativeFunctions
    {
        public async Task<bool> RequestZxingPermission()
        {
            return await Permissions.RequestAsync<Permissions.Camera>() == PermissionStatus.Granted;
        }

        public async Task<bool> GetZxingPermission()
        {
            return await Permissions.CheckStatusAsync<Permissions.Camera>() == PermissionStatus.Granted;
        }

        public string AppVersionName() => AppInfo.VersionString;
    }
}
