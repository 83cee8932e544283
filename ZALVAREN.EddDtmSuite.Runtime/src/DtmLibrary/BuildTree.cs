namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// How a parameter's property "DocumentationException" (a number) has it printed in a device
    /// documentation.
    /// </summary>
    public class BuildTree
    {
        public enum DocumentationException
        {
            /// <summary>Printed in every documentation.</summary>
            StandardPrint = 0,
            /// <summary>Printed only in the data for statistics.</summary>
            noPrint = 1,
            /// <summary>Left out of the documentation for the data system.</summary>
            noPrintInDataSystem = 2,
            /// <summary>A value still at its default is printed as "---".</summary>
            NoDefaultData = 3
        }
    }
}
