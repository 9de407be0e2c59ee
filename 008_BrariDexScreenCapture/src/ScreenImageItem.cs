/*
 * Pairs a device language with its screen bitmap and the language's display name. The image can
 * come from a file, a stream or a ready Image. File and stream input is copied into a private
 * memory stream that this item keeps referenced, because a GDI+ image loaded from a stream needs
 * that stream kept open.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using BrariDex.Infrastructure;
using System.Drawing;

namespace BrariDex.ScreenCapture
{
    public class ScreenImageItem
    {
        private Stream _stream;

        public ScreenImageItem(FH950Languages.eLanguageID languageId, String imageFilename)
        {
            FileStream fileStream = null;

            try
            {
                fileStream = new FileStream(imageFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
                Init(languageId, fileStream);
            }
            finally
            {
                // The file is closed once its contents are copied, so it does not stay locked.
                if (fileStream != null) fileStream.Close();
            }
        }

        public ScreenImageItem(FH950Languages.eLanguageID languageId, Stream imageStream)
        {
            Init(languageId, imageStream);
        }

        public ScreenImageItem(FH950Languages.eLanguageID languageId, System.Drawing.Image image)
        {
            this.LanguageId = languageId;
            this.LanguageName = FH950Languages.GetName(LanguageId);
            this.ScreenImage = image;
        }

        private void Init(FH950Languages.eLanguageID languageId, Stream imageStream)
        {
            this.LanguageId = languageId;
            this.LanguageName = FH950Languages.GetName(LanguageId);

            _stream = new MemoryStream();
            // The source stream must be seekable. It is rewound before copying and again
            // afterwards, leaving its position at zero.
            imageStream.Position = 0;  // ensure that the next CopyTo() begins copying from the right point.
            imageStream.CopyTo(_stream);
            _stream.Position = 0;
            imageStream.Position = 0;  // reset the position of the original stream.
            this.ScreenImage = System.Drawing.Image.FromStream(_stream);
        }

        public FH950Languages.eLanguageID LanguageId { get; private set; }
        public String LanguageName { get; private set; }
        public System.Drawing.Image ScreenImage { get; private set; }
    }
}
