using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// The values the data functions of diagnosis window items (MvItemInfo.DataFunction) give.
    /// </summary>
    public static class DtmFunctions
    {
        /// <summary>
        /// The value of a block shown on its own: an error text.
        /// </summary>
        public class DiagnosisItemDataDiagPage
        {
            public string ErrorText { get; set; } = "";
        }

        /// <summary>
        /// The value of one item of a list.
        /// </summary>
        public class DiagnosisItemDataDiagParameter
        {
            public string Text { get; set; } = "";
        }

        /// <summary>
        /// The rows of a table; each row holds one text per column.
        /// </summary>
        public class DiagnosisItemDataDiagTable
        {
            private readonly List<string[]> rows = new List<string[]>();

            public int RowCount
            {
                get { return rows.Count; }
            }

            public void AddRow(params string[] values)
            {
                rows.Add(values);
            }

            public string[] GetRow(int row)
            {
                return rows[row];
            }
        }
    }
}
