using Net.Codecrete.QrCodeGenerator;

namespace BellaVan
{
    /// <summary>
    /// QR encoding of a text (UTF-8, error correction level M) as its grid of dark modules, without
    /// the quiet zone: frmMobilePair.QrBitmap draws that itself.
    /// </summary>
    internal static class clsQrCode
    {
        /// <summary>[column, row] is true for a dark module; the grid is square.</summary>
        public static bool[,] Encode(string text)
        {
            QrCode qr = QrCode.EncodeText(text ?? "", QrCode.Ecc.Medium);
            var modules = new bool[qr.Size, qr.Size];
            for (int row = 0; row < qr.Size; row++)
                for (int column = 0; column < qr.Size; column++)
                    modules[column, row] = qr.GetModule(column, row);
            return modules;
        }
    }
}
