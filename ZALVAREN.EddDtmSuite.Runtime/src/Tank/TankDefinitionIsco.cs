/*
 * Holds the parameters of an Isco flow definition as XML attributes: a flume type selector, a flow
 * unit code, a minimum height and a formula string. The constructor sets the tank type tag;
 * Initialize and ChangeValues leave the parameters as they are, and Calculate and Validate return
 * true.
 */
using System.Xml;
using System.Xml.Serialization;


namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
  public class TankDefinitionIsco : TankDefinitionBase
  {
    int flowIscoFlumeTypeList;
    int flowIscoFlowUnit;
    double flowIscoMinHeight;
    string flowIscoFormula;

    /// <summary>
    /// Sets only the tank type tag; FlowIscoFormula stays null until assigned.
    /// </summary>
    public TankDefinitionIsco()
    {
      tankType = TankTypes.TankIsco;
    }

    [XmlAttribute]
    public int FlowIscoFlumeTypeList
    {
      get
      {
        return flowIscoFlumeTypeList;
      }
      set
      {
        flowIscoFlumeTypeList = value;
      }
    }

    [XmlAttribute]
    public int FlowIscoFlowUnit
    {
      get
      {
        return flowIscoFlowUnit;
      }
      set
      {
        flowIscoFlowUnit = value;
      }
    }

    [XmlAttribute]
    public double FlowIscoMinHeight
    {
      get
      {
        return flowIscoMinHeight;
      }
      set
      {
        flowIscoMinHeight = value;
      }
    }

    [XmlAttribute]
    public string FlowIscoFormula
    {
      get
      {
        return flowIscoFormula;
      }
      set
      {
        flowIscoFormula = value;
      }
    }


    public override void Initialize()
    {
    }

    public override bool Calculate()
    {
      return true;
    }

    public override bool Validate()
    {
      return true;
    }

    public override void ChangeValues(double dFactor)
    {
    }
  }
}
