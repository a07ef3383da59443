// Stand-in for FFImageLoading (not served here): loads an image stream and reads its pixel size from the PNG or JPEG header.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Config;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading
{
    public interface IImageService
    {
        void Initialize(Configuration configuration);
        TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream);
    }

    public class ImageService : IImageService
    {
        public static IImageService Instance { get; } = new ImageService();

        internal static Configuration Config = new Configuration();

        public void Initialize(Configuration configuration)
        {
            Config = configuration;
        }

        public TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream) => new TaskParameter(stream);
    }

    public static class TaskParameterExtensions
    {
        /// <summary>
        /// Loads the image in the background, then calls Success with its size or Error with the
        /// failure wrapped as InnerException.
        /// </summary>
        public static void Preload(this TaskParameter parameters)
        {
            // Unlike FFImageLoading, whose Preload decodes the image and keeps it in its cache,
            // this stub reads the whole stream only to take the width and height from the header,
            // and keeps nothing.
            Task.Run(async () =>
            {
                Action callback;
                try
                {
                    var memory = new MemoryStream();
                    using (Stream stream = await parameters.Stream(CancellationToken.None))
                    {
                        await stream.CopyToAsync(memory);
                    }
                    ImageInformation info = ImageHeader.Read(memory.ToArray());
                    callback = () => parameters.OnSuccess?.Invoke(info, LoadingResult.Stream);
                }
                catch (Exception ex)
                {
                    var error = new Exception("Image loading failed", ex);
                    callback = () => parameters.OnError?.Invoke(error);
                }
                if (ImageService.Config.ExecuteCallbacksOnUIThread)
                {
                    Device.BeginInvokeOnMainThread(callback);
                }
                else
                {
                    callback();
                }
            });
        }
    }

    static class ImageHeader
    {
        /// <summary>
        /// Only PNG and JPEG headers are read here, so other formats that FFImageLoading decodes,
        /// such as GIF, reach the Error callback.
        /// </summary>
        public static ImageInformation Read(byte[] b)
        {
            // PNG: signature, then the IHDR chunk with big-endian width and height.
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                return Size(BigEndian(b, 16, 4), BigEndian(b, 20, 4));
            }
            // JPEG: walk the segments up to a start-of-frame marker, which holds height then width.
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length && b[i] == 0xFF)
                {
                    int marker = b[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        return Size(BigEndian(b, i + 7, 2), BigEndian(b, i + 5, 2));
                    }
                    i += 2 + BigEndian(b, i + 2, 2);
                }
            }
            throw new BadImageFormatException("The data is not a PNG, GIF, BMP or JPEG image.");
        }

        static int BigEndian(byte[] b, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = value << 8 | b[offset + i];
            }
            return value;
        }

        static ImageInformation Size(int width, int height) => new ImageInformation { OriginalWidth = width, OriginalHeight = height };
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public bool ExecuteCallbacksOnUIThread { get; set; }
    }
}

namespace FFImageLoading.Work
{
    public class TaskParameter
    {
        internal readonly Func<CancellationToken, Task<Stream>> Stream;
        internal Action<Exception> OnError;
        internal Action<ImageInformation, LoadingResult> OnSuccess;

        internal TaskParameter(Func<CancellationToken, Task<Stream>> stream)
        {
            Stream = stream;
        }

        public TaskParameter Error(Action<Exception> action)
        {
            OnError = action;
            return this;
        }

        public TaskParameter Success(Action<ImageInformation, LoadingResult> action)
        {
            OnSuccess = action;
            return this;
        }
    }

    public class ImageInformation
    {
        public int OriginalWidth { get; internal set; }
        public int OriginalHeight { get; internal set; }
    }

    public enum LoadingResult
    {
        Stream
    }
}

namespace FFImageLoading.Forms
{
    /// <summary>
    /// The app only imports this namespace; this type gives it a place to exist.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
