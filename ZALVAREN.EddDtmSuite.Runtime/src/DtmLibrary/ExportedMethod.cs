using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Marks a method with one or more function names under which a device description calls it.
    /// </summary>
    public class ExportedMethod : Attribute
    {
        string[] functionNames;

        public ExportedMethod(params string[] descr)
        {
            functionNames = descr;
        }

        public string[] FunctionNames { get => functionNames; }
    }
}
