using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ModelLibrary.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.APP.Model.Communication
{
    /// <summary>
    /// Reads the parameters of one transaction of the description (named by the data, e.g.
    /// "loadStatusAndMv"): the measured values and states of a PLICSMOBILE 2.
    /// </summary>
    public class DynamicValuesLoaderPM2 : CommunicationFunctionBase
    {
        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            Transaction transaction = TransactionList?.Items.GetItemByName(data as string);
            if (transaction?.Content == null)
                return false;
            return ReadParameters(transaction.Content.Select(c => c.ParameterName), cancelActivity);
        }
    }

    /// <summary>
    /// Reads the dynamic parameters (the measured values) of a display.
    /// </summary>
    public class DynamicValuesLoaderDis82 : CommunicationFunctionBase
    {
        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            IEnumerable<string> names = ParameterList.Items.Cast<Parameter>()
                .Where(p => (bool)p.GetPropertyValue("Dynamic", false))
                .Select(p => p.Name);
            return ReadParameters(names, cancelActivity);
        }
    }

    /// <summary>
    /// Reads the detailed device states; the first element of the data (a string array) gets them.
    /// </summary>
    public class DetailedZalvarenStatesLoader : CommunicationFunctionBase
    {
        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            string[] states = data as string[];
            if (states == null || states.Length == 0 || !ReadParameters(new[] { "DetailedState" }, cancelActivity))
                return false;
            states[0] = DevData.GetVariable("DetailedState")?.ValueStr ?? string.Empty;
            return true;
        }
    }

    /// <summary>
    /// Reads the echo curve kept in the device for comparison: the one selected (null or a name)
    /// or the stored curve with the given index.
    /// </summary>
    public class EchoCurveStorage : CommunicationFunctionBase
    {
        public const string ComparisonCurve = "ComparisonEchoCurve";

        public override bool Run(object data, CancellationTokenSource cancelActivity)
        {
            string name = data is int index ? ComparisonCurve + index : (data as string) ?? ComparisonCurve;
            return ReadParameters(new[] { name }, cancelActivity);
        }
    }
}
