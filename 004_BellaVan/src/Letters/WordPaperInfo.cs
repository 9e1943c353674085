/*
 * Holds page width and height, four margins, a landscape flag, optional image bytes and a note as
 * plain fields with no behaviour.
 */
using System.IO.Compression;

namespace BellaVan.Letters
{
    internal sealed class WordPaperInfo
    {
        public decimal WidthMm;
        public decimal HeightMm;
        public decimal MarginTop;
        public decimal MarginRight;
        public decimal MarginBottom;
        public decimal MarginLeft;
        public bool Landscape;
        public byte[] Image;
        public string Note;
    }
}
