/*
 * Backup targets: upload to a web service, export to a file, or the latest report.
 */
namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public enum BackupType
    {
        UploadToWebService,

        ExportToFile,

        LatestReport
    }
}
