/*
 * Attribute that stores the function names given where it is applied and returns that same array
 * through FunctionNames.
 */
using System;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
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
