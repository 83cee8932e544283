/*
 * Holds one recorded impedance curve with the device settings captured alongside it, and converts
 * it to and from two field-by-field encodings. SerializeXml and DeSerializeXml use one
 * semicolon-separated string that starts with a format version. Serialize and DeSerialize write
 * each field as its own length-prefixed string through BinaryWriter and leave the version to the
 * caller. Both formats store adjustment, point and curve values as integers in hundredths and the
 * state fields as byte-sized numbers. Each reader must consume fields in exactly the order its
 * writer emits them. Curve points are stored either as X/Y pairs or as Y values alone, and the
 * readers rebuild evenly spaced X values in the second case.
 */
using System.Collections;
using System.IO;
using System;
using System.Xml.Serialization;
using System.Globalization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class ImpedanceCurveShot
    {
        /// <summary>
        /// Raw date as a double. DateStr turns it into display text, and both formats write and
        /// parse it with the invariant culture so the decimal separator is a dot in any locale.
        /// </summary>
        double date;
        bool error;
		/// <summary>
		/// Byte length of this shot's stream record. Serialize sets it after writing, and
		/// DeSerialize sets it from the record's leading field.
		/// </summary>
		int shotDataLenght;

        /// <summary>
        /// Every property except ImpedanceCurvePoints carries XmlIgnoreAttribute, so XmlSerializer
        /// sees only the point list. Everything else travels through the semicolon and stream
        /// formats.
        /// </summary>
        [XmlIgnoreAttribute]
        public double DateValue
        {
            get { return this.date; }
            set { this.date = value; }
        }

        [XmlIgnoreAttribute]
        public string DateStr
        {
            // Converts the stored double with OsSpecificMethods.FromOADate and then to local time.
            // Any exception is caught and its message is returned as the text, so this getter
            // yields a string instead of throwing.
            get 
            {
                string str = "";
				try{
					DateTime dt = OsSpecificMethods.FromOADate(this.date);
					dt = dt.ToLocalTime();
					str = dt.ToString();
				}catch(Exception e){
					str = e.Message;
				}
				return str;
			}
        }

        [XmlIgnoreAttribute]
        public int ShotDataLenght
        { 
            get { return this.shotDataLenght; } 
            set { this.shotDataLenght = value; } 
        }

        [XmlIgnoreAttribute]
        public bool Error
        {
            get { return this.error; }
            set { this.error = value; }
        }

		/// <summary>
		/// Bit flag values with only bit 0 defined. CurveSelectionForSerialize casts any integer
		/// back without checking, so other bits are carried and written unchanged.
		/// </summary>
		public enum BitEnumImpedanceCurveSelection
        {
			NormalizedImpedanceCurve = (1 << 0)
        }

		/// <summary>
		/// Both formats write this as a byte, so only the low 8 bits survive a round trip. For
		/// example, 300 is written as 44, which means values are expected in 0 to 255.
		/// </summary>
		int status;
		[XmlIgnoreAttribute]
		public int Status
		{
			get { return status; }
			set { status = value; }
		}

		BitEnumImpedanceCurveSelection curveSelection;
		[XmlIgnoreAttribute]
		public BitEnumImpedanceCurveSelection CurveSelection
		{
			get { return curveSelection; }
			set { curveSelection = value; }
		}

		/// <summary>
		/// Integer view of CurveSelection that both formats write and parse as a plain decimal
		/// number.
		/// </summary>
		[XmlIgnoreAttribute]
		public int CurveSelectionForSerialize
		{
			get { return (int)CurveSelection; }
			set { CurveSelection = (BitEnumImpedanceCurveSelection)value; }
		}

		/// <summary>
		/// Each of these three fields is written as a single byte. OutputMode2 is read back only
		/// from version 3 content.
		/// </summary>
		public class ImpedanceApplication
		{
			public int Application;
			public int OutputMode1;
			public int OutputMode2;
		}
		/// <summary>
		/// Every sub-object starts non-null, because both writers dereference them without checks.
		/// Assigning null through one of these setters makes serialization throw.
		/// </summary>
		ImpedanceApplication application = new ImpedanceApplication();
		[XmlIgnoreAttribute]
		public ImpedanceApplication Application
		{
			get { return application; }
			set { application = value; }
		}

		/// <summary>
		/// The four floats are stored in hundredths: the writers multiply by 100, add 0.5 and
		/// truncate to short, and the readers divide by 100. For example, 12.345 becomes 1235 and
		/// reads back as 12.35. Values must therefore stay within about ±327 after scaling.
		/// </summary>
		public class ImpedanceAdjustment
		{
			public float SwitchPoint1;
			public float SwitchPoint2;

			public float AmplitudeThresholdLeft;
			public float AmplitudeThresholdRight;
		}
		ImpedanceAdjustment emtpyAdjustment = new ImpedanceAdjustment();
		[XmlIgnoreAttribute]
		public ImpedanceAdjustment EmtpyAdjustment
		{
			get { return emtpyAdjustment; }
			set { emtpyAdjustment = value; }
		}
		ImpedanceAdjustment switch1Adjustment = new ImpedanceAdjustment();
		[XmlIgnoreAttribute]
		public ImpedanceAdjustment Switch1Adjustment
		{
			get { return switch1Adjustment; }
			set { switch1Adjustment = value; }
		}
		ImpedanceAdjustment switch2Adjustment = new ImpedanceAdjustment();
		[XmlIgnoreAttribute]
		public ImpedanceAdjustment Switch2Adjustment
		{
			get { return switch2Adjustment; }
			set { switch2Adjustment = value; }
		}

		/// <summary>
		/// XmlSerializer needs the parameterless constructor to create list items before filling
		/// their fields. The two-argument form is what the readers use.
		/// </summary>
		public class ImpedanceCurvePoint
		{
			public ImpedanceCurvePoint(){}
			public ImpedanceCurvePoint(float X, float Y)
			{
				ValueX = X;
				ValueY = Y;
			}
			public float ValueX;
			public float ValueY;
		}

		/// <summary>
		/// A single point kept apart from the curve list. It is stored in hundredths as a short,
		/// like the adjustments.
		/// </summary>
		ImpedanceCurvePoint impedancePoint = new ImpedanceCurvePoint();
		[XmlIgnoreAttribute]
		public ImpedanceCurvePoint ImpedancePoint
		{
			get { return impedancePoint; }
			set { impedancePoint = value; }
		}

		/// <summary>
		/// Both fields are written as single bytes, so only values 0 to 255 round-trip unchanged.
		/// </summary>
		public class ImpedanceSwitchingState
		{
			public int SwitchingState;
			public int SwitchingStatus;
		}
		ImpedanceSwitchingState switchingState1 = new ImpedanceSwitchingState();
		[XmlIgnoreAttribute]
		public ImpedanceSwitchingState SwitchingState1
		{
			get { return switchingState1; }
			set { switchingState1 = value; }
		}
		ImpedanceSwitchingState switchingState2 = new ImpedanceSwitchingState();
		[XmlIgnoreAttribute]
		public ImpedanceSwitchingState SwitchingState2
		{
			get { return switchingState2; }
			set { switchingState2 = value; }
		}

		public class ImpedanceCoveredState
		{
			public int CoveredState;
		}
		ImpedanceCoveredState coveredState = new ImpedanceCoveredState();
		[XmlIgnoreAttribute]
		public ImpedanceCoveredState CoveredState
		{
			get { return coveredState; }
			set { coveredState = value; }
		}

		public class ImpedanceCurvePointCollection : CollectionBase<ImpedanceCurvePoint>
		{
		}
		/// <summary>
		/// Decides how each curve point is written. XAndYValues writes X then Y per point.
		/// OnlyYValues writes Y alone, and the readers rebuild X.
		/// </summary>
		public enum EnumPointArrayType
		{
			XAndYValues = 0,
			OnlyYValues = 1
		}
		/// <summary>
		/// New shots default to OnlyYValues. Points added with an explicit X therefore lose that X
		/// on a round trip unless the type is changed to XAndYValues first.
		/// </summary>
		EnumPointArrayType impedanceCurvePointType = EnumPointArrayType.OnlyYValues;
		[XmlIgnoreAttribute]
		public EnumPointArrayType ImpedanceCurvePointType
		{
			get { return impedanceCurvePointType; }
			set { impedanceCurvePointType = value; }
		}
		[XmlIgnoreAttribute]
		public int ImpedanceCurvePointTypeForSerialize
		{
			get { return (int)impedanceCurvePointType; }
			set { impedanceCurvePointType = (EnumPointArrayType)value; }
		}
		ImpedanceCurvePointCollection impedanceCurvePoints = new ImpedanceCurvePointCollection();
		[XmlArrayAttribute]
		public ImpedanceCurvePointCollection ImpedanceCurvePoints
		{
			get { return impedanceCurvePoints; }
			set { impedanceCurvePoints = value; }
		}

		/// <summary>
		/// Returns null instead of throwing when the list is null or index is at or past Count.
		/// </summary>
		public ImpedanceCurvePoint GetPointAtIndex(int index)
		{
			if(ImpedanceCurvePoints != null)
				if(ImpedanceCurvePoints.Count > index)
					return ImpedanceCurvePoints[index];
			return null;
		}

		/// <summary>
		/// Treats a null list as empty.
		/// </summary>
		public int GetPointCount()
		{
			if(ImpedanceCurvePoints != null)
				return ImpedanceCurvePoints.Count;
			return 0;
		}

		/// <summary>
		/// Does nothing when the list has been replaced with null, so the point is silently
		/// dropped.
		/// </summary>
		public void AddCurvePoint(ImpedanceCurvePoint point)
		{
			if(ImpedanceCurvePoints != null)
				ImpedanceCurvePoints.Add(point);
		}

		public void AddCurvePoint(float x, float y)
		{
			if(ImpedanceCurvePoints != null)
				ImpedanceCurvePoints.Add(new ImpedanceCurvePoint(x, y));
		}

		public ImpedanceCurveShot()
		{
		}
		
		/// <summary>
		/// Produces semicolon-separated text, not XML. The fields are: version, date, curve
		/// selection, status, the application block, three adjustments, the single point, four
		/// switching values, covered state, point type, point count, then the point values. Every
		/// field, including the last, is followed by a semicolon, so splitting the result yields a
		/// trailing empty field.
		/// </summary>
		public string SerializeXml()
		{
			// The writer always emits version 3. The reader also accepts versions 1 and 2, and for
			// version 3 it expects an OutputMode2 field.
			int version = 3;

			// Every value is formatted with the invariant culture so that DeSerializeXml, which
			// parses the date with the same culture, reads it back in any locale.
			StringWriter sw = new StringWriter();
			
			sw.Write(version.ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(DateValue.ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(CurveSelectionForSerialize.ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((byte)Status).ToString(CultureInfo.InvariantCulture));sw.Write(';');

			sw.Write(((byte)((int)Application.Application)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((byte)Application.OutputMode1).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			// OutputMode2 follows OutputMode1, as the version-3 reader expects.
			sw.Write(((byte)Application.OutputMode2).ToString(CultureInfo.InvariantCulture));sw.Write(';');

			// Adding 0.5 before truncation rounds non-negative values to the nearest hundredth.
			// For negative values truncation moves toward zero, so -1.234 gives -123.4 + 0.5 =
			// -122.9 and is written as -122. Within each adjustment the order is SwitchPoint1,
			// AmplitudeThresholdLeft, SwitchPoint2, AmplitudeThresholdRight, and the reader
			// follows the same order.
			sw.Write(((short)(EmtpyAdjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((short)(EmtpyAdjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((short)(EmtpyAdjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((short)(EmtpyAdjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');

			sw.Write(((short)(Switch1Adjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((short)(Switch1Adjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((short)(Switch1Adjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((short)(Switch1Adjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');

			sw.Write(((short)(Switch2Adjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((short)(Switch2Adjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((short)(Switch2Adjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((short)(Switch2Adjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');			

			sw.Write(((short)(ImpedancePoint.ValueX * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((short)(ImpedancePoint.ValueY * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');

			sw.Write(((byte)SwitchingState1.SwitchingState).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((byte)SwitchingState1.SwitchingStatus).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((byte)SwitchingState2.SwitchingState).ToString(CultureInfo.InvariantCulture));sw.Write(';');
			sw.Write(((byte)SwitchingState2.SwitchingStatus).ToString(CultureInfo.InvariantCulture));sw.Write(';');

			sw.Write(((byte)CoveredState.CoveredState).ToString(CultureInfo.InvariantCulture));sw.Write(';');

			sw.Write(ImpedanceCurvePointTypeForSerialize.ToString(CultureInfo.InvariantCulture));sw.Write(';');

			// The count precedes the values so the reader knows how many to consume: one field per
			// point with OnlyYValues, two with XAndYValues.
			sw.Write(ImpedanceCurvePoints.Count.ToString(CultureInfo.InvariantCulture));sw.Write(';');
			foreach(var point in ImpedanceCurvePoints)
			{
				if(ImpedanceCurvePointType == EnumPointArrayType.XAndYValues)
				{
					// Curve values are cast to ushort, so they are expected between 0 and 655.35.
					// Values outside that range do not come back as written.
					sw.Write(((ushort)(point.ValueX * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
				}

				if(ImpedanceCurvePointType == EnumPointArrayType.XAndYValues ||
					ImpedanceCurvePointType == EnumPointArrayType.OnlyYValues)
				{
					sw.Write(((ushort)(point.ValueY * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));sw.Write(';');
				}
			}
			return sw.ToString();
		}

		/// <summary>
		/// Returns null when the text contains no semicolon. Otherwise it returns a shot, which
		/// stays at its defaults when the version is below 1. Too few fields or non-numeric text
		/// make the array index or int.Parse throw, and that exception reaches the caller.
		/// </summary>
		public static ImpedanceCurveShot DeSerializeXml(string content)
		{
			ImpedanceCurveShot result = null;
			string[] splitValues = content.Split(new char [] {';'});
			if(splitValues.Length > 1)
			{
				result = new ImpedanceCurveShot();
				int loop = 0;

				// The first field selects the layout. Version 2 adds curve selection and status
				// after the date, plus covered state and point type before the count. Version 3
				// adds OutputMode2.
				int version = int.Parse(splitValues[loop++]);

				if(version >= 1)
				{
					result.DateValue = double.Parse(splitValues[loop++], CultureInfo.InvariantCulture);

					if(version >= 2)
					{
						result.CurveSelectionForSerialize = int.Parse(splitValues[loop++]);
						result.Status = int.Parse(splitValues[loop++]);
					}

					result.application.Application = int.Parse(splitValues[loop++]);
					// OutputMode1 is present in every version, so both branches read it. Only
					// version 3 and later reads OutputMode2 after it.
					if(version < 3)
					{
						result.application.OutputMode1 = DtmMethodsBase.IntParse(splitValues[loop++]);
					}
					if(version >= 3)
					{
						result.application.OutputMode1 = DtmMethodsBase.IntParse(splitValues[loop++]);
						result.application.OutputMode2 = DtmMethodsBase.IntParse(splitValues[loop++]);
					}

					result.emtpyAdjustment.SwitchPoint1 = int.Parse(splitValues[loop++]) / 100.0f;
					result.emtpyAdjustment.AmplitudeThresholdLeft = int.Parse(splitValues[loop++]) / 100.0f;
					result.emtpyAdjustment.SwitchPoint2 = int.Parse(splitValues[loop++]) / 100.0f;
					result.emtpyAdjustment.AmplitudeThresholdRight = int.Parse(splitValues[loop++]) / 100.0f;
					result.switch1Adjustment.SwitchPoint1 = int.Parse(splitValues[loop++]) / 100.0f;
					result.switch1Adjustment.AmplitudeThresholdLeft = int.Parse(splitValues[loop++]) / 100.0f;
					result.switch1Adjustment.SwitchPoint2 = int.Parse(splitValues[loop++]) / 100.0f;
					result.switch1Adjustment.AmplitudeThresholdRight = int.Parse(splitValues[loop++]) / 100.0f;
					result.switch2Adjustment.SwitchPoint1 = int.Parse(splitValues[loop++]) / 100.0f;
					result.switch2Adjustment.AmplitudeThresholdLeft = int.Parse(splitValues[loop++]) / 100.0f;
					result.switch2Adjustment.SwitchPoint2 = int.Parse(splitValues[loop++]) / 100.0f;
					result.switch2Adjustment.AmplitudeThresholdRight = int.Parse(splitValues[loop++]) / 100.0f;

					result.impedancePoint.ValueX = int.Parse(splitValues[loop++]) / 100.0f;
					result.impedancePoint.ValueY = int.Parse(splitValues[loop++]) / 100.0f;

					result.switchingState1.SwitchingState = int.Parse(splitValues[loop++]);
					result.switchingState1.SwitchingStatus = int.Parse(splitValues[loop++]);
					result.switchingState2.SwitchingState = int.Parse(splitValues[loop++]);
					result.switchingState2.SwitchingStatus = int.Parse(splitValues[loop++]);

					if(version >= 2)
					{
						result.CoveredState.CoveredState = int.Parse(splitValues[loop++]);

						result.ImpedanceCurvePointTypeForSerialize = int.Parse(splitValues[loop++]);
					}
					else
					{
						// Version 1 text carries no point type field, so the reader expects an X
						// value before each Y.
						result.ImpedanceCurvePointType = EnumPointArrayType.XAndYValues;
					}

					int count = int.Parse(splitValues[loop++]);
					for(int i = 0; i < count; i++)
					{
						// The default X spreads the points evenly from 0 to 100. With count 5 the
						// X values are 0, 25, 50, 75 and 100. XAndYValues content overwrites this
						// with the stored X.
						float x = 100.0f * i / (count - 1);
						if(result.ImpedanceCurvePointType == EnumPointArrayType.XAndYValues)
						{
							x = int.Parse(splitValues[loop++]) / 100.0f;
						}
						// Y is read for every point in both layouts, always after any X.
						float y = int.Parse(splitValues[loop++]) / 100.0f;
						result.AddCurvePoint(x, y);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Writes the same fields as SerializeXml in the same order, but without a version field.
		/// Instead the record starts with its own byte length. BinaryWriter.Write(string) prefixes
		/// each string with its encoded length, so the fields need no delimiter. The method always
		/// returns true; stream failures surface as exceptions.
		/// </summary>
		public bool Serialize(Stream stm)
		{
			// Disposing a BinaryWriter would close the underlying stream, so leaving this writer
			// undisposed keeps the caller's stream open.
			var writer = new BinaryWriter(stm);
			// The stream must support seeking, because Position is read here and set back later to
			// patch the header.
			long startPosition = stm.Position;
								
			// Placeholder for the record length. Five zeros produce the same length prefix and
			// byte count as the five-digit value written over it at the end, so the patch
			// overwrites exactly these bytes.
			writer.Write(0.ToString("00000", CultureInfo.InvariantCulture));
            writer.Write(DateValue.ToString(CultureInfo.InvariantCulture));
			writer.Write(CurveSelectionForSerialize.ToString(CultureInfo.InvariantCulture));
			writer.Write(((byte)Status).ToString(CultureInfo.InvariantCulture));

			writer.Write(((byte)((int)Application.Application)).ToString(CultureInfo.InvariantCulture));
			writer.Write(((byte)Application.OutputMode1).ToString(CultureInfo.InvariantCulture));
			// OutputMode2 and the version-2 fields are always written, so this layout matches what
			// DeSerialize reads when fileVersion is 3 or higher.
			writer.Write(((byte)Application.OutputMode2).ToString(CultureInfo.InvariantCulture));

			writer.Write(((short)(EmtpyAdjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
			writer.Write(((short)(EmtpyAdjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
			writer.Write(((short)(EmtpyAdjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
			writer.Write(((short)(EmtpyAdjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));

			writer.Write(((short)(Switch1Adjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
			writer.Write(((short)(Switch1Adjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
			writer.Write(((short)(Switch1Adjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
			writer.Write(((short)(Switch1Adjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));

			writer.Write(((short)(Switch2Adjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
			writer.Write(((short)(Switch2Adjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
			writer.Write(((short)(Switch2Adjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
			writer.Write(((short)(Switch2Adjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));

			writer.Write(((short)(ImpedancePoint.ValueX * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
			writer.Write(((short)(ImpedancePoint.ValueY * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));

			writer.Write(((byte)SwitchingState1.SwitchingState).ToString(CultureInfo.InvariantCulture));
			writer.Write(((byte)SwitchingState1.SwitchingStatus).ToString(CultureInfo.InvariantCulture));
			writer.Write(((byte)SwitchingState2.SwitchingState).ToString(CultureInfo.InvariantCulture));
			writer.Write(((byte)SwitchingState2.SwitchingStatus).ToString(CultureInfo.InvariantCulture));

			writer.Write(((byte)CoveredState.CoveredState).ToString(CultureInfo.InvariantCulture));

			writer.Write(ImpedanceCurvePointTypeForSerialize.ToString(CultureInfo.InvariantCulture));

			writer.Write(ImpedanceCurvePoints.Count.ToString(CultureInfo.InvariantCulture));
			foreach(var point in ImpedanceCurvePoints)
			{
				if(ImpedanceCurvePointType == EnumPointArrayType.XAndYValues)
				{
					writer.Write(((ushort)(point.ValueX * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
				}

				if(ImpedanceCurvePointType == EnumPointArrayType.XAndYValues ||
					ImpedanceCurvePointType == EnumPointArrayType.OnlyYValues)
				{
					writer.Write(((ushort)(point.ValueY * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
				}
			}

			writer.Write("\r\n"); // eine Zeile dazwichen lassen zur besseren lesbarkeit
			
			// Taken after the line-break string, so that string is counted in the record length.
			long endPosition = stm.Position;

			// The length covers everything from the header through the trailing line break. For
			// example, a record that starts at position 100 and ends at 412 stores 00312.
			ShotDataLenght = (int)(endPosition - startPosition); 

			// Seek back to overwrite the placeholder, then return to the end so the next record
			// follows this one.
			stm.Position = startPosition;				
			writer.Write(ShotDataLenght.ToString("00000", CultureInfo.InvariantCulture));		

			stm.Position = endPosition;
			stm.Flush();

			return true;
		}
	
		/// <summary>
		/// Reads one record written by Serialize. The layout is chosen by the fileVersion the
		/// caller passes, because the record holds no version of its own. Returns null when
		/// fileVersion is below 1. Reading stops after the last point value and does not consume
		/// the trailing line-break string, so the stream is left just before it.
		/// </summary>
		public static ImpedanceCurveShot DeSerialize(Stream stm, short fileVersion)
		{
			ImpedanceCurveShot result = null;
			if(fileVersion >= 1)
			{
				result = new ImpedanceCurveShot();

				var reader = new BinaryReader(stm);

				// The leading field is the five-digit record length that Serialize patched in.
				result.ShotDataLenght = int.Parse(reader.ReadString());		
				result.DateValue = double.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
				
				if(fileVersion >= 2)
				{
					result.CurveSelectionForSerialize = int.Parse(reader.ReadString());
					result.Status = int.Parse(reader.ReadString());
				}

				result.application.Application = int.Parse(reader.ReadString());
				// OutputMode1 is read in every version; OutputMode2 follows it only from
				// fileVersion 3.
				if(fileVersion < 3)
				{
					result.application.OutputMode1 = DtmMethodsBase.IntParse(reader.ReadString());
				}
				if(fileVersion >= 3)
				{
					result.application.OutputMode1 = DtmMethodsBase.IntParse(reader.ReadString());
					result.application.OutputMode2 = DtmMethodsBase.IntParse(reader.ReadString());
				}

				result.emtpyAdjustment.SwitchPoint1 = int.Parse(reader.ReadString()) / 100.0f;
				result.emtpyAdjustment.AmplitudeThresholdLeft = int.Parse(reader.ReadString()) / 100.0f;
				result.emtpyAdjustment.SwitchPoint2 = int.Parse(reader.ReadString()) / 100.0f;
				result.emtpyAdjustment.AmplitudeThresholdRight = int.Parse(reader.ReadString()) / 100.0f;
				result.switch1Adjustment.SwitchPoint1 = int.Parse(reader.ReadString()) / 100.0f;
				result.switch1Adjustment.AmplitudeThresholdLeft = int.Parse(reader.ReadString()) / 100.0f;
				result.switch1Adjustment.SwitchPoint2 = int.Parse(reader.ReadString()) / 100.0f;
				result.switch1Adjustment.AmplitudeThresholdRight = int.Parse(reader.ReadString()) / 100.0f;
				result.switch2Adjustment.SwitchPoint1 = int.Parse(reader.ReadString()) / 100.0f;
				result.switch2Adjustment.AmplitudeThresholdLeft = int.Parse(reader.ReadString()) / 100.0f;
				result.switch2Adjustment.SwitchPoint2 = int.Parse(reader.ReadString()) / 100.0f;
				result.switch2Adjustment.AmplitudeThresholdRight = int.Parse(reader.ReadString()) / 100.0f;

				result.impedancePoint.ValueX = int.Parse(reader.ReadString()) / 100.0f;
				result.impedancePoint.ValueY = int.Parse(reader.ReadString()) / 100.0f;

				result.switchingState1.SwitchingState = int.Parse(reader.ReadString());
				result.switchingState1.SwitchingStatus = int.Parse(reader.ReadString());
				result.switchingState2.SwitchingState = int.Parse(reader.ReadString());
				result.switchingState2.SwitchingStatus = int.Parse(reader.ReadString());

				if(fileVersion >= 2)
				{
					result.CoveredState.CoveredState = int.Parse(reader.ReadString());

					result.ImpedanceCurvePointTypeForSerialize = int.Parse(reader.ReadString());
				}
				else
				{
					// Version 1 records carry no point type, so an X value is expected before each
					// Y.
					result.ImpedanceCurvePointType = EnumPointArrayType.XAndYValues;
				}

				int count = int.Parse(reader.ReadString());
				for(int i = 0; i < count; i++)
				{
					// Uses the same evenly spaced default X as DeSerializeXml, for example 0, 50
					// and 100 for three points. Stored X values replace it when the type is
					// XAndYValues.
					float x = 100.0f * i / (count - 1);
					if(result.ImpedanceCurvePointType == EnumPointArrayType.XAndYValues)
					{
						x = int.Parse(reader.ReadString()) / 100.0f;
					}
					float y = int.Parse(reader.ReadString()) / 100.0f;
					result.AddCurvePoint(x, y);
				}
			}
			return result;
		}
    }
}
