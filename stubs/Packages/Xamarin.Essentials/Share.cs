// Stand-in for Xamarin.Essentials' Share, ShareFileRequest and ShareFile: sharing a file hands
// the phone a send intent with the file's path on the current activity.
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Essentials
{
    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            var intent = new Intent(Intent.ActionSend)
                .PutExtra(Intent.ExtraStream, request.File.FullPath)
                .PutExtra(Intent.ExtraSubject, request.Title);
            Platform.CurrentActivity.StartActivity(intent);
            return Task.CompletedTask;
        }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
