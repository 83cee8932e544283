using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording
{
    /// <summary>
    /// Records impedance curves of a service recording: each upload adds a shot, stopping writes
    /// the file.
    /// </summary>
    public class AppImpedanceCurveManager
    {
        private string _fileName;
        private RequestImpedanceCurvesPoint _request;
        private readonly List<ImpedanceCurveShot> _shots = new List<ImpedanceCurveShot>();

        // The recording needs nothing of the device's environment; the service recording hands it on to every manager alike.
        public void SetEnv(InstanceVariables devData, DtmContext context, TextProvider dictionary)
        {
        }

        public void NewFile(string fileName)
        {
            _fileName = fileName;
            _shots.Clear();
        }

        public bool StartServiceRecord(RequestImpedanceCurvesPoint request)
        {
            if (request == null || string.IsNullOrEmpty(_fileName))
                return false;
            _request = request;
            return true;
        }

        public void AddShot(ImpedanceCurveShot shot)
        {
            if (_request != null && shot != null)
                _shots.Add(shot);
        }

        public bool StopServiceRecord()
        {
            if (_request == null)
                return false;
            _request = null;
            try
            {
                File.WriteAllText(_fileName, JsonConvert.SerializeObject(_shots));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
