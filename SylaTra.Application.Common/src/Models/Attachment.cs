namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Attachment.
    /// </summary>
    public class Attachment
    {
        /// <summary>
        /// Gets or sets the data content.
        /// </summary>
        /// <value>The data content.</value>
        public byte[] DataContent { get; set; }
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName { get; set; }
        /// <summary>
        /// Gets or sets the type of the format.
        /// </summary>
        /// <value>The type of the format.</value>
        public string FormatType { get; set; }
    }
}
