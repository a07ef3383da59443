/*
 * Reads the original pixel width and height of an image held in memory by handing its bytes to the
 * FFImageLoading service and waiting for that service's success or error callback. ImageSize
 * stores the bytes in a static field, and the stream factory later wraps them in a MemoryStream
 * when the loader asks for them.
 */
using FFImageLoading;
using FFImageLoading.Config;
using FFImageLoading.Work;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WelviVan.Helpers
{
    public static class ImageSizer
    {
        /// <summary>
        /// The stream factory reads this when the loader runs, so it holds the bytes from the most
        /// recent ImageSize call.
        /// </summary>
        public static byte[] theImageBytes;

        private static Task<Stream> GetStreamFromImageByte(CancellationToken ct)
        {
            var bytes = theImageBytes;
            var source = new TaskCompletionSource<Stream>();
            // The result is set at once, so the loader gets a task that has already completed.
            source.TrySetResult(new MemoryStream(bytes));
            return source.Task;
         }

        public static async Task<Size> ImageSize(byte[] ImageSourceUri)
        {
            theImageBytes = ImageSourceUri;

            var tcs = new TaskCompletionSource<Size>();
            var config = new Configuration
            {
                ExecuteCallbacksOnUIThread = true
            };
            ImageService.Instance.Initialize(config);
            var task = ImageService.Instance.LoadStream(GetStreamFromImageByte);

            task.Error((e) =>
            {
                // The inner exception is passed on when there is one, otherwise the error itself.
                tcs.TrySetException(e.InnerException ?? e);
            })
            .Success((info, result) =>
            {
                var height = info.OriginalHeight;
                var width = info.OriginalWidth;

                // The size comes from the original image dimensions, not from any downsampled
                // copy.
                tcs.TrySetResult(new Size() { Width = width, Height = height });
            })
            .Preload();

            return await tcs.Task;
        }
    }
}
