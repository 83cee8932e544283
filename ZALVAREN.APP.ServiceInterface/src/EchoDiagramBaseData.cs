/*
 * Axis and curve-choice settings for the echo curve view, returned by
 * IDiagnosis.GetEchoDiagramBaseData. The obsolete P3 class has the same first six members; the
 * current class adds a second Y axis, whose curves are picked by a flag set.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.APP.ServiceInterface
{
    /// <summary>
    /// The false argument makes any use of this class a compiler warning, not an error.
    /// </summary>
    [Obsolete("Use EchoDiagramBaseData", false)]
    public class EchoDiagramBaseDataP3
    {
        public EchoCurveTypes.YAxisType YAxisType { get; set; }
        public float YRangeMax { get; set; }
        public float YRangeMin { get; set; }
        public EchoCurve.EchoCurvesSelection SelectableCurveTypes { get; set; }
        public Dictionary<EchoCurve.EchoCurvesSelection, string> EchoCurveLabels { get; set; }
        public EchoCurve.EchoCurvesSelection DefaultCurve { get; set; }
    }

    public class EchoDiagramBaseData
    {
        public EchoCurveTypes.YAxisType YAxisType { get; set; }
        public float YRangeMax { get; set; }
        public float YRangeMin { get; set; }
        public EchoCurve.EchoCurvesSelection SelectableCurveTypes { get; set; }
        public Dictionary<EchoCurve.EchoCurvesSelection, string> EchoCurveLabels { get; set; }
        public EchoCurve.EchoCurvesSelection DefaultCurve { get; set; }

        public bool HasSecondaryYAxis { get; set; }
        /// <summary>
        /// A flag combination, so CheckCurveType can test whether one curve belongs to the
        /// secondary axis.
        /// </summary>
        public EchoCurve.EchoCurvesSelection SecondaryYAxisCurveTypes { get; set; }
        public EchoCurveTypes.YAxisType SecondaryYAxisType { get; set; }
        public float SecondaryYRangeMax { get; set; }
        public float SecondaryYRangeMin { get; set; }
    }
}
