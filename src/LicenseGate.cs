using System;
using SimpleRegister;
using Simple.FileFunctions;

namespace Simple.Workflow.Licensing
{
    /// <summary>
    /// License gate for the workflow hosts. The check runs once per process and its result is cached.
    /// </summary>
    public static class LicenseGate
    {
        private static readonly object Lock = new object();
        private static readonly RegObject Reg = new RegObject();

        private static bool _checked;
        private static LicenseOutcome _outcome = LicenseOutcome.Denied;

        /// <summary>The current license type; BadLicense until a check has run or when the check failed.</summary>
        public static LicenseType CurrentLicense { get; private set; } = LicenseType.BadLicense;

        /// <summary>What the gate allows this run to do.</summary>
        public static LicenseOutcome Outcome { get { return _outcome; } }

        /// <summary>True once the check has run and the outcome is not Denied.</summary>
        public static bool IsAllowed { get { lock (Lock) { return _checked && _outcome != LicenseOutcome.Denied; } } }

        /// <summary>User-safe reason the license will not run: expired, transferred, or none found.</summary>
        public static string DenialMessage
        {
            get
            {
                // The message text is chosen only from the license type, so before Ensure runs it
                // shows the "no license" text.
                string oemName = Reg32.GetOEMName("SimpleIndex");
                switch (CurrentLicense)
                {
                    case LicenseType.ExpiredLicense:
                        return "The " + oemName + " license on this machine has expired. Run " + oemName +
                            " interactively to renew or enter a new license.";
                    case LicenseType.TransferredLicense:
                        return "The " + oemName + " license on this machine has been transferred to another " +
                            "computer. Run " + oemName + " interactively to activate a license.";
                    default:
                        return "No active " + oemName + " license or trial was found on this machine. Run " +
                            oemName + " interactively to activate one.";
                }
            }
        }

        /// <summary>
        /// Verify once per process and remember the answer. With interactive=true the activation dialog is
        /// shown when no license is active.
        /// </summary>
        public static LicenseOutcome Ensure(bool interactive)
        {
            lock (Lock)
            {
                if (_checked) return _outcome;
                // Set before the work so a throwing check still counts as done; later calls return
                // the cached Denied instead of retrying.
                _checked = true;
                try
                {
                    Reg.ActiveProgram = SimpleProgram.SimpleIndex;
                    Reg.ProgramVersion = ProgramVersion();
                    Reg.CheckRegistration();
                    // Only a zero or negative code opens the dialog, so an already licensed
                    // machine never sees it; the code is re-read afterwards because the dialog can
                    // change it.
                    if (interactive && Reg.CurrentLicense <= 0) Reg.Show(false);
                    CurrentLicense = Reg.CurrentLicense;
                    // Negative codes deny even when ExitAfterRegister is false, zero means trial
                    // and positive means a full license; a requested exit after registering denies
                    // regardless of the code.
                    _outcome = CurrentLicense < 0 || Reg.ExitAfterRegister ? LicenseOutcome.Denied
                             : CurrentLicense > 0 ? LicenseOutcome.Licensed
                             : LicenseOutcome.Trial;
                    ReadFeatures();
                }
                catch (Exception ex)
                {
                    // Any failure in the check denies the run and resets the license to
                    // BadLicense.
                    Diag.Warn("License check failed: " + ex);
                    CurrentLicense = LicenseType.BadLicense;
                    _outcome = LicenseOutcome.Denied;
                }
                return _outcome;
            }
        }

        /// <summary>QuickBooks feature (type 40) active.</summary>
        public static bool QuickBooksEnabled { get; private set; }
        /// <summary>Server license (type 17) active.</summary>
        public static bool ServerMode { get; private set; }
        /// <summary>Pro tier license (types 6, 31, 0).</summary>
        public static bool ProLicensed { get; private set; }
        /// <summary>E-mail feature (type 39) active, or Pro tier.</summary>
        public static bool EmailLicensed { get; private set; }
        /// <summary>SharePoint feature (type 41) active, or Pro tier.</summary>
        public static bool SharePointLicensed { get; private set; }
        /// <summary>ISIS feature (type 16) active, or Unlimited.</summary>
        public static bool IsisLicensed { get; private set; }

        private static void ReadFeatures()
        {
            // A denied run reports no features, even if the registration object would say some are
            // active.
            if (_outcome == LicenseOutcome.Denied)
            {
                QuickBooksEnabled = false; ServerMode = false; ProLicensed = false;
                EmailLicensed = false; SharePointLicensed = false; IsisLicensed = false; return;
            }
            try
            {
                LicenseType qb = LicenseType.QuickBooksActive; QuickBooksEnabled = Reg.IsActive(ref qb);
                LicenseType sv = LicenseType.Server; ServerMode = Reg.IsActive(ref sv);
                // Pro tier is derived from the main license type, not from a per-feature query.
                ProLicensed = CurrentLicense == LicenseType.QuickBooksPro ||
                              CurrentLicense == LicenseType.QuickBooksPRO2CS ||
                              CurrentLicense == LicenseType.Unlimited;
                LicenseType em = LicenseType.AutoMail;
                EmailLicensed = ProLicensed || Reg.IsActive(ref em);
                LicenseType sp = LicenseType.AutoSharePoint;
                SharePointLicensed = ProLicensed || Reg.IsActive(ref sp);
                LicenseType isis = LicenseType.ISISActive;
                // Unlimited unlocks ISIS here, but Pro tier alone does not, unlike e-mail and
                // SharePoint.
                IsisLicensed = Reg.IsActive(ref isis) || CurrentLicense == LicenseType.Unlimited;
            }
            catch (Exception ex)
            {
                // Feature flags only; a failure here does not deny the run.
                Diag.Warn("Could not read the license feature flags: " + ex);
                QuickBooksEnabled = false; ServerMode = false; ProLicensed = false;
                EmailLicensed = false; SharePointLicensed = false; IsisLicensed = false;
            }
        }

        /// <summary>Show the activation dialog on demand and apply the result.</summary>
        public static void ShowActivation()
        {
            lock (Lock)
            {
                // The first call runs the normal check interactively; only later calls force the
                // dialog, so it never opens twice in one call.
                if (!_checked) { Ensure(true); return; }
                // Ensure is reentered under the same lock above, which works because C# monitors
                // are reentrant.
                Reg.Show(true);
                CurrentLicense = Reg.CurrentLicense;
                _outcome = CurrentLicense < 0 || Reg.ExitAfterRegister ? LicenseOutcome.Denied
                         : CurrentLicense > 0 ? LicenseOutcome.Licensed
                         : LicenseOutcome.Trial;
                ReadFeatures();
            }
        }

        public static string Describe()
        {
            LicenseType now = CurrentLicense;
            string label;
            try
            {
                // A failure while looking up the label falls back to the enum name rather than
                // throwing.
                label = Reg.GetLicenseString(ref now);
            }
            catch
            {
                label = now.ToString();
            }
            // An empty label falls back to the enum name so the description is never blank.
            if (string.IsNullOrWhiteSpace(label)) label = now.ToString();
            label = AppBranding.Rebrand(label);
            // Reads the outcome without the lock, so a concurrent ShowActivation can pair an old
            // label with a new outcome.
            return _outcome == LicenseOutcome.Trial ? label + " (trial)" : label;
        }

        // Major.Minor.Build of the entry assembly (or this assembly when there is none).
        private static string ProgramVersion()
        {
            try
            {
                var v = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(LicenseGate).Assembly)
                        .GetName().Version;
                return v == null ? "1.0.0" : v.Major + "." + v.Minor + "." + v.Build;
            }
            catch { return "1.0.0"; }
        }
    }

    public enum LicenseOutcome
    {
        /// <summary>A full license is active.</summary>
        Licensed,
        /// <summary>Trial period active.</summary>
        Trial,
        /// <summary>No usable license, or the check failed.</summary>
        Denied
    }
}
