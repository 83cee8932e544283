using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// The peak values (user and service min/max), diagnosis values, comparison echo curves and
    /// SIL function test curve of one device, as kept with a service recording or documentation.
    /// </summary>
    public class PeakIndicators : XmlSerializableObject<PeakIndicators>
    {
        public string DeviceId { get; set; }
        public string DtmVersion { get; set; }
        public string DeviceTag { get; set; }
        public string DeviceName { get; set; }
        public string Serialnumber { get; set; }
        public string SerialnumberAscii { get; set; }

        /// <summary>
        /// UTC time of the reading, sortable format.
        /// </summary>
        public string BackupDate { get; set; }

        public string SilFunctionTestCurve { get; set; }

        public List<PeakIndicator> UserPeakIndicators { get; set; } = new List<PeakIndicator>();
        public List<PeakIndicator> ServicePeakIndicators { get; set; } = new List<PeakIndicator>();
        public List<DiagnosisIndicator> DiagnosisIndicators { get; set; } = new List<DiagnosisIndicator>();
        public List<ComparisonEchocurve> ComparisonEchocurves { get; set; } = new List<ComparisonEchocurve>();

        /// <summary>
        /// The user peak indicator of that name; a new one is added when there is none yet.
        /// </summary>
        public PeakIndicator GetUserPeakIndicator(string name)
        {
            return GetOrAdd(UserPeakIndicators, name, n => new PeakIndicator { Name = n });
        }

        public PeakIndicator GetServicePeakIndicator(string name)
        {
            return GetOrAdd(ServicePeakIndicators, name, n => new PeakIndicator { Name = n });
        }

        public DiagnosisIndicator GetDiagnosisIndicators(string name)
        {
            return GetOrAdd(DiagnosisIndicators, name, n => new DiagnosisIndicator { Name = n });
        }

        public ComparisonEchocurve GetComparisonEchocurve(string name)
        {
            return GetOrAdd(ComparisonEchocurves, name, n => new ComparisonEchocurve { Name = n });
        }

        private static T GetOrAdd<T>(List<T> list, string name, Func<string, T> create) where T : class, INamedIndicator
        {
            var item = list.FirstOrDefault(i => i.Name == name);
            if (item == null)
            {
                item = create(name);
                list.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Writes the indicators as XML to the file; false when it cannot be written.
        /// </summary>
        public bool Serialize(string fileName)
        {
            try
            {
                File.WriteAllText(fileName, Serialize());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public interface INamedIndicator
    {
        string Name { get; }
    }

    /// <summary>
    /// Minimum and maximum of one measured value, with the times they occurred (seconds since
    /// 1970, UTC).
    /// </summary>
    public class PeakIndicator : INamedIndicator
    {
        [XmlAttribute]
        public string Name { get; set; }
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public long MinTime { get; set; }
        public long MaxTime { get; set; }
        public int Unit { get; set; }
        public int Format { get; set; }
        public string MinLabelTextId { get; set; }
        public string MaxLabelTextId { get; set; }
    }

    public class DiagnosisIndicator : INamedIndicator
    {
        [XmlAttribute]
        public string Name { get; set; }
        public string Value { get; set; }
        public int Unit { get; set; }
        public int Format { get; set; }
        public string LabelTextId { get; set; }
    }

    public class ComparisonEchocurve : INamedIndicator
    {
        [XmlAttribute]
        public string Name { get; set; }
        public string ComparisonEchoCurve { get; set; }
    }
}
