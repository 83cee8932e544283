/*
 * Holds a device version as major, minor, revision and customer bytes, and converts it to and from
 * a packed decimal integer (Composite), a dotted string and a display string. The p3Format flag
 * chooses the packing: four parts of two decimal digits each, or three parts of three digits each.
 * It governs the Composite getter and setter as well as ToString. Constructors that take the flag
 * set it before assigning Composite, because the setter splits the value by the flag it currently
 * holds.
 */
using System;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmLib.EnvironmentSpecificContext;
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
   /// <summary>
   /// Summary for DeviceVersionInfo
   /// </summary>
   public class DeviceVersionInfo
   {

      public DeviceVersionInfo()
      {
         major = 0;
         minor = 0;
         revision = 0;
         customer = 0;
         p3Format = false;
      }
      /// <summary>
      /// p3Format keeps its default of false here, so v is split with the three-digit packing:
      /// 1002003 gives 1.2.3.
      /// </summary>
      public DeviceVersionInfo(int v)
      {
         Composite = v;
      }
      public DeviceVersionInfo(int v, bool p3Format)
      {
         // The flag is assigned first because the Composite setter branches on it; if the two
         // lines were swapped, v would be split with the non-P3 packing.
         this.p3Format = p3Format;
         Composite = v;
      }
      public DeviceVersionInfo(string v)
      {
         // The string "*" is taken as composite 0 and is not parsed; any other text goes to
         // int.Parse, which throws FormatException on non-numeric input.
         if (v == "*")
         {
            this.Composite = 0;
         }
         else
         {
            this.Composite = int.Parse(v);
         }
      }
      public DeviceVersionInfo(string v, bool p3Format)
      {
         this.p3Format = p3Format;
         if (v == "*")
         {
            this.Composite = 0;
         }
         else
         {
            this.Composite = int.Parse(v);
         }
      }
      public DeviceVersionInfo(string v, bool p3Format, bool showRevision)
      {
         this.p3Format = p3Format;
         if (v == "*")
         {
            this.Composite = 0;
         }
         else
         {
            this.Composite = int.Parse(v);
         }
         // showRevision only matters in the non-P3 branch of ToString, where it forces a two-digit
         // revision even when the revision is zero.
         this.showRevision = showRevision;
      }
      public DeviceVersionInfo(byte major, byte minor, byte revision)
      {
         this.major = major;
         this.minor = minor;
         this.revision = revision;
      }
      /// <summary>
      /// Giving a customer byte switches to the P3 packing.
      /// </summary>
      public DeviceVersionInfo(byte major, byte minor, byte revision, byte customer)
      {
         this.major = major;
         this.minor = minor;
         this.revision = revision;
         this.customer = customer;
         this.p3Format = true;
      }

      public byte Major
      {
         get { return major; }
         set { major = value; }
      }
      public byte Minor
      {
         get { return minor; }
         set { minor = value; }
      }

      public byte Revision
      {
         get { return revision; }
         set { revision = value; }
      }

      public bool P3Format
      {
         get { return p3Format; }
         set { p3Format = value; }
      }
      public byte Customer
      {
         get { return customer; }
         set { customer = value; }
      }
      public int Composite
      {
         get
         {
            // P3 example: major 1, minor 2, revision 3 and customer 4 give 1020304. Non-P3
            // example: 1, 2 and 3 give 1002003. Both packings put major in the millions.
            if (p3Format)
            {
               return customer + revision * 100 + minor * 100 * 100 + major * 100 * 100 * 100;
            }
            else
            {
               return revision + minor * 1000 + major * 1000 * 1000;
            }
         }
         set
         {
            // Inverts the getter by repeated division and remainder, peeling off the parts from
            // the highest weight down.
            if (p3Format)
            {
               int temp = value;
               major = (byte)(temp / (100 * 100 * 100));
               temp = temp % (100 * 100 * 100);
               minor = (byte)(temp / (100 * 100));
               temp = temp % (100 * 100);
               revision = (byte)(temp / (100));
               temp = temp % (100);
               customer = (byte)(temp);
            }
            else
            {
               int temp = value;
               major = (byte)(temp / (1000 * 1000));
               temp = temp % (1000 * 1000);
               minor = (byte)(temp / (1000));
               temp = temp % (1000);
               revision = (byte)(temp);
            }
         }
      }

      /// <summary>
      /// P3 prints plain decimal parts and adds "/customer" only when customer is nonzero, as in
      /// 1.2.3/4. Non-P3 pads minor to two digits: showRevision gives 1.02.03, revision 0 gives
      /// 1.02, and otherwise the result is 1.02.3 with the revision unpadded.
      /// </summary>
      public override string ToString()
      {
         if (p3Format)
         {
            if (customer != 0)
            {
               return major.ToString() + "." + minor.ToString() + "." + revision.ToString() + "/" + customer.ToString();
            }
            else
            {
               return major.ToString() + "." + minor.ToString() + "." + revision.ToString();
            }
         }
         else
         {
            if (this.showRevision)
            {
               return major.ToString() + "." + minor.ToString("00") + "." + revision.ToString("00");
            }
            else if (this.revision == 0)
            {
               return major.ToString() + "." + minor.ToString("00");
            }
            else
            {
               return major.ToString() + "." + minor.ToString("00") + "." + revision.ToString();
            }
         }
      }

      /// <summary>
      /// Empty input yields version 0 in the non-P3 form. Each dot-separated part is masked to its
      /// low eight bits, so a part read as 300 becomes 44. Exactly four parts build a P3 version
      /// with a customer byte. Fewer parts use the three-byte constructor and leave the missing
      /// parts at 0, so "2.5" prints as 2.05.
      /// </summary>
      public static DeviceVersionInfo FromString(string vs)
      {
         if (vs == "")
         {
            return new DeviceVersionInfo(0);
         }
         string[] parsedStrings = vs.Split('.');
         if (parsedStrings.Length == 0)
         {
            return new DeviceVersionInfo(0);
         }
         int[] intvalues = new int[parsedStrings.Length];
         byte[] bytevalues = new byte[4];
         for (int i = 0; i < parsedStrings.Length; i++)
         {
            if (i < parsedStrings.Length)
            {
               intvalues[i] = DtmMethodsBase.IntParse(parsedStrings[i]);
               intvalues[i] = intvalues[i] & 0x0FF;
               bytevalues[i] = (byte)intvalues[i];
            }
         }
         if (parsedStrings.Length == 4)
         {  //P3
            return new DeviceVersionInfo(bytevalues[0], bytevalues[1], bytevalues[2], bytevalues[3]);
         }
         else
         {
            return new DeviceVersionInfo(bytevalues[0], bytevalues[1], bytevalues[2]);
         }
      }
      #region private data members
      private byte major;
      private byte minor;
      private byte revision;
      private bool p3Format;
      private byte customer;
      private bool showRevision;
      #endregion
   }
}
