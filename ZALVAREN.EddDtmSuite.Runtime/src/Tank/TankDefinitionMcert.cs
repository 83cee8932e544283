/*
 * Holds nine geometric parameters of an Mcert flow definition as XML attributes, so the definition
 * can be written to and read back from XML. The constructor only sets the tank type tag, so every
 * dimension is 0 until assigned. Initialize and ChangeValues leave the values as they are, and
 * Calculate and Validate return true.
 */
using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
  public class TankDefinitionMcert : TankDefinitionBase
  {
    double flowMcertSlope;
    double flowMcertApproachWidth;
    double flowMcertThroatWidth;
    double flowMcertHumpHeight;
    double flowMcertThroatLength;
    double flowMcertNotchAngle;
    double flowMcertCrestWidth;
    double flowMcertCrestHeight;
    double flowMcertCrestLength;

    /// <summary>
    /// No defaults: a fresh instance reports all nine dimensions as 0.
    /// </summary>
    public TankDefinitionMcert()
    {
      tankType = TankTypes.TankMcert;
    }


    /// <summary>
    /// Each property is a plain wrapper around its field; XmlAttribute makes XmlSerializer write it
    /// as an attribute named after the property.
    /// </summary>
    [XmlAttribute]
    public double FlowMcertSlope
    {
      get
      {
        return flowMcertSlope;
      }
      set
      {
        flowMcertSlope = value;
      }
    }
   
    [XmlAttribute]
    public double FlowMcertApproachWidth
    {
      get
      {
        return flowMcertApproachWidth;
      }
      set
      {
        flowMcertApproachWidth = value;
      }
    }

    [XmlAttribute]
    public double FlowMcertThroatWidth
    {
      get
      {
        return flowMcertThroatWidth;
      }
      set
      {
        flowMcertThroatWidth = value;
      }
    }

    [XmlAttribute]
    public double FlowMcertHumpHeight
    {
      get
      {
        return flowMcertHumpHeight;
      }
      set
      {
        flowMcertHumpHeight = value;
      }
    }

    [XmlAttribute]
    public double FlowMcertThroatLength
    {
      get
      {
        return flowMcertThroatLength;
      }
      set
      {
        flowMcertThroatLength = value;
      }
    }

    [XmlAttribute]
    public double FlowMcertNotchAngle
    {
      get
      {
        return flowMcertNotchAngle;
      }
      set
      {
        flowMcertNotchAngle = value;
      }
    }

    [XmlAttribute]
    public double FlowMcertCrestWidth
    {
      get
      {
        return flowMcertCrestWidth;
      }
      set
      {
        flowMcertCrestWidth = value;
      }
    }

    [XmlAttribute]
    public double FlowMcertCrestHeight
    {
      get
      {
        return flowMcertCrestHeight;
      }
      set
      {
        flowMcertCrestHeight = value;
      }
    }

    [XmlAttribute]
    public double FlowMcertCrestLength
    {
      get
      {
        return flowMcertCrestLength;
      }
      set
      {
        flowMcertCrestLength = value;
      }
    }

    public override void Initialize()
    {
    }

    public override bool Calculate()
    {
      return true;
    }

    /// <summary>
    /// Returns true without looking at any parameter and leaves validationResult and valid
    /// untouched.
    /// </summary>
    public override bool Validate()
    {
      return true;
    }

    /// <summary>
    /// dFactor is ignored, so a scaling pass over the definitions leaves these values unscaled.
    /// </summary>
    public override void ChangeValues(double dFactor)
    {
    }
  }
}
