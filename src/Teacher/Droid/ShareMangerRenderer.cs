using Android.Content;
using Android.Graphics;
using Android.Provider;
using Android.Views;
using System.IO;
using Xamarin.Essentials;
[assembly: Xamarin.Forms.Dependency(typeof(Math.Teacher.Droid.ShareMangerRenderer))]

namespace Math.Teacher.Droid
{
    public class ShareMangerRenderer : Math.Shared.Interface.IShareManager
    {
        Math.Shared.Interface.IShareManager Math.Shared.Interface.IShareManager.ShareManager { get; set; }

        /// <summary>
        /// Write data to local Move to shared directory
        /// </summary>
        /// <param name="PicUrl">Name of picture</param> 
        public bool ShareMessage(string PicUrl)
        {
            //screenshot directory
            var rootDirectory = Android.App.Application.Context.GetExternalFilesDir("resources");
            // Falls back to the app's external files root when the resources subfolder is not
            // available.
            if (rootDirectory == null)
            {
                rootDirectory = Android.App.Application.Context.GetExternalFilesDir(null);
            }
            var tempDirectory = System.IO.Path.Combine(rootDirectory.Path, "screenshot");
            if (!Directory.Exists(tempDirectory))
            {
                Directory.CreateDirectory(tempDirectory);
            }
            //Full path of screenshot
            var tempFilePath = System.IO.Path.Combine(tempDirectory, PicUrl);

            //Get window height
            View contentView = Platform.CurrentActivity.Window.DecorView;

            // Get the phone map size
            Bitmap screenshot = Bitmap.CreateBitmap(contentView.Width, contentView.Height, Bitmap.Config.Argb8888);
            //initial canvas
            Canvas canvas = new Canvas(screenshot);
            //Drawing the current screen on a canvas
            contentView.Draw(canvas);
            //If the destination path has a file, first delete the
            if (File.Exists(tempFilePath))
            {
                // The old file is deleted first so the new screenshot replaces a same-named one
                // from earlier.
                File.Delete(tempFilePath);
            }

            using (var fileStream = new FileStream(tempFilePath, FileMode.Create))
            {
                Matrix matrix = new Matrix();
                // A 1:1 scale copies the bitmap at full size.
                matrix.PostScale(1f, 1f);  //Scale size

                Bitmap smallbitmap = Bitmap.CreateBitmap(screenshot, 0, 0, contentView.Width, contentView.Height, matrix, true);
                // PNG is lossless; the quality value 100 has no effect on it.
                smallbitmap.Compress(Bitmap.CompressFormat.Png, 100, fileStream);
            }

            //Save screenshot to phone gallery to share wechat, Douyin, microblog...
            var uri = insertImageToSystem(Android.App.Application.Context, tempFilePath);
            //Share pictures via system-controlled sharing
            var shareIntent = new Intent();
            shareIntent.SetAction(Intent.ActionSend);
            // NewTask is needed because the intent is started from the application context, not an
            // activity.
            shareIntent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission | ActivityFlags.NewTask);
            // If the gallery insert fails, the share sheet opens without an attached image.
            if (!string.IsNullOrEmpty(uri))
            {
                shareIntent.PutExtra(Intent.ExtraStream, Android.Net.Uri.Parse(uri));
            }
            shareIntent.SetType("image/*");
            Android.App.Application.Context.StartActivity(shareIntent);
            return true;
        }
        /// <summary>
        /// Save screenshots, third-party sharing
        /// </summary>
        /// <param name="context"></param>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        private static string insertImageToSystem(Context context, string imagePath)
        {
            //Insert screenshots into system database for viewing in gallery
            var url = "";
            try
            {
                // Copies the file into the system media store and returns its content URI as text.
                url = Android.Provider.MediaStore.Images.Media.InsertImage(context.ContentResolver, imagePath, "Share", "分享");
            }
            catch (FileNotFoundException)
            {
            }
            return url;
        }
    }
}
