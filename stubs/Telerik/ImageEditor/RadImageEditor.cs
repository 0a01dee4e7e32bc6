// Stands in for Telerik UI for Xamarin's RadImageEditor and ImageFormat (Telerik.XamarinForms.ImageEditor): a view holding an image source that it saves to a stream.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Telerik.XamarinForms.ImageEditor
{
    public enum ImageFormat
    {
        Jpeg
    }

    public class RadImageEditor : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(RadImageEditor), null);

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// Writes the bytes of the image source to the stream. No edits are made here, so the bytes
        /// are written as they are: format and quality do not re-encode them.
        /// </summary>
        public async Task SaveAsync(Stream outputStream, ImageFormat format, double quality)
        {
            using (Stream input = await OpenSourceAsync())
            {
                await input.CopyToAsync(outputStream);
            }
        }

        private Task<Stream> OpenSourceAsync()
        {
            switch (Source)
            {
                case StreamImageSource streamSource:
                    return streamSource.Stream(CancellationToken.None);
                case FileImageSource fileSource:
                    return Task.FromResult<Stream>(File.OpenRead(fileSource.File));
                default:
                    throw new NotSupportedException($"Cannot read the bytes of image source {Source}.");
            }
        }
    }
}
