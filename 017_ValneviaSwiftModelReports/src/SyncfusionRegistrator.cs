/*
 * Registers the Syncfusion license key before any XlsIO workbook is created.
 */
using Syncfusion.Licensing;

namespace Valnevia.Swift.Model.Reports;

public static class SyncfusionRegistrator
{
    public static void RegisterLicense()
    {
        SyncfusionLicenseProvider.RegisterLicense(
            "SYNCFUSION_LICENSE_KEY_PLACEHOLDER");
    }
}
