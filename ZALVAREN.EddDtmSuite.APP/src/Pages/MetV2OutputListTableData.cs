/*
 * Builds the rows of a grid table listing a device's relay and current outputs. Initialize clears
 * the list and, relays first, walks each output number up to the device's maximum count. Each
 * number is mapped to an AB block whose source block leads to an FB number and tag. GetDataRow and
 * the Get accessors then read entries by row index, so Initialize must run before any rows appear.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
  /// <summary>
  /// Datenbereitstellung für die Anzeige der verfügbaren MetV2-Ausgänge
  /// </summary>
  class MetV2OutputListTableData : IGridTableDataServer
  {
    /// <summary>
    /// Entry fields: output type, 1-based item number, FB number, AB number, FB tag.
    /// </summary>
    private List<Tuple<OutputType, int, int, int, string>> outputs;
    public enum OutputType { relais, current }

    private string lblCurrent;
    private string lblRelais;
    private string lblMst;

    private MetV2Functions functions;
    private DeviceDataModel dm;


    public MetV2OutputListTableData(DeviceDataModel dm)
    {
      functions = new MetV2Functions();
      this.dm = dm;
      outputs = new List<Tuple<OutputType, int, int, int, string>>();

      lblCurrent = dm.Dictionary.Text("18");//Stromausgang
      lblRelais = dm.Dictionary.Text("6075");//Relais
      lblMst = dm.Dictionary.Text("6123");//Mindest
    }


    public string[] GetDataRow(int rowNo)
    {
      // Only the upper bound is checked; a row past the end yields null.
      if (rowNo >= outputs.Count) return null;
      var o = outputs[rowNo];
      // Columns: type label, item number, and FB number, which is left blank when it is 0 or less.
      return new string[] { o.Item1 == OutputType.current ? lblCurrent : lblRelais,
                                       o.Item2.ToString(),
                                       o.Item3 > 0 ? $"{o.Item3}" : "" };
    }



    internal MetV2OutputListTableData Initialize(DtmMethodArgument dtmMethodArgument)
    {
      // Clearing keeps repeated calls from duplicating rows.
      outputs.Clear();
      int maxRel = dm.DevData.GetVariable("MaxRelaisCount").ValueInt;
      int maxCur = dm.DevData.GetVariable("MaxStromCount").ValueInt;
      fillListAType(maxRel, "relais");
      fillListAType(maxCur, "current");
      return this; 
    }


    private void fillListAType( int maxItems, string typeKey)
    {
      var f = (DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace) as MetV2Functions);
      OutputType t = typeKey == "current" ? OutputType.current : OutputType.relais;

      // With maxItems 3, items 1, 2 and 3 are visited; zero or less adds nothing.
      for (int i = 1; i <= maxItems; i++)
      {
        int abn = f.BlockNoFromItemNo(i, "AB", typeKey, dm.Context.DeviceTypeId);
        var abv = dm.DevData.GetVariable("AbSourceBlock", "AB", abn);
        // Outputs without an AbSourceBlock variable are skipped, so a row index can differ from
        // its item number.
        if (abv != null)
        {
          // The AB variable holds a block number, which is mapped back to an FB item number.
          int fbn = f.ItemNoFromBlockNo(abv.ValueInt, "FB", dm.Context.DeviceTypeId);
          var fbv = dm.DevData.GetVariable("FbTag", "FB", fbn);
          string fb = fbv?.ValueStr;
          outputs.Add(new Tuple<OutputType, int, int, int, string>(t, i, fbn, abn, fb));
        }
      }
    }

    internal int GetAbNo(int selectedRow)
    {
      // Rows past the end return 0.
      int a = 0;
      if (selectedRow < outputs.Count)
      {
        a = outputs[selectedRow].Item4;
      }
      return a;
    }

    internal OutputType GetAbType(int selectedRow)
    {
      OutputType a = OutputType.relais;
      if (selectedRow < outputs.Count)
      {
        a = outputs[selectedRow].Item1;
      }
      return a;
    }

    internal int GetItemNo(int selectedRow)
    {
      int i = 0;
      if (selectedRow < outputs.Count)
      {
        i = outputs[selectedRow].Item2;
      }
      return i;
    }
  }
}
