/*
 * Holds a field's name, group, hint and mission-only flag as plain public data.
 */
using System.Windows.Forms;

namespace BellaVan.Letters {
    internal sealed class LetterField {
        public string Name;
        public string Group;
        public string Hint;
        public bool MissionOnly;
        /// <summary>
        /// Returns Name unchanged, so a field whose Name was never set gives null.
        /// </summary>
        public override string ToString() {
            return Name;
        }
    }
}
