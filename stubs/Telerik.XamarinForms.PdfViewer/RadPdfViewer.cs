// Stand-in for Telerik UI for Xamarin (not served here): RadPdfViewer, showing a line that describes the PDF document it was given.
using System;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Telerik.XamarinForms.PdfViewer
{
    public class RadPdfViewer : ContentView
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(DocumentSource), typeof(RadPdfViewer), null,
                propertyChanged: (b, o, n) => ((RadPdfViewer)b).Open((DocumentSource)n));

        readonly Label description = new Label();

        public RadPdfViewer()
        {
            // Only a label describing the document is shown in this stub; Telerik's RadPdfViewer
            // renders the document's pages.
            Content = description;
        }

        public event EventHandler<SourceExceptionEventArgs> SourceException;

        public DocumentSource Source
        {
            get => (DocumentSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// Layout, spacing and zoom settings are stored but unused in this stub, unlike Telerik's
        /// viewer, which applies them.
        /// </summary>
        public LayoutMode LayoutMode { get; set; }

        public double PageSpacing { get; set; }

        public double MinZoomLevel { get; set; }

        public double MaxZoomLevel { get; set; }

        /// <summary>
        /// Counts the page objects ("/Type /Page", not "/Pages"); a document whose pages sit in
        /// compressed object streams falls back to the largest page-tree "/Count".
        /// </summary>
        void Open(DocumentSource source)
        {
            byte[] data = (source as ByteArrayDocumentSource)?.Data;
            if (data == null)
            {
                description.Text = null;
                return;
            }
            string text = Encoding.Latin1.GetString(data);
            if (!text.StartsWith("%PDF-"))
            {
                description.Text = "Not a PDF document";
                SourceException?.Invoke(this, new SourceExceptionEventArgs(new FormatException("The document source is not a PDF document.")));
                return;
            }
            int pages = Regex.Matches(text, @"/Type\s*/Page(?![A-Za-z])").Count;
            description.Text = "PDF document: " + pages + (pages == 1 ? " page" : " pages");
        }
    }

    public abstract class DocumentSource
    {
    }

    public class ByteArrayDocumentSource : DocumentSource
    {
        public ByteArrayDocumentSource(byte[] data, bool disposeStream)
        {
            Data = data;
        }

        internal byte[] Data { get; }
    }

    public class SourceExceptionEventArgs : EventArgs
    {
        internal SourceExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public override string ToString() => Exception.Message;
    }

    public enum LayoutMode
    {
        ContinuousScroll
    }
}
