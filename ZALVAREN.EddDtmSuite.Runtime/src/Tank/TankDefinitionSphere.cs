/*
 * Models a spherical tank and builds a 33-point linearization table of filled height percent
 * against volume percent. The table spans the height between a bottom zone (abglHe_0) and a top
 * zone (abglHe_100). Validate checks that these zones leave some height, Initialize runs Validate
 * and sets the extents, and Calculate fills the volumes and the xp/yp table. The diameter, the
 * fading-out heights and the sensor position are packed into a byte record, and
 * ReadFromLinearizationDocu unpacks such a record into LinAssist variables.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	public class TankDefinitionSphere : TankDefinitionBase
	{
		private double innerDia;

		public TankDefinitionSphere()
		{
			innerDia = 1000;
			tankType = TankTypes.TankSphere;
		}
		[XmlAttribute()]
		public double InnerDia
		{
			set { innerDia = value; }
			get { return innerDia; }
		}

		public override void Initialize()
		{
			Validate();
			hTotal = innerDia;
			wTotal = innerDia;
		}

		public override bool Calculate()
		{
			double r = innerDia / 2;
			double totVol = (4.0 / 3.0) * Math.PI * r * r * r;
			// This is the spherical cap volume π·h²·(3r−h)/3 for the bottom zone and, on the next
			// line, for the top zone; with h = 2r it equals the whole sphere.
			double abglVol_0 = (1.0 / 3.0) * Math.PI * abglHe_0 * abglHe_0 * (3 * r - abglHe_0);
			double abglVol_100 = (1.0 / 3.0) * Math.PI * abglHe_100 * abglHe_100 * (3 * r - abglHe_100);
			double netVol = totVol - abglVol_0 - abglVol_100;
			double netH = innerDia - abglHe_100 - abglHe_0;

			volTotal = totVol;
			vol_0 = abglVol_0;
			vol_100 = totVol - abglVol_100;

			np = 33;
			hTotal = innerDia;
			// When netVol is not positive the loop is skipped, and xp and yp keep their prior
			// contents.
			if (netVol > 0)
			{
				for (int i = 0; i <= 32; i++)
				{
					// Each point sits at he = abglHe_0 + netH·i/32. Example: with D = 1000 and no
					// zones, i = 16 gives he = 500, which is half the sphere, so xp = yp = 50.
					double he = abglHe_0 + (netH * i / 32.0);
					double vol = (1.0 / 3.0) * Math.PI * he * he * (3 * r - he);
					yp[i] = ((vol - abglVol_0) / netVol) * 100;
					xp[i] = ((he - (abglHe_0)) / netH) * 100;
				}
				// The last point is pinned to exactly 100 so that floating-point rounding cannot
				// leave it just short.
				xp[32] = 100;
				yp[32] = 100;
			}
			return (true);
		}
		public override bool Validate()
		{
			bool ret = true;
			validationResult.Clear();
			if (InnerDia <= 0)
			{
				ret = false;
				validationResult.Add(new ErrorMessage("InnerDia", "Editor_sId_151013_103202"));
			}
			// Both zone checks repeat the combined-height condition, so a diameter too small for
			// the two zones adds one message for each field.
			if (abglHe_100 < 0 || innerDia - abglHe_100 - abglHe_0 <= 0)
			{
				ret = false;
				validationResult.Add(new ErrorMessage("AbglHe_100", "Editor_sId_151013_105158"));
			}
			if (abglHe_0 < 0 || innerDia - abglHe_100 - abglHe_0 <= 0)
			{
				ret = false;
				validationResult.Add(new ErrorMessage("AbglHe_0", "Editor_sId_151013_105158"));
			}
			valid = ret;
			return (ret);
		}

		public override void ChangeValues(double dFactor)
		{
			innerDia *= dFactor;
		}

		public override ArrayList GetBytesForLinearizationDocu(DtmMethodArgument arg, float fadingOutH1, float fadingOutH2, int unitCode, float sensorPosition)
		{
			ArrayList bytes = new ArrayList();
			bytes.Add((byte)4);
			bytes.Add((byte)1);
			bytes.Add((byte)unitCode);
			ByteArray.FloatToBytesVVO3((float)innerDia, bytes);
			ByteArray.FloatToBytesVVO3(((float)(fadingOutH1)), bytes);
			ByteArray.FloatToBytesVVO3(((float)(fadingOutH2)), bytes);
			ByteArray.FloatToBytesVVO3(((float)(sensorPosition)), bytes);
			return bytes;
		}
		public static void ReadFromLinearizationDocu(DtmMethodArgument arg, byte[] bytes)
		{
			// Skips the three header bytes written by GetBytesForLinearizationDocu; after that,
			// each float takes four bytes.
			int offset = 3;
			arg.Variables.GetVariable("LinAssist_VesselType").ValueInt = 3;
			arg.Variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, offset);
			offset += 4;
			arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, offset);
			offset += 4;
			arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, offset);
			offset += 4;
			// The fourth float, written from sensorPosition, becomes the empty distance and is
			// then copied to the socket correction.
			arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, offset);
			offset += 4;
			arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
		}
	}
}
