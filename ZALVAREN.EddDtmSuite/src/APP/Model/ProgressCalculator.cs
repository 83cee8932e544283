using System;

namespace ZALVAREN.EddDtmSuite.APP.Model {
    /// <summary>
    /// Class to help calculating relative part of the progress
    /// </summary>
    public class ProgressCalculator {

        /// <summary>
        /// Cumulated steps in absolute value
        /// </summary>
        private double[] steps;
        /// <summary>
        /// current step
        /// </summary>
        private int step;

        /// <summary>
        /// Calculate the cumulated steps. <paramref name="p"/> is the number of the steps. The steps are
        /// in equal order between 0 and 100 percent.
        /// </summary>
        /// <param name="p"></param>
        public void Init(int p) {
            // A count below one is treated as one, so steps is never empty and Calculate does not
            // index an empty array.
            if (p < 1)
                p = 1;

            step = 0;
            steps = new double[p];
            // Step starts are spread evenly, e.g. p = 4 gives 0, 25, 50, 75.
            var dp = (100.0d / p);
            for (var i = 0; i < p; i++) {
                steps[i] = i * dp;
            }
        }

        /// <summary>
        /// Calculate the absolute progress value of the current step.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public double Calculate(double p) {
            // The step's own progress p is clamped to 0..100 before scaling.
            if (p < 0d)
                p = 0d;
            if (p > 100d)
                p = 100d;

            // After NextStep has run past the last step, progress stays at 100.
            if (step >= steps.Length)
                return 100;

            double dp;
            if (step < steps.Length - 1) {
                // Width of the current step; the last step runs up to 100, e.g. with p = 4 on step
                // 3, 50% gives 75 + 12.5 = 87.5.
                dp = steps[step + 1] - steps[step];
            } else {
                dp = 100 - steps[step];
            }

            return steps[step] + (p * dp / 100);
        }

        /// <summary>
        /// Next Step
        /// </summary>
        /// <returns></returns>
        public double NextStep() {
            // step stops at steps.Length, so further calls keep returning 100.
            if (step < steps.Length)
                step++;

            return step < steps.Length ? steps[step] : 100.0d;
        }


    }




    public class ProgressInformation {

        /// <summary>
        /// Message to the user
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Title of progress dialog
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Display progress
        /// </summary>
        public bool? ShowProgress { get; set; }
        /// <summary>
        /// Type of elipsed progressbar
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// Percent
        /// </summary>
        public double Percent { get; set; }

        public ProgressInformation(int done, int total) {

            // A total of zero gives 0% instead of a division by zero; e.g. 3 of 4 gives 75.
            if (total == 0) {
                Percent = 0;
            } else {            
                Percent = (done * 100.0d / total);
            }
        }

        public ProgressInformation(int percent) {
            Percent = percent;
        }

        public ProgressInformation() {
            Percent = 0;
        }
    }
    public class ProgressPhase {
        /// <summary>
        /// Phase < 0:  ignore progress of phases
        /// </summary>
        public int CurrentPhase { get; set; }
        public double[] RelativePart { get; set; }

        /// <summary>
        /// Share of the current phase as a fraction; an out of range phase gives 1 with Offset 0,
        /// so progress passes through unscaled.
        /// </summary>
        public double Factor { get {
                if (CurrentPhase < 0 || CurrentPhase >= RelativePart.Length)
                    return 1.0d;
                return RelativePart[CurrentPhase] / 100.0d;
            } }

        public double Offset { get {
                if (CurrentPhase < 0 || CurrentPhase >= RelativePart.Length)
                    return 0.0d;
                // Sum of all earlier phases in percent, e.g. parts {20, 30, 50} at phase 2 give
                // 50.
                double sum = 0.0d;
                for (int i = 0; i < CurrentPhase; i++)
                    sum += RelativePart[i];
                return sum;
            } }

        /// <summary>
        /// true: no ui progress, method UpdateProgressBar is not called.
        /// This has to been set before method CallJob
        /// 
        /// Bei kurzen Jobs, bei denen kein ui-Fortschritt gezeigt werden muss (z.B. GetDatafieldValuesAsync).
        /// Er wird beim n√§chsten CallJob wieder gel√∂scht.
        /// </summary>
        public bool SuppressProgress { get; set; }
    }
}
