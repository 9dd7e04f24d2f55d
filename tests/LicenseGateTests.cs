/*
 * Checks that LicenseGate denies the run, reports every feature off and builds its texts through
 * OEM branding while RegObject finds no licence or trial. Each test calls Ensure(false) or
 * ShowActivation itself before asserting, so none of them depends on another having run first.
 */
using Simple.FileFunctions;
using SimpleRegister;
using Simple.Workflow.Licensing;
using Xunit;

namespace Simple.Workflow.Tests
{
    /// <summary>
    /// LicenseGate keeps its state per process, so each test holds whichever of them runs first.
    /// </summary>
    public class LicenseGateTests
    {
        [Fact]
        public void EnsureDeniesWithoutLicenseAndReportsNoFeatures()
        {
            Assert.Equal(LicenseOutcome.Denied, LicenseGate.Ensure(false));
            Assert.Equal(LicenseOutcome.Denied, LicenseGate.Outcome);
            Assert.False(LicenseGate.IsAllowed);
            Assert.Equal(LicenseType.BadLicense, LicenseGate.CurrentLicense);
            // Every feature flag must read false once the license is denied.
            Assert.False(LicenseGate.QuickBooksEnabled);
            Assert.False(LicenseGate.ServerMode);
            Assert.False(LicenseGate.ProLicensed);
            Assert.False(LicenseGate.EmailLicensed);
            Assert.False(LicenseGate.SharePointLicensed);
            Assert.False(LicenseGate.IsisLicensed);
        }

        [Fact]
        public void DenialMessageSaysNoLicenseWithOemName()
        {
            LicenseGate.Ensure(false);
            // The expected text is built from Reg32's name, so it matches whatever OEM branding is
            // in place.
            string oemName = Reg32.GetOEMName("SimpleIndex");
            Assert.Equal("No active " + oemName + " license or trial was found on this machine. Run " +
                oemName + " interactively to activate one.", LicenseGate.DenialMessage);
        }

        [Fact]
        public void ShowActivationLeavesRunDenied()
        {
            // No Ensure call here; Show activates nothing, so the outcome must still be Denied.
            LicenseGate.ShowActivation();
            Assert.Equal(LicenseOutcome.Denied, LicenseGate.Outcome);
            Assert.False(LicenseGate.IsAllowed);
        }

        [Fact]
        public void DescribeGivesRebrandedLabelWithoutTrial()
        {
            LicenseGate.Ensure(false);
            LicenseType now = LicenseGate.CurrentLicense;
            // The expected label is rebuilt the same way: the license name from a fresh RegObject,
            // then rebranded. Describe must return exactly that label with nothing appended.
            string label = AppBranding.Rebrand(new RegObject().GetLicenseString(ref now));
            Assert.Equal(label, LicenseGate.Describe());
        }
    }
}
