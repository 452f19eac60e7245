// Part of the stand-in for the Android host: the device services that the Android head registers,
// done on this machine (files in a data folder, permissions granted unless refused, sharing to a
// file); messaging and billing are the shared stand-ins of stubs/Messaging.
using System;
using System.IO;
using System.Threading.Tasks;
using Math.Shared.Interface;
using Math.Shared.Interfaces;
using Math.Shared.Service;

namespace Math.Host
{
    class FileHelper : IFileHelper
    {
        readonly string _dir;

        public FileHelper(string dir)
        {
            _dir = dir;
        }

        public Stream LoadFile(string fileName) => File.OpenRead(Path.Combine(_dir, fileName));

        public bool IsFileExist(string filename) => File.Exists(Path.Combine(_dir, filename));

        public string GetSystemVersion() => Environment.OSVersion.VersionString;

        public Task<bool> RequestStoragePermission() => Task.FromResult(true);

        public string GetDbFilePath(string filename) => Path.Combine(_dir, filename);
    }

    /// <summary>
    /// The device's own functions; the camera permission is granted unless the user refuses it.
    /// </summary>
    public class NativeFunctions : INativeFunctions
    {
        public bool CameraPermission { get; set; } = true;

        public Task<bool> RequestZxingPermission() => Task.FromResult(CameraPermission);

        public Task<bool> GetZxingPermission() => Task.FromResult(CameraPermission);

        public string AppVersionName() => typeof(MathApp).Assembly.GetName().Version.ToString(3);
    }

    /// <summary>
    /// Sharing writes the current screen's text to share.txt in the data folder.
    /// </summary>
    class ScreenShareManager : IShareManager
    {
        readonly Screen _screen;
        readonly string _dir;

        public ScreenShareManager(Screen screen, string dir)
        {
            _screen = screen;
            _dir = dir;
            ShareManager = this;
        }

        public IShareManager ShareManager { get; set; }

        public bool ShareMessage(string PicUrl)
        {
            var path = Path.Combine(_dir, "share.txt");
            File.WriteAllText(path, _screen.Render(false));
            Console.WriteLine("(shared to " + path + ")");
            return true;
        }
    }
}
