/*
 * Declares a delegate type for predicates over a DtmMethodArgument.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public delegate bool BoolFunction(DtmMethodArgument arg);
}
