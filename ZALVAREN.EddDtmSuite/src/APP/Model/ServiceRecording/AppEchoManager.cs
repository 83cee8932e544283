using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model.Communication;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording
{
    /// <summary>
    /// Records the echo curves of a service recording into one file: each uploaded diagram is
    /// appended as a shot, and Close writes the file.
    /// </summary>
    public class AppEchoManager
    {
        private DtmContext _context;
        private string _fileName;
        private readonly List<EchoDiagram> _shots = new List<EchoDiagram>();

        public void SetEnv(InstanceVariables devData, DtmContext context, TextProvider dictionary)
        {
            _context = context;
        }

        public void CreatEcho(string fileName)
        {
            _fileName = fileName;
            _shots.Clear();
        }

        /// <summary>
        /// The request the echo loader of the device's platform fills: every curve, default resolution.
        /// </summary>
        public object GetEchoCurveRequest()
        {
            EchoCurve.EchoCurvesSelection all = (EchoCurve.EchoCurvesSelection)ushort.MaxValue;
            if (_context != null && _context.Plattform == "P3")
                return new EchoCurveRequestP3 { Curves = all };
            return new EchoCurveRequestP2 { Curves = all };
        }

        public void SetDataItems(object request)
        {
            EchoDiagram data = (request as EchoCurveRequestP3)?.Data ?? (EchoDiagram)(request as EchoCurveRequestP2)?.Data;
            if (data != null)
                _shots.Add(data);
        }

        public bool Close()
        {
            if (string.IsNullOrEmpty(_fileName))
                return false;
            try
            {
                File.WriteAllText(_fileName, JsonConvert.SerializeObject(_shots,
                    new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
