using System;
using System.Windows.Forms;

namespace BellaVan.Classes
{
    /// <summary>
    /// Modular pricing: gate form launchers by the license's feature bits
    /// and per-module licenses. Without an active license no feature is open.
    /// </summary>
    internal static class clsLicenseModules
    {
        // Farsi names for refusal dialogs.
        public const string LettersTitle  = "\u0646\u0627\u0645\u0647\u200c\u0646\u06af\u0627\u0631\u06cc \u0648 \u0627\u062d\u06a9\u0627\u0645 \u0645\u0627\u0645\u0648\u0631\u06cc\u062a"; // نامه‌نگاری و احکام ماموریت
        public const string TrainingTitle = "\u0622\u0645\u0648\u0632\u0634 \u0648 \u062f\u0648\u0631\u0647\u200c\u0647\u0627\u06cc \u0622\u0645\u0648\u0632\u0634\u06cc";                       // آموزش و دوره‌های آموزشی
        public const string MobileTitle   = "\u0627\u067e \u0645\u0648\u0628\u0627\u06cc\u0644";                                                                                                   // اپ موبایل

        // Form class-name prefixes (Designer names are unique per class)
        private const string LettersPrefix  = "frmLetter";
        private const string TrainingPrefix = "frmTraining";
        private const string MobilePrefix   = "frmMobile";

        private static int borrowDepth;

        /// <summary>True when the active license carries the feature.</summary>
        public static bool Has(LicenseFeatures feature)
        {
            // Every bit of feature must be set, so a combined flag needs all of its parts. With no
            // active license, every feature is closed.
            return clsSoftLock.Active
                && (clsSoftLock.Features & feature) == feature;
        }

        public static bool Letters  { get { return Has(LicenseFeatures.Letters);  } }
        public static bool Training { get { return Has(LicenseFeatures.Training); } }
        public static bool Mobile   { get { return Has(LicenseFeatures.Mobile);   } }

        /// <summary>Training reuses the letters editor + its compose helpers.
        /// Licensed training alone unlocks those plumbing forms; the letter
        /// ribbon buttons themselves stay in the Letters gate.</summary>
        public static bool TemplatesForTraining { get { return Letters || Training; } }

        /// <summary>Opens the Letters forms for a training-only book —
        /// Dispose restores the gate. Pair with using().</summary>
        public static IDisposable BorrowLettersForTraining()
        {
            // This is a counter rather than a flag, so with nested borrows the gate closes only
            // when the outermost scope is disposed.
            borrowDepth++;
            return new BorrowScope();
        }

        /// <summary>True for a Letters form opened inside a borrow scope, or
        /// owned by a Training form or an already borrowed form.</summary>
        public static bool IsBorrowed(Form form)
        {
            if (FeatureOf(form) != LicenseFeatures.Letters) return false;
            object own;
            // Once admitted, a form stays borrowed for its lifetime, even after the scope ends.
            // The weak table does not keep the form alive.
            if (borrowed.TryGetValue(form, out own)) return true;

            // The owner chain is walked to the top, so a picker opened from an editor owned by a
            // Training form also qualifies.
            bool yes = borrowDepth > 0;
            // From an already borrowed/owned form (Editor → Picker):
            for (Form o = form.Owner; !yes && o != null; o = o.Owner)
                yes = FeatureOf(o) == LicenseFeatures.Training || borrowed.TryGetValue(o, out own);
            // Add throws on an existing key; forms already known returned at the TryGetValue
            // above.
            if (yes) borrowed.Add(form, new object());
            return yes;
        }

        /// <summary>Which licensed feature a host form depends on, by naming
        /// convention (the Designer never changes a class name).</summary>
        public static LicenseFeatures FeatureOf(Form form)
        {
            string name = form.GetType().Name;
            // This is an ordinal prefix match, so renaming a form class moves it out of a gate or
            // into one.
            if (name.StartsWith(LettersPrefix,  StringComparison.Ordinal)) return LicenseFeatures.Letters;
            if (name.StartsWith(TrainingPrefix, StringComparison.Ordinal)) return LicenseFeatures.Training;
            if (name.StartsWith(MobilePrefix,   StringComparison.Ordinal)) return LicenseFeatures.Mobile;
            return LicenseFeatures.None; // no gate
        }

        /// <summary>Which per-module license gates a host form, by naming
        /// convention (Designer class names are stable). Null when the form
        /// opens under no per-module gate.</summary>
        public static LicenseModule? ModuleOf(Form form)
        {
            return ModuleOfName(form.GetType().Name);
        }

        /// <summary>Name-only core of ModuleOf — testable without forms.</summary>
        public static LicenseModule? ModuleOfName(string name)
        {
            if (name.StartsWith("frmInstallment", StringComparison.Ordinal))
                return LicenseModule.Installment;
            // "frmAppointment" does not start with "frmAppt", so both prefixes are needed.
            if (name.StartsWith("frmAppointment", StringComparison.Ordinal)
                || name.StartsWith("frmAppt", StringComparison.Ordinal))
                return LicenseModule.Appointment;
            return null;
        }

        public static string TitleOf(LicenseFeatures feature)
        {
            switch (feature)
            {
                case LicenseFeatures.Letters:  return LettersTitle;
                case LicenseFeatures.Training: return TrainingTitle;
                case LicenseFeatures.Mobile:   return MobileTitle;
                // None and combined flags have no title.
                default: return "";
            }
        }

        /// <summary>True when the form may open and nothing was shown.
        /// False: a per-module seat gate refused it, or its feature is off —
        /// already messaged in Farsi. A Letters form borrowed by a book
        /// holding Training is allowed.</summary>
        public static bool CheckForm(Form form)
        {
            LicenseModule? mod = ModuleOf(form);
            // The seat gate applies only to a licensed module. An unlicensed module falls through
            // to the feature check below.
            if (mod.HasValue && clsModuleLicense.Licensed(mod.Value)
                && !clsModuleSeats.Holds(mod.Value))
            {
                AppMessageBox.Show(
                    clsModuleSeats.DeniedMessage ?? ("\u0628\u0631\u0627\u06cc \u0634\u0645\u0627 \u0645\u0627\u0698\u0648\u0644 \u00ab" + clsModuleLicense.Title(mod.Value) + "\u00bb \u0641\u0639\u0627\u0644 \u0646\u06cc\u0633\u062a."),
                    "\u0638\u0631\u0641\u06cc\u062a \u06a9\u0627\u0631\u0628\u0631\u0627\u0646 \u0645\u0627\u0698\u0648\u0644",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            LicenseFeatures f = FeatureOf(form);
            if (f == LicenseFeatures.None || Has(f)) return true;
            // A borrow is honored only while Training itself is licensed. IsBorrowed runs last, so
            // no form is recorded while Training is off.
            if (f == LicenseFeatures.Letters && Training && IsBorrowed(form))
                return true;

            AppMessageBox.Show(
                "\u0627\u0645\u06a9\u0627\u0646 \u00ab" + TitleOf(f) + "\u00bb \u062f\u0631 \u0644\u0627\u06cc\u0633\u0646\u0633 \u0627\u06cc\u0646 \u0633\u06cc\u0633\u062a\u0645 \u0641\u0639\u0627\u0644 \u0646\u06cc\u0633\u062a.\n\n" +
                "\u0628\u0631\u0627\u06cc \u0641\u0639\u0627\u0644 \u0634\u062f\u0646\u060c \u0628\u0627 \u067e\u0634\u062a\u06cc\u0628\u0627\u0646\u06cc \u062a\u0645\u0627\u0633 \u0628\u06af\u06cc\u0631\u06cc\u062f \u062a\u0627 \u06a9\u0644\u06cc\u062f \u0641\u0639\u0627\u0644\u200c\u0633\u0627\u0632\u06cc \u062a\u0627\u0632\u0647 \u0628\u0627 \u062a\u06cc\u06a9 \u0627\u06cc\u0646 \u0627\u0645\u06a9\u0627\u0646 \u0635\u0627\u062f\u0631 \u0634\u0648\u062f.",
                "\u0627\u0645\u06a9\u0627\u0646 \u063a\u06cc\u0631\u0641\u0639\u0627\u0644",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }

        // Letters forms admitted as borrowed, so the forms they own stay
        // permissive too.
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Form, object> borrowed =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Form, object>();

        private sealed class BorrowScope : IDisposable
        {
            private bool done;
            /// <summary>
            /// The done flag makes a second Dispose harmless, so the counter never drops below the
            /// number of borrows still open.
            /// </summary>
            public void Dispose() { if (!done) { done = true; borrowDepth--; } }
        }
    }
}
