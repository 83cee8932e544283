using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
/// <summary>
   /// Some special functions, mainly for calculation processes (Puls and Flex) in EDDL
   /// </summary>
   public partial class P3PulsFlexFunctions : P3Functions
   {
      #region menu: application
      #region menu entry: application type: Liquids
      /// <summary>
      /// Anwendung (Flüssigkeit): Die Listeneinträge für das Selektionsfeld Anwendung (Flüssigkeit) werden in Abhängigkeit von Geräteoptionen 
      /// ("Sonde" (Puls), "Sondentyp" (FLEX)) zusammengestellt.
      /// </summary>
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("IsApplicationVisibleLevel,IsApplicationVisibleInterface,IsApplicationVisibleLevelVessel,IsApplicationVisibleLevelBypass,IsApplicationVisibleInterfaceVessel,IsApplicationVisibleInterfaceBypass,IsApplicationVisibleDemonstaration,IsNotWLS61")]
      [DDExportableList]
      public SelectionList ApplicationTypeLiquids(DtmMethodArgument arg)
      {
         // The stored codes depend on the measuring type: puls uses 0 to 12 and flex uses 0 to 4.
         // The switch has no default, so any other measuring type yields an empty list.
         var items = new SelectionList();

         var x = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
         switch (x.MeasType)
         {
            case ZalvarenSubDeviceId.MeasuringTypes.puls:
               // Entries 2, 5 and 6 below carry IsNotWLS61. They are dropped for WLS61 by the
               // filter at the end, and are kept when the full list is generated.
               items.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("4516")));     //'level measurement'
               // '" überfüllsicher nach WHG"'
               items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("editor1_sId_376")));
               // '" überfüllsicher nach IEC 61508"' 'Only for PULS radar, but not for WLS61.'
               items.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("editor1_sId_377")), new BoolFunction(this.IsNotWLS61), arg);
               // '" mit Strahlenschutzzulassung"'
               items.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("editor1_sId_378")));
               // '" mit Anzeigeelement, Flansch Ø DN40"'
               items.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("editor1_sId_379")));
               // '" Bypass-Rohr"'
               items.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("4517")), new BoolFunction(this.IsNotWLS61), arg);   // '" Bypass-Rohr"'
               // '" mit Anzeigegehäuse, Flansch Ø DN80"' 'Only for PULS radar, but not for WLS61.'
               items.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("editor1_sId_380")), new BoolFunction(this.IsNotWLS61), arg);   // WLL: DN80  WLS: DN40
               // '" nach SIL 1"'
               items.Items.Add(new SelctionListItem(7, arg.Dictionary.Text("editor1_sId_381")));
               // '" nach SIL 2"'
               items.Items.Add(new SelctionListItem(8, arg.Dictionary.Text("editor1_sId_382")));
               // '" Wasser als Referenz"'
               items.Items.Add(new SelctionListItem(9, arg.Dictionary.Text("editor1_sId_383")));
               // '" mit Strahlenschutzzulassung + Wasser als Referenz"'
               items.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("editor1_sId_384")));
               // '" überfüllsicher nach WHG + Wasser als Referenz"'
               items.Items.Add(new SelctionListItem(11, arg.Dictionary.Text("editor1_sId_385")));
               // '" überfüllsicher nach IEC + Wasser als Referenz"'
               items.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("editor1_sId_386")));

               break;
            // Values 1 and 3 are each added twice. The first pair depends on the coaxial probe
            // check and the second pair on the bypass probe lists. No probe type is in both sets,
            // so a given probe makes at most one entry per value visible.
            case ZalvarenSubDeviceId.MeasuringTypes.flex:
               // '" Überfüllsicherung"'
               items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4331")), new BoolFunction(this.IsApplicationVisibleLevel), arg);   //4331
               // '" Kuppelmessung"'
               items.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("3517")), new BoolFunction(this.IsApplicationVisibleInterface), arg);   //3517 

               // '" Füllstand Behälter"'
               items.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("editor2_sId_120105_160702")), new BoolFunction(this.IsApplicationVisibleLevelVessel), arg);
               // '" Füllstand Bypass"'
               items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("editor2_sId_120105_160718")), new BoolFunction(this.IsApplicationVisibleLevelBypass), arg);
               // '" Kuppelmessung Behälter"'
               items.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("editor2_sId_120105_160732")), new BoolFunction(this.IsApplicationVisibleInterfaceVessel), arg);
               // '" Kuppelmessung Bypass"'
               items.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("editor2_sId_120105_160745")), new BoolFunction(this.IsApplicationVisibleInterfaceBypass), arg);
               // anwendung demonstration
               items.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("editor2_sId_120217_155103")), new BoolFunction(this.IsApplicationVisibleDemonstaration), arg); //visible outside assistant mode only

               break;
         }

         // This runs after every Add so that it sees all entries together with the BoolFunction
         // conditions attached to them.
         items = items.FilterVisibleItems(arg.GenerateMaxEnumList); // 'Needed for PAW in order to know all possible items in the list'

         return items;
      }

      /// <summary>
      /// These are the same five coaxial probe types as in IsApplicationVisibleInterface, so the
      /// flex level and interface entries from this pair always appear together.
      /// </summary>
      [DtmFunction("")]
      [UsedVariables("ProbeFlex_Type")]
      [UsedFunctions("")]
      public virtual bool IsApplicationVisibleLevel(DtmMethodArgument arg)
      {
         var visibleLevel = false;

         // The stored integer is cast to the enum unchecked. A value matching none of the members
         // listed below simply returns false, so an unknown probe type hides the entry.
         var x = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
         if (x == ProbeTypesFlex.Coax_dia_21x8mm ||
             x == ProbeTypesFlex.Coax_dia_42x16mm  ||
             x == ProbeTypesFlex.Coax_dia_42x16mm_HT ||
             x == ProbeTypesFlex.Coax_dia_42x16mm_HT_Ref ||
             x == ProbeTypesFlex.Coax_dia_21x6mm_HT)
         {
            visibleLevel = true;
         }

         return visibleLevel;
      }

      [DtmFunction("")]
      [UsedVariables("ProbeFlex_Type")]
      [UsedFunctions("")]
      public virtual bool IsApplicationVisibleInterface(DtmMethodArgument arg)
      {
         var visibleInterface = false;

         var x = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
         if (x == ProbeTypesFlex.Coax_dia_21x8mm ||
             x == ProbeTypesFlex.Coax_dia_42x16mm ||
             x ==  ProbeTypesFlex.Coax_dia_42x16mm_HT ||
             x ==  ProbeTypesFlex.Coax_dia_42x16mm_HT_Ref ||
             x ==  ProbeTypesFlex.Coax_dia_21x6mm_HT)
         {
            visibleInterface = true;
         }

         return visibleInterface;
      }

      [DtmFunction("")]
      [UsedVariables("ProbeFlex_Type")]
      [UsedFunctions("")]
      public virtual bool IsApplicationVisibleLevelVessel(DtmMethodArgument arg)
      {
         var visibleLevelVessel = false;

         var x = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;

         if (x == ProbeTypesFlex.Rod_dia_8mm ||
             x == ProbeTypesFlex.Rod_dia_8mm_hygienic ||
             x == ProbeTypesFlex.Rod_dia_10mm_coated ||
             x == ProbeTypesFlex.Rod_dia_12mm ||
             x == ProbeTypesFlex.Rod_dia_16mm ||
             x == ProbeTypesFlex.Rod_dia_16mm_HT ||
             x == ProbeTypesFlex.Cable_dia_2mm_CW ||
             x == ProbeTypesFlex.Cable_dia_2mm_GW ||
             x == ProbeTypesFlex.Cable_dia_2mm_CW_HT ||
             x == ProbeTypesFlex.Cable_dia_2mm_GW_HT ||
             x == ProbeTypesFlex.Cable_dia_4mm_GW ||
             x == ProbeTypesFlex.Cable_dia_4mm_CW ||
             x == ProbeTypesFlex.Cable_dia_4mm_GW_HT ||
             x == ProbeTypesFlex.Cable_dia_4mm_CW_HT ||
             x == ProbeTypesFlex.Cable_dia_4mm_solids_GW ||
             x == ProbeTypesFlex.Cable_dia_4mm_coated_GW ||
             x == ProbeTypesFlex.Cable_dia_6mm_solids_GW ||
             x == ProbeTypesFlex.Cable_dia_6mm_coated_GW ||
             x == ProbeTypesFlex.Cable_dia_11mm_coated_GW ||
         x == ProbeTypesFlex.Cable_dia_4mm)
         {
            visibleLevelVessel = true;
         }

         return visibleLevelVessel;
      }

      [DtmFunction("")]
      [UsedVariables("ProbeFlex_Type")]
      [UsedFunctions("")]
      public virtual bool IsApplicationVisibleLevelBypass(DtmMethodArgument arg)
      {
         var visibleLevelBypass = false;

         var x = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;

         // This list differs from the vessel list in two ways. It adds the _HT_Ref rod and cable
         // variants, and it leaves out Cable_dia_6mm_coated_GW and Cable_dia_11mm_coated_GW. So
         // the _Ref probes offer only bypass, and those two coated cables offer only vessel.
         if (x == ProbeTypesFlex.Rod_dia_8mm ||
             x == ProbeTypesFlex.Rod_dia_8mm_hygienic ||
             x == ProbeTypesFlex.Rod_dia_10mm_coated ||
             x == ProbeTypesFlex.Rod_dia_12mm ||
             x == ProbeTypesFlex.Rod_dia_16mm ||
             x == ProbeTypesFlex.Rod_dia_16mm_HT ||
             x == ProbeTypesFlex.Rod_dia_16mm_HT_Ref ||
             x == ProbeTypesFlex.Cable_dia_2mm_CW ||
             x == ProbeTypesFlex.Cable_dia_2mm_GW ||
             x == ProbeTypesFlex.Cable_dia_2mm_CW_HT ||
             x == ProbeTypesFlex.Cable_dia_2mm_GW_HT ||
             x == ProbeTypesFlex.Cable_dia_2mm_CW_HT_Ref ||
             x == ProbeTypesFlex.Cable_dia_2mm_GW_HT_Ref ||
             x == ProbeTypesFlex.Cable_dia_4mm_GW ||
             x == ProbeTypesFlex.Cable_dia_4mm_CW ||
             x == ProbeTypesFlex.Cable_dia_4mm_GW_HT ||
             x == ProbeTypesFlex.Cable_dia_4mm_CW_HT ||
             x == ProbeTypesFlex.Cable_dia_4mm_CW_HT_Ref ||
             x == ProbeTypesFlex.Cable_dia_4mm_GW_HT_Ref ||
             x == ProbeTypesFlex.Cable_dia_4mm_solids_GW ||
             x == ProbeTypesFlex.Cable_dia_4mm_coated_GW ||
             x == ProbeTypesFlex.Cable_dia_6mm_solids_GW ||
         x == ProbeTypesFlex.Cable_dia_4mm )    // from offical table in sps
         {
            visibleLevelBypass = true;
         }

         return visibleLevelBypass;
      }

      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("IsApplicationVisibleLevelVessel")]
      public virtual bool IsApplicationVisibleInterfaceVessel(DtmMethodArgument arg)
      {
         // Interface in a vessel follows exactly the level-in-vessel probe rules, so editing
         // IsApplicationVisibleLevelVessel changes both entries.
         return IsApplicationVisibleLevelVessel(arg);
      }

      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("IsApplicationVisibleLevelBypass")]
      public virtual bool IsApplicationVisibleInterfaceBypass(DtmMethodArgument arg)
      {
         // Interface in a bypass follows exactly the level-in-bypass probe rules, so editing
         // IsApplicationVisibleLevelBypass changes both entries.
         return IsApplicationVisibleLevelBypass(arg);
      }

      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      public virtual bool IsApplicationVisibleDemonstaration(DtmMethodArgument arg)
      {
         var visibleDemonstration = false;

         // Demonstration is offered only outside assistant mode. The same entry in the solids list
         // has no such check.
         if (!arg.AssistantMode)
         {
            visibleDemonstration = true;
         }

         return visibleDemonstration;
      }
      #endregion menu entry : application type: Liquids
      #region menu entry: application type: solids
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      [DDExportableList]
      public SelectionList ApplicationTypeSolids(DtmMethodArgument arg)
      {
         // This list attaches no visibility conditions and is not filtered. So the flex
         // demonstration entry, value 2, is offered in assistant mode too, unlike the liquids
         // list, where demonstration is hidden there.
         var items = new SelectionList();

         var x = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
         switch (x.MeasType)
         {
            case ZalvarenSubDeviceId.MeasuringTypes.puls:
               items.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("4521")));     //'stockpile measurement, levelstone'
               items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4522")));     // ' sealed solids silo'
               items.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("editor1_sId_387")));
               items.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("editor1_sId_388")));
               items.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("editor1_sId_389")));
               items.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("editor1_sId_386")));

               break;
            case ZalvarenSubDeviceId.MeasuringTypes.flex:
               items.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("editor2_sId_120105_160802")));   //'Anwendung: Füllstand (offen)'
               items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("editor2_sId_120105_160816")));   //'Anwendung: Füllstand (geschlossen'
               // anwendung demonstration
               items.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("editor2_sId_120217_155103")));   // 'Anwendung Demonstration'

               break;
         }


         return items;
      }
      #endregion menu entry: application type: solids
      #endregion menu: application
      #region menu: medium
      #region menu entry: medium type: Liquids
      /// <summary>
      /// Medium (Flüssigkeit): Die Listeneinträge für das Selektionsfeld Medium (Flüssigkeit) werden in Abhängigkeit von Geräteoptionen (Sonde (Puls/FLEX)) zusammengestellt.
      /// </summary>
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("IsWL61,IsWLS61")]
      [DDExportableList]
      public SelectionList MediumLiquids(DtmMethodArgument arg)
      {
         var items = new SelectionList();

         var x = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
         switch (x.MeasType)
         {
            case ZalvarenSubDeviceId.MeasuringTypes.puls:
               // This list is not passed through FilterVisibleItems, so the full-list flag is
               // tested here directly. With the flag set, values 0 and 1 are kept even for WL61
               // and WLS61 types. Value 2 below is added for every puls device.
               if (arg.GenerateMaxEnumList || (!this.IsWL61(arg.Context.DeviceTypeId) && !this.IsWLS61(arg.Context.DeviceTypeId)))
               {
                  // only if device is not WL61 and not WLS61
                  // '" Wasser"'
                  items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editor2_sId_120323_090844")));
                   // '" Abwasserschlamm"'
                  items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor2_sId_120112_135752")));
               }

               // '" gasverwirbelt"'
               items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editor2_sId_120323_092505")));
               break;

            // Flex entries are added in descending order 2, 1, 0. The list therefore shows them in
            // that order, while each code keeps its meaning.
            case ZalvarenSubDeviceId.MeasuringTypes.flex:
               // flex only
               items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editor2_sId_120112_135821")));    // 'verdampfende Flüssigkeit'
               items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor2_sId_120112_135752")));    // 'klebende Flüssigkeit'
               items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editor2_sId_120112_135702")));    // 'Flüssigkeit'

               break;
         }

         return items;
      }

      #endregion menu entry: medium type: Liquids
      #region menu entry: medium type: Solids

      /// <summary>
      /// Medium (Schüttgut): Die Listeneinträge für das Selektionsfeld "Medium (Schüttgut)" werden in Abhängigkeit von Geräteoptionen (Sonde (Puls/FLEX)) zusammengestellt.
      /// </summary>
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      [DDExportableList]
      public SelectionList MediumSolids(DtmMethodArgument arg)
      {
         var items = new SelectionList();

         var x = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
         switch (x.MeasType)
         {
            case ZalvarenSubDeviceId.MeasuringTypes.puls:
               items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4513")));     //'very loosely (black coal in bunker)"'
               items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4514")));     // ' loose (container-load of wheat)"'
               items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4515")));     // ' heavy (crushed material in chute-hopper)"'

               break;

            // As with liquids, flex entries are added in descending code order. The puls entries
            // above use ascending order.
            case ZalvarenSubDeviceId.MeasuringTypes.flex:
               // FLEX
               items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editor2_sId_120418_102828")));
               items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor2_sId_120112_140142")));
               items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editor2_sId_120112_140053")));

               break;
         }



         return items;

      }

      #endregion menu entry: medium type: Solids
      #endregion menu: medium
      #region menu: vessel top

      /// <summary>
      /// Behälterdach: Die Listeneinträge für das Selektionsfeld Behälterdach werden zusammengestellt.
      /// </summary>
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      [DDExportableList]
      public SelectionList VesselTopLiquids(DtmMethodArgument arg)
      {
         var items = new SelectionList();

         // '" offen"'
         items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("106550000")));
         // '" Schutzdach (Pyramiden-/ Satteldach)"'
         items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor1_sId_278")));

         return items;
      }

      #endregion menu: vessel top
      #region menu: vessel bottom

      /// <summary>
      /// Apparateboden Flüssigkeit: Die Listeneinträge für das Selektionsfeld Apparateboden werden zusammengestellt.
      /// </summary>
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      [DDExportableList]
      public SelectionList VesselBottomLiquids(DtmMethodArgument arg)
      {
         var items = new SelectionList();

         // '" offen"'
         items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("106550000")));
         // '" ebener DIN-Boden"'
         items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor1_sId_278")));
         // '" konischer Boden flach"'
         items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editor1_sId_279")));
         // '" konischer Boden spitz"'
         items.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor1_sId_280")));

         return items;
      }
      /// <summary>
      /// Apparateboden Schüttgüter: Die Listeneinträge für das Selektionsfeld Apparateboden werden zusammengestellt.
      /// </summary>
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      [DDExportableList]
      public SelectionList VesselBottomSolids(DtmMethodArgument arg)
      {
         // Solids use the same codes as the liquid list but skip 1. This way a stored code names
         // the same bottom shape in both lists.
         var items = new SelectionList();

         // '" offen"'
         items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("106550000")));
         // '" konischer Boden flach"'
         items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editor1_sId_279")));
         // '" konischer Boden spitz"'
         items.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor1_sId_280")));

         return items;
      }
      #endregion menu: vessel bottom
      #region menu: Unit
      #region menu entry: physical unit
      /// <summary>
      /// "Physikalische Einheit"
      /// </summary>
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("UnitList.GetUnitCodeFromHart,IsFlexRevision2,CheckSiLimited")]
      [DDExportableUnitList]  // 'List should be exported to DD via X3R'
      public SelectionList PhysicalUnitList(DtmMethodArgument arg)
      {
         // The unit table is chosen by the context. Every code below goes through
         // GetUnitCodeFromHart so that it matches this table.
         var unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
         var items = new SelectionList();
         items.Size = "2";

         // This stays empty for a measuring type other than puls or flex. CheckSiLimited then gets
         // an empty array and the list comes back empty.
         var code = new int[] { };
         var x = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
         switch (x.MeasType)
         {
            case ZalvarenSubDeviceId.MeasuringTypes.puls:
               code = new[] { UnitList.GetUnitCodeFromHart(45, arg.Context), UnitList.GetUnitCodeFromHart(44, arg.Context) };

               break;
            case ZalvarenSubDeviceId.MeasuringTypes.flex:
               // The full-list flag forces the four-code list, so the exported list holds HART
               // code 47 even when IsFlexRevision2 returns false.
               if (this.IsFlexRevision2(arg) || arg.GenerateMaxEnumList)
               {
                  code = new[]
                   { 
                     UnitList.GetUnitCodeFromHart(49, arg.Context), 
                     UnitList.GetUnitCodeFromHart(47, arg.Context), 
                     UnitList.GetUnitCodeFromHart(45, arg.Context), 
                     UnitList.GetUnitCodeFromHart(44, arg.Context) 
                  };
               }
               else
               {
                  code = new[]
                   { 
                     UnitList.GetUnitCodeFromHart(49, arg.Context), 
                     UnitList.GetUnitCodeFromHart(45, arg.Context), 
                     UnitList.GetUnitCodeFromHart(44, arg.Context) 
                  };
               }
               break;
         }

         // Limit selection list for 
         code = CheckSiLimited(code, arg);

         // to generate selection list
         for (var i = 0; i < code.Length; i++)
         {
            // The item value is the code from the selected unit table, not the raw HART code. The
            // loop runs over the array after CheckSiLimited, so units it removed are not listed.
            items.Items.Add(new SelctionListItem(code[i].ToString(), unitList.Unit(code[i])));
         }

         return items;
      }
      #endregion menu entry: physical unit
      #endregion menu: unit
      #region menu: sensor

      /// <summary>
      /// Bei dieser Funktion handelt es sich um die Befüllung der Auswahlliste, in der die vorhandenen Temperatur-Messstellen zur Auswahl stehen.
      /// </summary>
      [DtmFunction("Einheitenliste für Temperaturmessstelle")]
      [UsedVariables("")]
      [UsedFunctions("UnitList.GetUnitCodeFromHart,CheckSiLimited")]
      [DDExportableUnitList]  // 'List should be exported to DD via X3R'
      public override SelectionList TemperatureUnitList(DtmMethodArgument arg)
      {
         // possible units are: (degC)(32), (K)(33), and (Fahr)(34), (Rank)(35)
         var unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
         var items = new SelectionList();
         items.Size = "2";

         // Only HART codes 32, 33 and 35 are built here. Code 34 is not in the array.
         var code = new[] { UnitList.GetUnitCodeFromHart(32, arg.Context), UnitList.GetUnitCodeFromHart(33, arg.Context), UnitList.GetUnitCodeFromHart(35, arg.Context) };

         // if realTime physical unit is enum limitted, offer only enum limited units in list, needed for dialogs/commissioning wizard
         code = CheckSiLimited(code, arg);

         // to generate selection list
         for (var i = 0; i < code.Length; i++)
         {
            items.Items.Add(new SelctionListItem(code[i].ToString(), unitList.Unit(code[i])));
         }

         return items;
      }

      /// <summary>
      /// Bei dieser Funktion handelt es sich um die Befüllung der Auswahlliste, in der die zur Verfügung stehenden Stromausgang-Ausgangskennlinien (Funktion "Stromausgang:Ausgangskennlinie") angezeigt werden.
      /// </summary>
      [DtmFunction("Stromausgang: Ausgangskennlinie")]
      [UsedVariables("ApprovalWhg")]
      [UsedFunctions("")]
      [DDExportableList]
      public override SelectionList CurrentModeList(DtmMethodArgument arg)
      {
         // Only the puls branch reads the WHG approval. Flex always offers both curves.
         var x = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
         var items = new SelectionList();

         var approvalWHG = false;
         var varApprovalWHG = arg.Variables.GetVariable("ApprovalWhg");
         // A missing ApprovalWhg variable counts as not approved. Only the exact string "1" counts
         // as approved.
         if (varApprovalWHG != null)
            approvalWHG = varApprovalWHG.ValueStr == "1";

         switch (x.MeasType)
         {
            case ZalvarenSubDeviceId.MeasuringTypes.puls:

               items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("7059")));     //linear

               // The full-list flag keeps trapezoid in the exported list even for WHG-approved
               // devices. The flex branch below ignores the approval entirely.
               if (!approvalWHG || arg.GenerateMaxEnumList)
               {
                  // only if device is not whg approved
                  items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3570")));    //trapezoid
               }

               break;

            case ZalvarenSubDeviceId.MeasuringTypes.flex:
               // flex only
               items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editor2_sId_120418_115803")));       //"linear"
               items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor2_sId_120418_134308")));    // "trapezform"
               break;
         }

         return items;
      }

      /// <summary>
      /// Bei dieser Funktion handelt es sich um die Befüllung der Auswahlliste, in der die zur Verfügung stehenden Optionen für das „Verhalten des Stromausgangs im Fehlerfall“ (Funktion „Stromausgang: Verhalten bei Störung“) angezeigt werden.
      /// </summary>
      [DtmFunction("Stromausgang: Verhalten bei Störung")]
      [UsedVariables("")]
      [UsedFunctions("IsNotSilOrWhg,IsNotSIL,IsNotWHG")]
      [DDExportableList]
      public override SelectionList ErrorCurrentTypeList(DtmMethodArgument arg)
      {
         // The switch has no default, so a measuring type other than puls or flex gives an empty
         // list.
         var x = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
         var items = new SelectionList();

         switch (x.MeasType)
         {
            case ZalvarenSubDeviceId.MeasuringTypes.puls:

               // Code for disabling entries is returned but seems to be ignored by some DTMs
               // Namur-steady (catched out of scope of valid currents -> "outside of scope"  according to hart spec)
               items.Items.Add(new SelctionListItem("2", "22 mA"));
               // "22 mA" has no condition, so the puls list is never empty. SIL hides values 3 and
               // 1, and WHG hides values 3 and 0. With both approvals, only value 2 is left.
               items.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("3572")), new BoolFunction(this.IsNotSilOrWhg), arg);    // 'Wert halten (wird nur bei Sil/Whg ausgeblendet)'
               items.Items.Add(new SelctionListItem("1", "20.5 mA"), new BoolFunction(this.IsNotSIL), arg);   // invisible if SIL
               items.Items.Add(new SelctionListItem("0", "< 3.6 mA"), new BoolFunction(this.IsNotWHG), arg);  // invisible if WHG->  '<3.6mA'
               break;

            // The flex codes differ from the puls codes: 4 here stands where puls uses 2, and flex
            // offers no 1. A stored code is therefore only meaningful together with the measuring
            // type. The mA labels are fixed strings, not dictionary texts, so they read the same
            // in every language.
            case ZalvarenSubDeviceId.MeasuringTypes.flex:
               // flex only
               items.Items.Add(new SelctionListItem("4", ">= 21 mA"));   // Namur-steady (catched out of scope of valid currents -> "outside of scope"  according to hart spec)
               items.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor2_sId_120109_100222")), new BoolFunction(this.IsNotSilOrWhg), arg);    // ' last measured value"   invisible if SIL || WHG)
               items.Items.Add(new SelctionListItem("0", "<= 3.6 mA"));
               break;
         }

         items = items.FilterVisibleItems(arg.GenerateMaxEnumList); // 'Needed for PAW in order to know all possible items in the list'

         return items;
      }

      /// <summary>
      /// Bei dieser Funktion handelt es sich um die Befüllung der Auswahlliste, in der die zur Verfügung stehenden Optionen für das „Verhalten des 2. Stromausgangs im Fehlerfall“ (Funktion „Nur für den 2.Stromausgang: Auswahlliste für Verhalten bei Störung“) angezeigt werden.
      /// </summary>
      [DtmFunction("Nur für den 2.Stromausgang: Auswahlliste für Verhalten bei Störung")]
      [UsedVariables("")]
      [UsedFunctions("IsNotWHG")]
      [DDExportableList]
      public override SelectionList ErrorCurrent2TypeList(DtmMethodArgument arg)
      {
         // The switch has no default, so a measuring type other than puls or flex gives an empty
         // list.
         var x = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
         var items = new SelectionList();

         switch (x.MeasType)
         {
            case ZalvarenSubDeviceId.MeasuringTypes.puls:
               // Code for disabling entries is returned but seems to be ignored by some DTMs

               // Namur-steady (catched out of scope of valid currents -> "outside of scope"  according to hart spec)
               items.Items.Add(new SelctionListItem("2", "22 mA"));
               // This list checks only WHG. With WHG, the puls list keeps values 2 and 1, and the
               // flex list keeps values 4 and 0.
               items.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor2_sId_120109_100222")), new BoolFunction(this.IsNotWHG), arg);    //'last measured value'
               items.Items.Add(new SelctionListItem("1", "20.5 mA"));            // 'outside of scope (WHG)'
               items.Items.Add(new SelctionListItem("0", "<= 3.6 mA"), new BoolFunction(this.IsNotWHG), arg);      // invisible if WHG
               break;

            case ZalvarenSubDeviceId.MeasuringTypes.flex:
               // flex only

               // Namur-steady (catched out of scope of valid currents -> "outside of scope"  according to hart spec)
               items.Items.Add(new SelctionListItem("4", ">= 21 mA"));
               items.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor2_sId_120109_100222")), new BoolFunction(this.IsNotWHG), arg);    //'last measured value'
               items.Items.Add(new SelctionListItem("0", "<= 3.6 mA"));
               break;
         }

         items = items.FilterVisibleItems(arg.GenerateMaxEnumList); // 'Needed for PAW in order to know all possible items in the list'

         return items;
      }

      /// <summary>
      /// Bei dieser Funktion handelt es sich um die Befüllung der Auswahlliste, in der die zur Verfügung stehenden Optionen für die Linearisierung (Funktion „Linearisierung“) angezeigt werden.
      /// </summary>
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("")]
      [DDExportableList]
      public override SelectionList Linearisierung(DtmMethodArgument arg)
      {
         // In assistant mode, values 5, 6, 8 and 128 are still added, but they carry visibility
         // false. Values 0, 1 and 2 are always visible. This list is not passed through
         // FilterVisibleItems, so the hidden entries stay in it with their flag. The codes are not
         // contiguous: 3, 4 and 7 are never offered.
         var visibility = !arg.AssistantMode;

         var items = new SelectionList();

         // selectable values for all possible listitmes PULS and FLEX
         items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));   // 'linear'
         items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));   // 'atanh Flüssigkeit'
         items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039")));   // 'tanh'
         items.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072"), visibility));   // (only in professional PAW) 'Allgemein quadratisch'
         items.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062"), visibility)); // (only in professional PAW) 'Kugelsegment(1,38<vz<1,5)'
         items.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014"), visibility));  // (only in professional PAW) 'Tabelle'
         items.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3007"), visibility));  // (only in professional PAW) 'AL-Funktion'

         return items;
      }
      #endregion menu: sensor
      #region menu: device
      #region menu entry: device variable code PV

      /// <summary>
      /// Diese Unterfunktion der gleichnamigen Funktion berücksichtigt die ggf. vorhandene Projektierung von SIL (zusätzlich zur Funktion "Zuordnung PfD -> LevelPA/PfS -> LevelPA/SIL -> AI").
      /// </summary>
      [DtmFunction("")]
      [UsedVariables("ApprovalSil")]
      [UsedFunctions("DeviceVariableCodeList,IsInterfaceApp")]
      public SelectionList DeviceVariableCodeListPV(DtmMethodArgument arg)
      {
         // SIL reduction applies only to flex. For puls the SIL setting is not read here.
         var items = new SelectionList();

         var x = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
         var busType = x.BusType;
         var measType = x.MeasType;
         switch (measType)
         {
            case ZalvarenSubDeviceId.MeasuringTypes.puls:
               // Puls takes the generic list unchanged, with no SIL reduction and no change to
               // Enabled.
               items = this.DeviceVariableCodeList(arg);   // call generic function
               break;
            case ZalvarenSubDeviceId.MeasuringTypes.flex:
               // Only the exact string "1" counts as SIL. Any other value takes the generic list
               // in the else branch.
               var sil = arg.Variables.GetVariable("ApprovalSil").ValueStr == "1";
               if (sil)
               {
                  // disable all other!!! items but Level and Interface
                  items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editor2_sId_120313_080132")));   // '-Level-'
                  if (this.IsInterfaceApp(arg))
                  {
                     // if profibus PA or foundation fieldbus, add additional option, as interface measurement is activated
                     items.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("editor2_sId_120312_175718")));  // 'Interface'
                  }
               }
               else
               {
                  // do regular
                  items = this.DeviceVariableCodeList(arg);   // call generic function
               }

               // disable what is not applicable
               foreach (var item in items.Items)
               {
                  // This runs on whichever list the branch built, including the one returned by
                  // DeviceVariableCodeList, and changes those items in place. Values 2 and 8 are
                  // always enabled. Every other code is enabled only outside assistant mode. The
                  // SIL branch holds only 2 and possibly 8, so nothing there ends up disabled.
                  if (item.NumValue == 2 || item.NumValue == 8)
                  {
                     item.Enabled = true;
                  }
                  else
                  {
                     item.Enabled = !arg.AssistantMode; // disable for AT205 presets
                  }
               }

               break;
         }

         return items;
      }

      /// <summary>
      /// "Gerätevariable PV", "Gerätevariable SV", "Gerätevariable TV", "Gerätevariable QV", "Zuordnung der internen Messgrößen","1. Wert zur Buszuordnung"
      /// </summary>
      /// <remarks>
      /// filters list depending on device access
      /// </remarks>
      [DtmFunction("")]
      [UsedVariables("")]
      [UsedFunctions("IsInterfaceApp")]
      [DDExportableList]   // 'List has to be exported to DD'
      public SelectionList DeviceVariableCodeList(DtmMethodArgument arg)
      {
         // The switch has no default, so a measuring type other than puls or flex gives an empty
         // list.
         var items = new SelectionList();

         var x = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
         var busType = x.BusType;
         var measType = x.MeasType;

         switch (x.MeasType)
         {
            case ZalvarenSubDeviceId.MeasuringTypes.puls:
               // The puls list is fixed and takes no account of assistant mode or interface
               // measurement.
               items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
               items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
               items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
               items.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
               items.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("2003")));
               break;

            case ZalvarenSubDeviceId.MeasuringTypes.flex:

               var visible = !arg.AssistantMode;
               // Inside this branch visible is always false. In the interface list only values 8
               // and 2 stay visible, and the other codes are listed but hidden. The non-interface
               // list below passes no flag, so every entry there is shown.
               if (arg.AssistantMode)
               {
                  // for DD-assistant reorder list

                  // Fieldbus interface measurement
                  if (this.IsInterfaceApp(arg))
                  {
                     items.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("editor2_sId_120312_175433"), visible)); // 'Interface Distance'
                     items.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("editor2_sId_120312_175718"))); // 'Interface'
                     items.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("editor2_sId_120312_175627"), visible)); // 'Interface Relative Measurement'
                     items.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("editor2_sId_120104_163446"), visible)); // 'Distance'
                     items.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editor2_sId_120312_173130"), visible)); // 'Hart Value'
                     items.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("editor2_sId_120312_175828"), visible)); // 'Lower Interface'
                     items.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("editor2_sId_120312_175900"), visible)); // 'Upper Interface'
                     items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor2_sId_120313_080055"), visible));    // 'Level'
                     // This entry has no visibility flag, so it stays visible in assistant mode
                     // next to value 8.
                     items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editor2_sId_120313_080132")));    //- Level - (Namur NE43)
                     items.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("editor2_sId_120313_080236"), visible));    //'Level corrected'
                     items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editor2_sId_120105_151012"), visible));    //'PCT - Füllgrad'
                     items.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor2_sId_120313_080202"), visible));    // 'Echo amplitude'
                     items.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("editor2_sId_120312_175803"), visible));
                     items.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("editor1_sId_205"), visible));
                  }
                  else
                  {
                     // ABE table standard or SIL or demo
                     items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor2_sId_120313_080055")));    // 'Level'
                     items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editor2_sId_120313_080132")));    //- Level - (Namur NE43)
                     items.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("editor2_sId_120313_080236")));    //'Level corrected'
                     items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editor2_sId_120105_151012")));    //'PCT - Füllgrad'
                     items.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor2_sId_120313_080202")));    // 'Echo amplitude'
                     items.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("editor2_sId_120312_175803")));
                     items.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("editor1_sId_205")));
                     // Value 13 is only ever offered in the non-interface lists, in both modes,
                     // and always as the last entry.
                     items.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("editor2_sId_120105_160052"))); // wird erst zuletzt angezeigt
                  }
               }
               else
               {
                  // correct order for general DD
                  if (this.IsInterfaceApp(arg))
                  {
                     // For the general DD, the interface-only codes come first, followed by the
                     // codes shared with the level list.
                     items.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("editor2_sId_120312_175433")));
                     items.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("editor2_sId_120312_175718")));
                     items.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("editor2_sId_120312_175627")));
                     items.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("editor2_sId_120104_163446")));
                     items.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editor2_sId_120312_173130")));
                     items.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("editor2_sId_120312_175828")));
                     items.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("editor2_sId_120312_175900")));
                  }

                  items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor2_sId_120313_080055")));
                  items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editor2_sId_120313_080132")));
                  items.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("editor2_sId_120313_080236")));
                  items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editor2_sId_120105_151012")));
                  items.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor2_sId_120313_080202")));
                  items.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("editor2_sId_120312_175803")));
                  items.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("editor1_sId_205")));
                  // IsInterfaceApp is asked a second time here. Both calls must agree, so that 13
                  // is left out exactly when the interface codes were added above.
                  if (!this.IsInterfaceApp(arg))
                  {
                     items.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("editor2_sId_120105_160052"))); // wird erst zuletzt angezeigt
                  }
               }

               break;
         }


         return items;
      }
      #endregion menu entry: device variable code PV
      #endregion menu: device
   }

}
