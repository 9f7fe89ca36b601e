using System.Drawing;

namespace Lorvolin.RapidConfiguration.Barcode
{
    /// <summary>
    /// Information struct of barcode
    /// </summary>
    internal class BarcodeInfo
    {
        /// <summary>
        /// Owned image. Assigning a different image through Picture disposes the old one, so
        /// callers must not keep using an image once it has been replaced.
        /// </summary>
        private Image picture;

        /// <summary>
        /// Barcode title
        /// </summary>
        internal string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Barcode type
        /// </summary>
        internal BarcodeType ParcType
        {
            get;
            set;
        }

        /// <summary>
        /// Data start offset in all
        /// </summary>
        internal int DataOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Data length
        /// </summary>
        internal int DataLen
        {
            get;
            set;
        }

        /// <summary>
        /// Full data length
        /// </summary>
        internal int FullDataLen
        {
            get;
            set;
        }

        /// <summary>
        /// Get barcode size
        /// </summary>
        internal Size Size
        {
            get;
            set;
        }

        /// <summary>
        /// Get barcode printing ratio
        /// </summary>
        internal float ScaleMax
        {
            get;
            set;
        }

        /// <summary>
        /// Barcode as image
        /// </summary>
        internal Image Picture
        {
            get
            {
                return picture;
            }

            set
            {
                // Reassigning the same instance must not dispose it, because that would leave the
                // property holding a disposed image.
                if ((picture != null) && (picture != value))
                {
                    picture.Dispose();
                }

                picture = value;
            }
        }

        /// <summary>
        /// Initialize all member part
        /// </summary>
        /// <param name="type">barcode type</param>
        /// <param name="title">barcode title</param>
        internal BarcodeInfo(BarcodeType type, string title)
        {
            this.ParcType = type;
            this.Title = title;
        }
    }
}
