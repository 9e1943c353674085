/*
 * Holds one suggested record's ID, code, title, detail and score, and renders it as display text.
 */
using System;
using System.Text;

namespace BellaVan.Classes.Ai
{
    /// <summary>یک رکورد پیشنهادی از بانک ایهساب.</summary>
    internal sealed class AiMatch
    {
        public long ID;
        public long Code;
        public string Title = "";
        public string Detail = "";
        public double Score;

        public override string ToString()
        {
            // Detail is appended after a dash only when non-empty, and the joined text goes
            // through clsDigits.Convert.
            return clsDigits.Convert(Title + (Detail.Length > 0 ? "  —  " + Detail : ""));
        }
    }
}
