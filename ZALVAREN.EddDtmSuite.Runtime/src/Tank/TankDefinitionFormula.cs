/*
 * Pairs a validation failure with the value it concerns, and holds four formula-flow parameters of
 * a tank definition as XML attributes. The Validate methods of TankDefinitionLy and
 * TankDefinitionSegment build ErrorMessage objects and add them to validationResult, so each entry
 * names the offending input and a message identifier.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
  public class ErrorMessage
  {
    string valueId;
    string messageText;

    /// <summary>
    /// Both strings start empty rather than null.
    /// </summary>
    public ErrorMessage()
    {
      valueId = String.Empty;
      messageText = String.Empty;
    }

    /// <summary>
    /// Stores the given strings as they are, with no check for null or empty.
    /// </summary>
    public ErrorMessage(string valueId, string messageText)
    {
      this.valueId = valueId;
      this.messageText = messageText;
    }

    public string ValueId
    {
      get { return valueId; }
      set { valueId = value; }
    }

    public string MessageText
    {
      get { return messageText; }
      set { messageText = value; }
    }
  }
  
  
  public class TankDefinitionFormula : TankDefinitionBase
  {

    double flowLinFormulaFactorK;
    double flowLinFormulaExponentExp;
    double flowLinFormulaMinFlowHeight;
    int flowLinFormulaFlowUnit;

    /// <summary>
    /// Only tags the instance with its tank type; the four parameters stay 0 until set, for example
    /// when read back from XML.
    /// </summary>
    public TankDefinitionFormula()
    {
      tankType = TankTypes.TankFormula;
    }

    [XmlAttribute]
    public double FlowLinFormulaFactorK
    {
      get
      {
        return flowLinFormulaFactorK;
      }
      set
      {
        flowLinFormulaFactorK = value;
      }
    }

    [XmlAttribute]
    public double FlowLinFormulaExponentExp
    {
      get
      {
        return flowLinFormulaExponentExp;
      }
      set
      {
        flowLinFormulaExponentExp = value;
      }
    }

    [XmlAttribute]
    public double FlowLinFormulaMinFlowHeight
    {
      get
      {
        return flowLinFormulaMinFlowHeight;
      }
      set
      {
        flowLinFormulaMinFlowHeight = value;
      }
    }

    [XmlAttribute]
    public int FlowLinFormulaFlowUnit
    {
      get
      {
        return flowLinFormulaFlowUnit;
      }
      set
      {
        flowLinFormulaFlowUnit = value;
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
