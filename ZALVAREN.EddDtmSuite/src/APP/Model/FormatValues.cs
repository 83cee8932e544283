/*
 * Display and edit formats for values, numbered 0 to 19.
 */
using System;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    public enum FormatValues
    {
        Undefined = 0,
        Integer = 1,
        Float = 2,
        Broken = 3,
        Text = 4,
        IPaddress = 5,
        PIN = 6,
        Password = 7,
        Hostname = 8,
        StatusText = 9,
        PackedAscii = 10,
        DateTime = 11,
        Date = 12,
        PSK = 13,
        MACAddress = 14,
        WeekDays = 15,
        Time = 16,
        Color = 17,
        MultiLineText = 18,
        HEX = 19,
        /// <summary>
        /// ASCII and Double are aliases with the same codes as Text (4) and Float (2), so they
        /// compare equal to those members.
        /// </summary>
        ASCII = Text, Double = Float,

    }
}
