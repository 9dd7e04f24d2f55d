// Stand-in for the maker's registration library (namespace SimpleRegister), which cannot be had here.
// It always refuses: no licence and no trial is ever active, and no setting, file or call changes that.
namespace SimpleRegister
{
    /// <summary>The programs the registration library checks.</summary>
    public enum SimpleProgram
    {
        SimpleIndex
    }

    /// <summary>License codes: negative codes deny, zero and positive ones are licence and feature types.</summary>
    public enum LicenseType
    {
        TransferredLicense = -3,
        ExpiredLicense = -2,
        BadLicense = -1,
        Unlimited = 0,
        QuickBooksPro = 6,
        ISISActive = 16,
        Server = 17,
        QuickBooksPRO2CS = 31,
        AutoMail = 39,
        QuickBooksActive = 40,
        AutoSharePoint = 41
    }

    /// <summary>Registration check that never finds a licence or a trial.</summary>
    public class RegObject
    {
        public SimpleProgram ActiveProgram { get; set; }
        public string ProgramVersion { get; set; }

        /// <summary>Always BadLicense.</summary>
        public LicenseType CurrentLicense { get { return LicenseType.BadLicense; } }

        /// <summary>No exit is requested after registering.</summary>
        public bool ExitAfterRegister { get { return false; } }

        /// <summary>Finds no registration, so the license stays refused.</summary>
        public void CheckRegistration()
        {
        }

        /// <summary>Opens no dialog and activates nothing.</summary>
        public void Show(bool force)
        {
        }

        /// <summary>No license type or feature is ever active.</summary>
        public bool IsActive(ref LicenseType type)
        {
            return false;
        }

        /// <summary>The label of a license type: its name.</summary>
        public string GetLicenseString(ref LicenseType type)
        {
            return type.ToString();
        }
    }
}
