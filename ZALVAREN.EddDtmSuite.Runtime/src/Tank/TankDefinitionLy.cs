/*
 * Models an inclined cylindrical vessel with shaped ends and turns its geometry into a 33-point
 * level-to-volume linearization table. Validate checks the dimensions and both end objects and
 * sets valid. Initialize runs Validate and, only when valid, passes the inner diameter to the ends
 * and sizes the outline. Calculate calls Initialize and then samples get_lt_vol, which integrates
 * the wetted cross-section along the axis. GetBytesForLinearizationDocu packs the geometry into a
 * byte block, and ReadFromLinearizationDocu reads the same field order back, so the two must stay
 * in step.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
  /// <summary>
  /// The XmlInclude list lets XmlSerializer write and read the concrete end types held in the
  /// TankEnd fields; an end class not listed here cannot be serialized through this type.
  /// </summary>
  [XmlInclude(typeof(TankEndCone))]
  [XmlInclude(typeof(TankEndDin6608))]
  [XmlInclude(typeof(TankEndFlat))]
  [XmlInclude(typeof(TankEndKloepper))]
  [XmlInclude(typeof(TankEndKorbbogen))]
  [XmlInclude(typeof(TankEndRounded))]
  [XmlInclude(typeof(TankEndSlope))]
  [XmlInclude(typeof(TankEndSpheric))]
  public class TankDefinitionLy : TankDefinitionBase
  {
    double innerDia;
    double wallThk;
    double angle;
    double centralHeight;

    public TankEnd bottom;
    public TankEnd top;
    
    double horizontalSensorPosition;
    double physicalSocketHeight;
    bool horizontalSensorPositionValid;
    
    public TankDefinitionLy ()
    {
      // Defaults give a 1000 by 1000 cylinder with TankEndKloepper ends on both sides and an
      // inclination of 0.
      innerDia = 1000.0;
      centralHeight = 1000.0;
      tankType = TankTypes.TankCylLy;
      bottom = new TankEndKloepper();
      top = new TankEndKloepper ();
      horizontalSensorPosition = 0.0;

    }

    [XmlAttribute]
    public double InnerDia
    {
      get
      {
        return innerDia;
      }
      set
      {
        innerDia = value;      
      }
    }

    [XmlAttribute]
    public double WallThk
    {
      get
      {
        return wallThk;
      }
      set
      {
        wallThk = value;
      }
    }

    [XmlAttribute]
    public double CentralHeight
    {
      get
      {
        return centralHeight;
      }
      set
      {
        centralHeight = value;
      }
    }

    [XmlAttribute]
    public double Angle
    {
      get
      {
        return angle;
      }
      set
      {
        angle = value;
      }
    }
   
    [XmlAttribute]
    public double HorizontalSensorPosition
    {
      get
      {
        return horizontalSensorPosition;
      }
      set
      {
        horizontalSensorPosition = value;
      }
    }

    [XmlAttribute]
    public bool HorizontalSensorPositionValid
    {
      get
      {
        return horizontalSensorPositionValid;
      }
      set
      {
        horizontalSensorPositionValid = value;
      }
    }

    [XmlAttribute]
    public double PhysicalSocketHeight
    {
      get
      {
        return physicalSocketHeight;
      }
      set
      {
        physicalSocketHeight = value;
      }
    }
 

    public override void Initialize()
    {
      // Validate fills validationResult and sets valid; when it fails, the ends, hTotal and wTotal
      // keep their previous values.
      Validate();
      if (valid)
      {
        bottom.InnerDia = innerDia;
        bottom.Initialize();
        top.InnerDia = innerDia;
        top.Initialize();
        // With angle 0 the height is just innerDia; at 10 degrees with innerDia 1000 and
        // centralHeight 1000 it is 1000 + 1000·0.1736 ≈ 1173.6. wTotal is the full axial length,
        // both ends included.
        hTotal = (innerDia) + centralHeight * (Math.Sin(angle * Math.PI / 180));
        wTotal = top.Height + centralHeight + bottom.Height;
      }
      
    }


    public override bool Calculate()
    {
      Initialize();

      double dAngle = angle * Math.PI / 180;
      // H is the measuring span: the vertical extent of the shell less both offsets. With innerDia
      // 1000, angle 0, AbglHe_0 100 and AbglHe_100 50, H is 850.
      double H = innerDia * Math.Cos(dAngle) + centralHeight * Math.Sin(dAngle) - AbglHe_100 - AbglHe_0;

      yp[0] = 0;
      xp[0] = 0.0;

      double Vol = 0;

      double BaseVol;

      // Volume already below the lower offset; each table point is taken relative to it, so the
      // table starts at zero volume.
      BaseVol = get_lt_vol(abglHe_0);
      double Volumen;

      for (int i = 1; i <= 32; i ++)
      {
        double He;

        He = abglHe_0 + (H * i / 32);

        Vol = get_lt_vol(He);

        yp[i] = Vol - BaseVol;
        xp[i] = He - abglHe_0;
      }

      Volumen = Vol - BaseVol;
      
      vol_0 = 0.0;
      vol_100 = Volumen;
      
      // Scales both axes to percent of span and total volume, and sets the last point to exactly
      // 100 so rounding cannot leave it short; when Volumen is not positive the absolute values
      // stay.
      if (Volumen > 0)
      {
        for (int i = 1; i <= 32; i++)
        {
          yp[i] = yp[i] / Volumen * 100;
          xp[i] = xp[i] / H * 100;
        }
        
        xp[32] = 100.0;
        yp[32] = 100.0;
      }
      
      np = 33;
      

      return true;
    }
   

    /// <summary>
    /// Integrates liquid volume up to level He with a rectangle rule over 5000 slices along the
    /// tank axis, from the bottom end (y = 0) through the cylinder to the top end. Each slice adds
    /// its wetted cross-section times Step; an axial length of 1400 gives slices 0.28 thick.
    /// Calculate calls this 33 times.
    /// </summary>
    double get_lt_vol(double He)
    {
      double Angle = angle * Math.PI / 180;


      double LTVol = 0.0;
      int StepsCount = 5000;
      double H_Vol = top.Height + centralHeight + bottom.Height;
      double Step = H_Vol / StepsCount;
      
      for (int i = 1; i <= StepsCount; i ++)
      {
        double y = H_Vol * i / StepsCount;

        // Liquid depth in the slice's cross-section, from the lowest point of the shell: the axis
        // rises by sin(angle) per unit past the bottom end, and dividing by cos turns vertical
        // into perpendicular depth. At angle 0, h equals He for every slice.
        double h = (He - (y - bottom.Height) * Math.Sin(Angle)) / Math.Cos(Angle);

        if (h > 0)
        {
          double r = 0.0;
          double LTCircleVol = 0;

          // Slices inside an end use that end's radius there. The second argument moves the depth
          // into the smaller circle, since the surface lies innerDia/2 - h below the axis:
          // innerDia 1000, h 300 and r 400 give a depth of 200.
          if (y < bottom.Height)
          {
            r = bottom.GetRadius(bottom.Height - y);
            LTCircleVol = bottom.GetArea(r, r - (innerDia / 2 - h));
          }
          else
            if ((y > bottom.Height + centralHeight) && (top.Height > 0)) 
            {
              r = top.GetRadius(y - (bottom.Height + centralHeight));
              LTCircleVol = top.GetArea(r, r - (innerDia / 2 - h));
            }
            else
            {
              r = innerDia / 2;
              LTCircleVol = GetCircleArea(r, r - (innerDia / 2 - h));
            }

          LTVol += (LTCircleVol * Step);
        }

      }

      return LTVol;
    }

  

    /// <summary>
    /// All checks run even after one fails, so validationResult collects every message, and both
    /// ends append theirs to the same list. Offsets that leave no span inside innerDia, such as 600
    /// and 400 with innerDia 1000, add messages for both AbglHe_100 and AbglHe_0. valid is set here
    /// and gates Initialize.
    /// </summary>
    public override bool Validate()
    {
      bool rc = true;
      validationResult.Clear ();

      if (InnerDia <= 0)
      {
        rc = false;
        ErrorMessage pErrorMessage = new ErrorMessage("InnerDia", "Jonas_sId_151013_103202");
        validationResult.Add(pErrorMessage);
      }

      if ((AbglHe_100 < 0) || (innerDia - AbglHe_100 - AbglHe_0 <= 0))
      {
        rc = false;
        ErrorMessage pErrorMessage = new ErrorMessage("AbglHe_100", "Jonas_sId_151013_105158");
        validationResult.Add(pErrorMessage);
      }

      if ((AbglHe_0 < 0) || (innerDia - AbglHe_100 - AbglHe_0 <= 0))
      {
        rc = false;
        ErrorMessage pErrorMessage = new ErrorMessage("AbglHe_0", "Jonas_sId_151013_105158");
        validationResult.Add(pErrorMessage);
      }

      // Inclination is limited to 0 through 20 degrees inclusive.
      if ((angle < 0) || (angle > 20))
      {
        rc = false;
        ErrorMessage pErrorMessage = new ErrorMessage("Angle", "Jonas_sId_151013_105314");
        validationResult.Add(pErrorMessage);
      }

      rc &= top.Validate(validationResult);
      rc &= bottom.Validate(validationResult);
        
      valid = rc;

      return (rc);
    } //Validate

    

    /// <summary>
    /// Scales only the three shell dimensions, so a factor of 0.001 turns 1000 into 1; the ends
    /// receive the new innerDia at the next Initialize.
    /// </summary>
    public override void ChangeValues (double dFactor)
    {
      innerDia *= dFactor;
      wallThk *= dFactor;
      centralHeight *= dFactor;
    }

    /// <summary>
    /// Layout: 4 header bytes, then five floats (diameter, angle, cylinder length, two fading-out
    /// heights), the top and bottom end blocks from Store, and three socket floats.
    /// ReadFromLinearizationDocu depends on this exact order.
    /// </summary>
    public override ArrayList GetBytesForLinearizationDocu(DtmMethodArgument arg, float fadingOutH1, float fadingOutH2, int unitCode, float sensorPosition)
    {
      ArrayList docuBytes = new ArrayList();
      docuBytes.Add((byte)3);   // Container type 3: Range Calculation documentation with socket correction
      docuBytes.Add((byte)1);   // Vessel type is cylinder with conical end
      docuBytes.Add((byte)unitCode);
      docuBytes.Add((byte)0);   // Reserved

      ByteArray.FloatToBytesVVO3((float)InnerDia, docuBytes);
      ByteArray.FloatToBytesVVO3((float)Angle, docuBytes);
      ByteArray.FloatToBytesVVO3((float)CentralHeight, docuBytes);

      ByteArray.FloatToBytesVVO3((float)fadingOutH1, docuBytes);
      ByteArray.FloatToBytesVVO3((float)fadingOutH2, docuBytes);

      this.top.Store(docuBytes);
      this.bottom.Store(docuBytes);
      ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("LinAssist_SocketPosition").ValueDbl, docuBytes);
      ByteArray.FloatToBytesVVO3((float)arg.Variables.GetVariable("LinAssist_SocketLength").ValueDbl, docuBytes);   
      ByteArray.FloatToBytesVVO3((float)sensorPosition, docuBytes);


      return docuBytes;
    }

    /// <summary>
    /// Reads the block written by GetBytesForLinearizationDocu, starting after its 4 header bytes
    /// and advancing n by 4 per float and 1 per series byte. Each end block is one byte plus four
    /// floats (17 bytes), so the whole block is 70 bytes.
    /// </summary>
    public static void ReadFromLinearizationDocu(DtmMethodArgument arg, byte[] bytes)
    {
      int n;

      n = 4;

      // Tank geometry: Cylinder with ends
      arg.Variables.GetVariable("LinAssist_VesselType").ValueInt = 2;
      arg.Variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;

      // Fading out range
      arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;

      // Measurement end definition
      arg.Variables.GetVariable("LinAssist_UpperEndSeries").ValueInt = bytes[n];
      n++;
      arg.Variables.GetVariable("LinAssist_UpperSphereConeL").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_UpperFlangeHeightH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_UpperEndWallThk").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_UpperConeD").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;


      // Empty end definition
      arg.Variables.GetVariable("LinAssist_LowerEndSeries").ValueInt = bytes[n];
      n++;
      arg.Variables.GetVariable("LinAssist_LowerSphereConeL").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_LowerFlangeHeightH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_LowerEndWallThk").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_LowerConeD").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;


      // Socket correction
      arg.Variables.GetVariable("LinAssist_SocketPosition").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_SocketLength").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      // The third socket float, written from sensorPosition, is read as the empty distance and
      // copied into the socket correction.
      arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
    }
  }
}
