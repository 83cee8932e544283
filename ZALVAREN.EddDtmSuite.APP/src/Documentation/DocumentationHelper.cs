using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Interfaces;
using ZALVAREN.EddDtmSuite.APP.PictureGeneration;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using Zalvaren.App.Core.Ioc;
using Xamarin.Essentials;

namespace ZALVAREN.EddDtmSuite.APP.Documentation
{
    /// <summary>
    /// Documents a device after its safety parameters were locked: the documentation of the
    /// device data is generated, written as XML and handed to the data system upload, which
    /// deletes the file when it is done.
    /// </summary>
    public static class DocumentationHelper
    {
        /// <param name="deviceModel">The connected device.</param>
        /// <param name="functionName">What asked for the documentation; it names the file.</param>
        /// <param name="comment">The comment printed on the cover; none when null.</param>
        public static Task GenerateDocumentation(DeviceDataModel deviceModel, string functionName, string comment)
        {
            if (deviceModel == null || !deviceModel.IsConnected)
            {
                return Task.CompletedTask;
            }

            return Task.Run(() =>
            {
                var doc = new ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation();
                doc.SetEnvironmentDeviceDocumentation(deviceModel.DevData,
                    deviceModel.ParameterList,
                    deviceModel.TransactionList,
                    deviceModel.Context,
                    deviceModel.Dictionary,
                    deviceModel.Pages,
                    deviceModel.ParameterTree,
                    deviceModel.Context.EventListLabels?.GetData() as EventListLabels,
                    deviceModel.Context.EventListEnums?.GetData() as SelectionLists,
                    true,
                    SensorDocumentation.PictureGenerator,
                    PrintSelection.Standard,
                    null,
                    null);
                doc.GenerateDocumentation(comment);

                var serialNumber = DtmMethodsBase.NormalizeForFileName(DeviceDataModel.GetSerialnumber(deviceModel.DevData, true),
                    DeviceDataModel.GetSerialnumber(deviceModel.DevData, false));
                var fileName = $"{serialNumber}_{functionName}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.xml";
                var filePath = Path.Combine(FileSystem.CacheDirectory, fileName);
                using (var stream = File.Create(filePath))
                {
                    new XmlSerializer(typeof(Navigation)).Serialize(stream, doc.Document);
                }

                Ioc.Current.GetInstance<IDocumentationService>().StartDataSystemUpload(fileName, filePath, _ => File.Delete(filePath));
            });
        }
    }
}
