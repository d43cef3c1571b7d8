// Stand-in for the spreadsheet vendor's licence registration that comes with XlsIO (not served).
// The ClosedXML-based replacement takes no licence key: registering one has no effect.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}
