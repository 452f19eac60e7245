// Stand-in for Plugin.Media (not served here): the photo picker is the host's user, who answers a
// pick with the path of a picture (`pick PATH`).
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        Medium,
        Small
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }

    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }

        Task<bool> Initialize();

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public class MediaImplementation : IMedia
    {
        TaskCompletionSource<MediaFile> _pick;

        public bool IsPickPhotoSupported => true;

        /// <summary>
        /// The picker is open, waiting for the user's picture.
        /// </summary>
        public bool IsPicking => _pick != null;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            _pick = new TaskCompletionSource<MediaFile>();
            return _pick.Task;
        }

        /// <summary>
        /// The user picks the picture at path, or cancels with null; false when no picker is open.
        /// </summary>
        public bool Picked(string path)
        {
            var pick = _pick;
            if (pick == null) return false;
            _pick = null;
            pick.SetResult(path == null ? null : new MediaFile(path));
            return true;
        }
    }

    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }
}
