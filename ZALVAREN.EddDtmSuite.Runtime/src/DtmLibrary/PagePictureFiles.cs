/*
 * Turns the current device configuration into the file name of an illustration for a configuration
 * page or assistant. A page names a generator, and GetPictureName finds that static method by
 * reflection, builds the argument array from its parameter count, invokes it and turns any failure
 * into null. Most generators read InstanceVariables, and sometimes the DtmContext device id,
 * platform or namespace, then walk fixed switch tables whose unmatched cases keep a default name.
 * The overlay generators instead fill a list and a label holder supplied by GetPictureName, and
 * PictureOverlaySelector turns selection names into overlay ids before that call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System.Reflection;

    /// <summary>
    /// Picture generators for device configuration pages and assistants. Each public static method
    /// returns an illustration file name derived from the instance variables, and GetPictureName
    /// reaches these methods by name through reflection. Renaming a method or changing its
    /// parameter list therefore changes how, or whether, pages can call it.
    /// </summary>
    public partial class PagePictureFiles
    {
        /// <summary>
        /// This instance only supplies the type for reflection and serves as the Invoke target.
        /// Every generator in this class is static, so Invoke ignores the target.
        /// </summary>
        private static PagePictureFiles instance = new PagePictureFiles();

        /// <summary>
        /// Versucht aufgrund vorhandener Methoden die PictureGenerator-Methode auszuführen.
        /// Parameter:
        /// 1) instanceData
        /// 2) context
        /// 3) pictureType
        /// 4) blockIndex 
        /// </summary>
        static public string GetPictureName(string pictureGenerator, InstanceVariables instData, DtmContext context, string pictureType, int blockIndex, bool assistantMode, out string[] overlayPictures, out PictureLabelInfos overlayLabels)
        {
            // Finds the generator by its C# method name, not by the DtmFunction text, and builds
            // the argument list from the parameter count alone. One parameter gets instData; two
            // adds context; three adds pictureType; four adds blockIndex; seven adds an overlay
            // list, the generator id and a label holder; eight adds assistantMode. Counts of 5, 6
            // or more than 8 return null. Parameter types are never checked, so a method whose
            // parameters do not follow this order fails inside Invoke, and that failure ends as a
            // null result. GetDeclaredMethods is reached through TypeInfo, which is where the
            // portable profile exposes method lookup.
            var pageType = instance.GetType().GetTypeInfo();
            // Both out values are set to null first so that every early return and every swallowed
            // exception leaves them defined. Only the 7- and 8-parameter branches ever replace
            // them.
            overlayPictures = null;
            overlayLabels = null;
            // methodName starts as the incoming name, so an ordinary generator such as
            // "PictureGeneratorAdjFmcw" is looked up exactly as the page wrote it. Only the two
            // overlay prefixes below replace it. In those cases pictureGenerator is kept as the
            // overlay id, and the seven- and eight-parameter branches pass it to the overlay
            // generator as the sixth argument.
            string methodName = pictureGenerator;
            // check if pictureGenerator is a method name based overlay selection
            if (pictureGenerator.StartsWith("PictureOverlaySelection_") && pictureGenerator.Length > 25)
            {
                // Substring(24) drops the 24-character "PictureOverlaySelection_" prefix, and the
                // Length > 25 test requires at least two characters after it. Example:
                // "PictureOverlaySelection_MetAdjustment" passes "MetAdjustment" to the selector,
                // and with FbApplicationType 8 the new value is "PictureOverlay_AdjustmentFlow".
                // When the selector returns null, the concatenation yields the bare
                // "PictureOverlay_".
                pictureGenerator = "PictureOverlay_" + PictureOverlaySelector(pictureGenerator.Substring(24), context, instData, blockIndex);
                // From here on pictureGenerator holds the overlay id, while methodName holds the
                // method that will be invoked.
                methodName = "PictureOverlayGenerator";
            }
            else if (pictureGenerator.StartsWith("PictureOverlay_"))
            {
                // Every "PictureOverlay_<id>" name is handled by the one overlay generator. The
                // part after the prefix names an entry in the context picture infos, not a method.
                methodName = "PictureOverlayGenerator";
            }

            // GetDeclaredMethods also returns non-public methods and matches the name
            // case-sensitively. When nothing matches it yields an empty sequence, which the
            // FirstOrDefault check below handles.
            IEnumerable<MethodInfo> methods = pageType.GetDeclaredMethods(methodName);
            if (methods == null)
            {
                return null;
            }

            // For an overloaded name only the first method returned by reflection is used, and
            // reflection does not define that order. PictureGeneratorSwitchingOutputBar1x, for
            // example, exists with one and with two parameters.
            MethodInfo methodInfo = methods.FirstOrDefault();
            // FirstOrDefault yields null for an empty sequence, so a name with no declared method
            // ends here: the caller gets null and both out values stay null. A misspelled
            // generator name on a page therefore shows no picture and raises no error.
            if (methodInfo == null)
            {
                return null;
            }

            // Every branch below catches any exception from the generator, including an argument
            // type mismatch. It then falls through to the final null return, so a failing
            // generator looks the same to the caller as a missing one.
            ParameterInfo[] parameters = methodInfo.GetParameters();

            // call method via reflection with parameters
            if (parameters.Length == 1)
            {
                // One-parameter generators, such as the totalizer, ProTrac and current-output
                // wrappers, receive only the variables. The "as string" conversion turns any
                // non-string return value into null, so a generator must return a string for its
                // result to reach the caller.
                object[] param = new object[] { instData };
                try
                {
                    // The instance field is passed as the target only because Invoke needs one. An
                    // exception thrown inside the generator arrives wrapped in a
                    // TargetInvocationException, and the empty catch below discards it, so the
                    // call falls through to the final null return.
                    return methodInfo.Invoke(instance, param) as string;
                }
                catch (Exception)
                {
                }
            }
            else if (parameters.Length == 2)
            {
                // Two-parameter generators receive the context after the variables. Many of them
                // read DeviceTypeId, Plattform or FunctionNameSpace from it to choose a
                // device-specific picture.
                object[] param = new object[] { instData, context };
                try
                {
                    // Nothing is cached between calls. Every call repeats the lookup and
                    // GetParameters, so a generator added to the class is found by its method name
                    // on the next call without any registration step.
                    return methodInfo.Invoke(instance, param) as string;
                }
                catch (Exception)
                {
                }
            }
            else if (parameters.Length == 3)
            {
                // The third slot carries pictureType unchanged. Generators that name this
                // parameter selectedItem, such as the ProTrac application and segmented-tank
                // generators, therefore receive the page's picture type string as their selection
                // key.
                object[] param = new object[] { instData, context, pictureType };
                try
                {
                    // Example: "PictureGeneratorAdjFmcw" with pictureType "Assistant" and
                    // Application_MediumType 0 returns "PgPS_ADJ_1x164_Assi.png" through this
                    // branch, and both out values remain null.
                    return methodInfo.Invoke(instance, param) as string;
                }
                catch (Exception)
                {
                }
            }
            else if (parameters.Length == 4)
            {
                // blockIndex is boxed into the object array, and Invoke unboxes it for an int
                // parameter. PictureGeneratorMeasuredTrigger, for example, uses it to read MB
                // block blockIndex.
                object[] param = new object[] { instData, context, pictureType, blockIndex };
                try
                {
                    // Four-parameter generators such as the MET relay and current pictures treat
                    // the fourth argument as a block number. No overlay data is produced on this
                    // path, so both out values stay null.
                    return methodInfo.Invoke(instance, param) as string;
                }
                catch (Exception)
                {
                }
            }
            else if (parameters.Length == 7)
            {
                // The list and the label holder are created here and filled by the generator. They
                // are copied to the out values only when Invoke returns normally, so a failing
                // overlay generator leaves both out values null.
                List<string> overlay = new List<string>();
                var lbl = new PictureLabelInfos();
                // The argument order must match PictureOverlayGenerator's signature. The sixth
                // argument is pictureGenerator as rewritten above, so a selection name arrives as
                // "PictureOverlay_<selected id>".
                object[] param = new object[] { instData, context, pictureType, blockIndex, overlay, pictureGenerator, lbl };
                try
                {
                    // Example: for "PictureOverlay_AdjustmentFlow" the generator returns "", adds
                    // names of the form "PagesV2." plus an upper-cased picture name to overlay,
                    // and may add labels to lbl. The caller then gets "" as the result and the
                    // collected names in overlayPictures.
                    var res = methodInfo.Invoke(instance, param) as string;
                    // ToArray copies the list after the generator has finished, so the out array
                    // holds every name that was added, in the order the generator added them, and
                    // later changes to the list cannot reach the caller.
                    overlayPictures = overlay.ToArray();
                    // lbl is handed out as created, even when the generator added no labels. After
                    // a normal return the caller gets a label holder that may be empty, never
                    // null.
                    overlayLabels = lbl;
                    return res;
                }
                catch (Exception)
                {
                }
            }
            else if (parameters.Length == 8)
            {
                List<string> overlay = new List<string>();
                var lbl = new PictureLabelInfos();

                // This is the 7-parameter call with assistantMode appended last.
                // PictureOverlayGenerator and LinearisierungPuls2x both have this shape.
                object[] param = new object[] { instData, context, pictureType, blockIndex, overlay, pictureGenerator, lbl, assistantMode };
                try
                {
                    // This branch is reached, for example, when a page names LinearisierungPuls2x
                    // directly. That method forwards to the overlay generator with its own fixed
                    // id, so the sixth argument built here does not reach the overlay lookup.
                    var res = methodInfo.Invoke(instance, param) as string;
                    // As in the seven-parameter branch, the out values are set only after Invoke
                    // returned normally.
                    overlayPictures = overlay.ToArray();
                    overlayLabels = lbl;

                    return res;
                }
                catch (Exception)
                {
                }
            }

            // Reached when the parameter count is 0, 5, 6 or above 8, or when Invoke threw in any
            // branch. Both out values are null here, because every path that sets them returns
            // before this point.
            return null;
        }

        /// <summary>
        /// Maps a selection key and the current variables to an overlay id suffix. It returns null
        /// when the key is unknown, when "MetAdjustment" finds no FbApplicationType in FB block
        /// blockNo, or when the flow channel group is not 1 to 4. For "MetAdjustment", an
        /// application type that exists but is not listed gives plain "Adjustment".
        /// </summary>
        static public string PictureOverlaySelector(string selection, DtmContext context, InstanceVariables instData, int blockNo)
        {
            // function stays null unless one of the two key tests below assigns it. GetPictureName
            // then concatenates that null after "PictureOverlay_", which gives the bare prefix as
            // the overlay id.
            string function = null;
            // Exists is checked first so that the FB variable is read only when that block defines
            // it.
            if (selection == "MetAdjustment" && instData.Exists("FbApplicationType", "FB", blockNo))
            {
                function = "Adjustment";
                // The application type is read from FB block blockNo, the same block whose
                // existence was just checked, so each FB block selects its own adjustment overlay.
                // Example: FbApplicationType 10 gives "AdjustmentPumpstation", and the overlay
                // generator then looks up "AdjustmentPumpstation".
                switch (instData.GetVariable("FbApplicationType", "FB", blockNo).ValueInt)
                {
                    case 1: // Univeral
                        function = "AdjustmentUniversal";
                        break;
                    case 5: //Hebewerk
                        function = "AdjustmentHebewerk";
                        break;
                    case 8: 
                        function = "AdjustmentFlow"; //Flow
                        break;
                    case 10: //Pumpstation
                        function = "AdjustmentPumpstation";
                        break;
                    // Three application codes share the calculation overlay, so another
                    // calculation code only needs one more case label in this group.
                    case 130: //Gefaelleberechnung
                    case 131: //Energie
                    case 132: //Nullmengenunterdrückung Differenz
                        function = "AdjustmentCalculation";
                        break;
                      case 129: // Rechen Feature
                        function = "AdjustmentRechen";
                        break;
                }
            }

            // The selection string equals at most one key, so this test never overrides a
            // MetAdjustment result. Groups 1 and 2 share one picture, and the key decides between
            // the plain and the adjustment variant. The channel group is read without a block
            // number.
            if (selection == "FlowLinType" || selection == "FlowAdjustment")
            {
                // A group outside 1 to 4 leaves function unchanged. For these two keys that value
                // is always null, because the MetAdjustment branch cannot have run.
                switch (instData.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
                {
                    case 1:
                    case 2: //Kanal || Wehr
                        // Example: key "FlowAdjustment" with group 2 yields
                        // "FlowLinTypeAdjustment", and key "FlowLinType" with group 1 yields
                        // "FlowLinType". Groups 3 and 4 give the same suffix for either key.
                        function = selection == "FlowLinType" ? "FlowLinType" : "FlowLinTypeAdjustment";
                        break;
                    case 3: 
                        function = "FlowLinTypeFormula";
                        break;
                    case 4: //Isco
                        function = "FlowLinTypeIsco";
                        break;
                   
                }
            }

            // Only the suffix is returned. GetPictureName adds the "PictureOverlay_" prefix, and
            // the overlay generator strips it again before the lookup.
            return function;
        }

        #region Bar

        /// <summary>
        /// Adjustment picture for pressure devices. Differential devices (IsDif) use a short table
        /// keyed by the active application. The others also branch on electronic differential
        /// pressure (IsElDif) and on the master and slave sensor types as mapped by
        /// PictureSensorType. Applications that are not listed keep the online-help picture.
        /// </summary>
        [DtmFunction("PictureGeneratorAdjBar80")]
        static public string PictureGeneratorAdjBar80(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // The online-help picture is the fallback for every application code that has no case
            // in the table chosen below, in either the differential or the full table.
            string pictureName = "PgBr_ADJ_5xx8x_Onlinehelp-1.png";
            // The argument bundles the variables and context for the P3BarFunctions checks below.
            // Its third constructor argument is null here, as in every generator in this class
            // that builds one.
            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);
            P3BarFunctions bf = new P3BarFunctions();

            // isDif selects which of the two tables applies. isELDif matters only for level and
            // flow in the non-differential table and is ignored once isDif holds.
            bool isELDif = bf.IsElDif(methodArg);
            bool isDif = bf.IsDif(methodArg);

            // PictureSensorType converts the raw master sensor type into a picture code. This
            // method only tells 0 from non-zero, so any non-zero code, whatever its value, takes
            // the same branch.
            int masterSensorType = bf.PictureSensorType(methodArg, instData.GetVariable("SensorSystemInfoMaster_Type").ValueInt);
            // The slave code is combined with the master code for level with electronic
            // differential pressure, for density and for interface. For flow and the other
            // applications it is read but plays no part.
            int slaveSensorType = bf.PictureSensorType(methodArg, instData.GetVariable("SensorSystemInfoSlave_Type").ValueInt);

            if (instData != null)
            {
                // isDif is tested first, so a differential device never reaches the sensor-type
                // tree, even when isELDif also holds.
                if (isDif)
                {
                    // Differential devices have pictures only for applications 1 to 5. Example:
                    // application 3 gives "PgBR_ADJ_Density_4_5xx8x.png" without looking at either
                    // sensor type.
                    switch (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        case 1: 
                            pictureName = "PgBr_ADJ_DIFF_8xx8x.png"; 
                            break;
                        case 2: 
                            pictureName = "PgBr_ADJ_Level_4_5xx8x.png"; 
                            break;
                        case 3: 
                            pictureName = "PgBR_ADJ_Density_4_5xx8x.png"; 
                            break;
                        case 4: 
                            pictureName = "PgBr_ADJ_Interface_4_5xx8x.png"; 
                            break;
                        case 5: 
                            pictureName = "PgBr_ADJ_FLOW_5xx8x.png";
                            break;
                    }
                }
                else
                {
                    switch (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        // Application 0 has a picture only in the non-differential table; on a
                        // differential device it keeps the online-help default.
                        case 0: 
                            pictureName = "PgBr_ADJ_ZS_5xx8x.png";
                            break;
                        // Application 1 gives the same DIFF picture in both tables, so
                        // differential and non-differential devices look alike for it.
                        case 1: 
                            pictureName = "PgBr_ADJ_DIFF_8xx8x.png"; 
                            break;
                        case 2:
                            // With electronic differential pressure, sensor types 0 and 0 give
                            // Level_6, two non-zero types give Level_7, and any mix gives Level_2.
                            // The mixed case does not depend on which of the two sensors is 0.
                            if (isELDif)
                            {
                                if (masterSensorType == 0)
                                {
                                    if (slaveSensorType == 0)
                                    {
                                        pictureName = "PgBr_ADJ_Level_6_5xx8x.png";
                                    }
                                    else
                                    {
                                        pictureName = "PgBR_ADJ_Level_2_5xx8x.png";                                        
                                    }
                                }
                                else
                                {
                                    if (slaveSensorType == 0)
                                    {
                                        pictureName = "PgBR_ADJ_Level_2_5xx8x.png";
                                    }
                                    else
                                    {
                                        pictureName = "PgBR_ADJ_Level_7_5xx8x.png";
                                    }                                    
                                }
                            }
                            else
                            {
                                // Without electronic differential pressure only the master sensor
                                // type matters.
                                if (masterSensorType == 0)
                                {
                                    pictureName = "PgBr_ADJ_MM_5xx8x.png";
                                }
                                else
                                {
                                    pictureName = "PgBR_ADJ_Level_5_5xx8x.png";
                                }                                
                            }
                            break;
                        case 3:
                            // Same pattern as level: 0 and 0 give picture 1, two non-zero types
                            // give 3, and a mix gives 2.
                            if (masterSensorType == 0)
                            {
                                if (slaveSensorType == 0)
                                {
                                    pictureName = "PgBR_ADJ_Density_1_5xx8x.png";
                                }
                                else
                                {
                                    pictureName = "PgBR_ADJ_Density_2_5xx8x.png";
                                }
                            }
                            else
                            {
                                if (slaveSensorType == 0)
                                {
                                    pictureName = "PgBR_ADJ_Density_2_5xx8x.png";
                                }
                                else
                                {
                                    pictureName = "PgBR_ADJ_Density_3_5xx8x.png";
                                }                                
                            }
                            break;
                        case 4:
                            // Interface: 0 and 0 give picture 1, two non-zero types give 2, and a
                            // mix gives 3.
                            if (masterSensorType == 0)
                            {
                                if (slaveSensorType == 0)
                                {
                                    pictureName = "PgBR_ADJ_Interface_1_5xx8x.png";
                                }
                                else
                                {
                                    pictureName = "PgBR_ADJ_Interface_3_5xx8x.png";
                                }
                            }
                            else
                            {
                                if (slaveSensorType == 0)
                                {
                                    pictureName = "PgBR_ADJ_Interface_3_5xx8x.png";
                                }
                                else
                                {
                                    pictureName = "PgBR_ADJ_Interface_2_5xx8x.png";
                                }                                
                            }
                            break;
                        // Flow depends only on isELDif here. Example: a non-differential device
                        // with electronic differential pressure and application 5 gives
                        // "PgBr_ADJ_FLOWEL_5xx8x.png", and without it
                        // "PgBr_Adj_5xx8x_Durchfluss.png".
                        case 5:
                            if (isELDif)
                            {
                                pictureName = "PgBr_ADJ_FLOWEL_5xx8x.png";
                            }
                            else
                            {
                                pictureName = "PgBr_Adj_5xx8x_Durchfluss.png";
                            }
                            break;
                        // Application 6 exists only in this table, so a differential device with
                        // application 6 keeps the online-help default.
                        case 6: 
                            pictureName = "PgBR_ADJ_Level_DensityCompensated_5xx8x.png"; 
                            break;
                    }
                }
            }
            // The result is never null, because every path leaves either the default or a table
            // entry in pictureName.
            return pictureName;
        }

        #endregion

        #region FLEX

        /// <summary>
        /// This wrapper passes "Level" instead of the caller's pictureType, so pages using it never
        /// get the assistant variants, even for solids.
        /// </summary>
        [DtmFunction("PictureGeneratorAdjFlexP3Level")]
        static public string PictureGeneratorAdjFlexP3Level(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // Example: liquids application 2 with OverlappedGasPhase 0 gives
            // "PgFX_ADJ_3x08x_AbgleichTrennschichtFuellstand.png" through this wrapper, whatever
            // page type the caller passed.
            return PictureGeneratorAdjFlexP3(instData, context, "Level");
        }

        /// <summary>
        /// This wrapper passes "Interface" instead of the caller's pictureType, so solids always
        /// get the non-assistant silo picture.
        /// </summary>
        [DtmFunction("PictureGeneratorAdjFlexP3Interface")]
        static public string PictureGeneratorAdjFlexP3Interface(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // Example: liquids application 3 with OverlappedGasPhase 1 gives
            // "PgFX_ADJ_3x08x_AbgleichTrennschicht_Bypass_Gas.png". Liquids applications 0, 1 and
            // 4 have no Interface case and keep the storage-tank default.
            return PictureGeneratorAdjFlexP3(instData, context, "Interface");
        }


        /// <summary>
        /// Liefert den Namen des Bild fuer den FLEX-P3-Abgleich
        /// </summary>
        [DtmFunction("PictureGeneratorAdjFlexP3")]
        static public string PictureGeneratorAdjFlexP3(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // Solids (MediumType 1) ignore the liquids application and only distinguish assistant
            // pages from the rest. For liquids, pictureType must be "Level", "Interface" or
            // "Assistant"; any other value, including null, keeps the storage-tank default.
            // Interface pages have pictures only for applications 2 and 3, and other applications
            // keep the default.
            string pictureName = "PgFX_ADJ_3x08x_Lagertank.png";
            // methodArg and bf are needed only by the probe-type checks for liquids application 1,
            // and for application 3 on Level pages. The Interface and Assistant branches never
            // consult the probe.
            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);
            P3PulsFlexFunctions bf = new P3PulsFlexFunctions();

            if (instData != null)
            {
                // Any MediumType other than 1 takes the liquids branch, including values that are
                // neither 0 nor 1.
                if (instData.GetVariable("MediumType").ValueInt == 1)
                {
                    // Bild für Anwendung Solids

                    if (pictureType == "Assistant")
                    {
                        pictureName = "PgFX_ADJ_3x08x_Silo_Assi.png";
                    }
                    else
                    {
                        pictureName = "PgFX_ADJ_3x08x_Silo.png";
                    }
                }
                else
                {
                    // Bild für Anwendung Liquids
                    if (pictureType != null)
                    {
                        // A string switch compares exactly, so "level" or "assistant" written in
                        // another case matches nothing and keeps the storage-tank default.
                        switch (pictureType)
                        {
                            case "Level":  
                                // Applications 0 and 4 share the storage tank. Unlisted values
                                // such as 5 keep the default, which is the same picture.
                                switch (instData.GetVariable("ApplicationTypeLiquids").ValueInt)
                                {
                                    case 0:
                                    case 4:
                                        pictureName = "PgFX_ADJ_3x08x_Lagertank.png";
                                        break;
                                    case 1:
                                        // Both coax probe types show the storage tank for
                                        // application 1; every other probe shows the bypass.
                                        if (bf.ProbeTypeCoax(methodArg) || bf.ProbeTypeCoaxRef(methodArg))
                                        {
                                            pictureName = "PgFX_ADJ_3x08x_Lagertank.png";
                                        }
                                        else
                                        {
                                            pictureName = "PgFX_ADJ_3x08x_Bypass.png";
                                        }
                                        break;
                                    case 2:
                                        // OverlappedGasPhase 0 selects the picture without "_Gas"
                                        // in its name, and any non-zero value selects the gas
                                        // variant.
                                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                        {
                                            pictureName = "PgFX_ADJ_3x08x_AbgleichTrennschichtFuellstand.png";
                                        }
                                        else
                                        {
                                            pictureName = "PgFX_ADJ_3x08x_Trennschicht_Gas.png";
                                        }
                                        break;
                                    // Application 3 combines both tests. The probe type chooses
                                    // tank or bypass naming, then the gas phase chooses the plain
                                    // or _Gas name, so four pictures are possible.
                                    case 3:
                                        if (bf.ProbeTypeCoax(methodArg) || bf.ProbeTypeCoaxRef(methodArg))
                                        {
                                            if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                            {
                                                pictureName = "PgFX_ADJ_3x08x_AbgleichTrennschicht.png";
                                            }
                                            else
                                            {
                                                pictureName = "PgFX_ADJ_3x08x_Trennschicht_Gas.png";
                                            }
                                        }
                                        else
                                        {
                                            if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                            {
                                                pictureName = "PgFX_ADJ_3x08x_TrennschichtFuellstand_Bypass.png";
                                            }
                                            else
                                            {
                                                pictureName = "PgFX_ADJ_3x08x_Trennschicht_Bypass_Gas.png";
                                            }
                                        }
                                        break;
                                }      
                                break;
                            case "Interface":           
                                // Interface pages read the same gas-phase flag, but their names
                                // start with "Abgleich", and application 3 always takes the bypass
                                // form without testing the probe.
                                switch (instData.GetVariable("ApplicationTypeLiquids").ValueInt)
                                {
                                    case 2:
                                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                        {
                                            pictureName = "PgFX_ADJ_3x08x_AbgleichTrennschicht.png";
                                        }
                                        else
                                        {
                                            pictureName = "PgFX_ADJ_3x08x_AbgleichTrennschicht_Gas.png";
                                        }
                                        break;
                                    case 3:
                                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                        {
                                            pictureName = "PgFX_ADJ_3x08x_AbgleichTrennschicht_Bypass.png";
                                        }
                                        else
                                        {
                                            pictureName = "PgFX_ADJ_3x08x_AbgleichTrennschicht_Bypass_Gas.png";
                                        }
                                        break;
                                }           
                                break;
                            case "Assistant":   
                                // Assistant pictures skip the probe-type test, so application 1
                                // always shows the bypass here, unlike the Level branch, where
                                // coaxial probes show the tank.
                                switch (instData.GetVariable("ApplicationTypeLiquids").ValueInt)
                                {
                                    case 0:
                                    case 4:
                                        pictureName = "PgFX_ADJ_3x08x_Lagertank_Assi.png";
                                        break;
                                    case 1:
                                        pictureName = "PgFX_ADJ_3x08x_Bypass_Assi.png";
                                        break;
                                    case 2:
                                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                        {
                                            pictureName = "PgFX_ADJ_3x08x_AbgleichTrennschicht_Assi.png";
                                        }
                                        else
                                        {
                                            // In the assistant, gas-phase interface pictures also
                                            // depend on CommonAdjustment: a value of 0 selects the
                                            // "_NichtIdentisch" variant.
                                            if (instData.GetVariable("CommonAdjustment_CommonAdjustment").ValueInt == 0)
                                            {
                                                pictureName = "PgFX_ADJ_3x08x_Trennschicht_Gas_Assi_NichtIdentisch.png";
                                            }
                                            else
                                            {
                                                pictureName = "PgFX_ADJ_3x08x_Trennschicht_Gas_Assi.png";
                                            }
                                        }
                                        break;
                                    // Example: application 3 with OverlappedGasPhase 1 and
                                    // CommonAdjustment_CommonAdjustment 1 gives
                                    // "PgFX_ADJ_3x08x_Trennschicht_Bypass_Gas_Assi.png"; with
                                    // CommonAdjustment 0 the name ends in "_NichtIdentisch".
                                    case 3:
                                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                                        {
                                            pictureName = "PgFX_ADJ_3x08x_Trennschicht_Bypass_Assi.png";
                                        }
                                        else
                                        {
                                            if (instData.GetVariable("CommonAdjustment_CommonAdjustment").ValueInt == 0)
                                            {
                                                pictureName = "PgFX_ADJ_3x08x_Trennschicht_Bypass_Gas_Assi_NichtIdentisch.png";
                                            }
                                            else
                                            {
                                                pictureName = "PgFX_ADJ_3x08x_Trennschicht_Bypass_Gas_Assi.png";
                                            }
                                        }
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
            return pictureName;
        }

        #endregion

        #region FMCW

        /// <summary>
        /// Example: Application_MediumType 0 on an assistant page gives "PgPS_ADJ_1x164_Assi.png",
        /// and the same medium on any other page gives "PgPS_ADJ_1x164.png".
        /// </summary>
        [DtmFunction("PictureGeneratorAdjFmcw")]
        static public string PictureGeneratorAdjFmcw(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // Application_MediumType 1 maps to model 1x169 and 0 maps to 1x164. Any other value
            // keeps the 1x169 default, even on assistant pages.
            string pictureName = "PgPS_ADJ_1x169.png";

            if (instData != null)
            {
                // The medium variable is read once in each test. The second read happens only when
                // the first value was not 1.
                if (instData.GetVariable("Application_MediumType").ValueInt == 1)
                {
                    // The comparison with "Assistant" is exact, so a null or differently cased
                    // pictureType selects the non-assistant picture.
                    if (pictureType == "Assistant")
                    {
                        pictureName = "PgPS_ADJ_1x169_Assi.png";
                    }
                    else
                    {
                        pictureName = "PgPS_ADJ_1x169.png";
                    }
                }
                else if (instData.GetVariable("Application_MediumType").ValueInt == 0)
                {
                    if (pictureType == "Assistant")
                    {
                        pictureName = "PgPS_ADJ_1x164_Assi.png";
                    }
                    else
                    {
                        pictureName = "PgPS_ADJ_1x164.png";
                    }
                }
            }
            return pictureName;
        }

        #endregion

        #region PULS

        /// <summary>
        /// The device picture is chosen first from the context's device type id. The variables can
        /// then replace it with a flow picture, but only on WL61 and WLS61 devices.
        /// </summary>
        [DtmFunction("PictureGeneratorAdjPulsP3")]
        static public string PictureGeneratorAdjPulsP3(InstanceVariables instData, DtmContext context, string pictureType)
        {
            string pictureName;
            P3PulsFlexFunctions bf = new P3PulsFlexFunctions();

            // WL61 is tested before WLS61, and every other pulse device gets the plain prefix.
            bool isWL61 = bf.IsWL61(context.DeviceTypeId);
            bool isWLS61 = bf.IsWLS61(context.DeviceTypeId);

            if (isWL61)
            {
                pictureName = "PgPSWL_ADJ_1x06x.png";
            }
            else if (isWLS61)
            {
                pictureName = "PgPSWLS_ADJ_1x06x.png";
            }
            else
            {
                pictureName = "PgPS_ADJ_1x06x.png";
            }

            if (instData != null)
            {
                // Only MediumType 0 reaches the flow test. Solids and any other medium value keep
                // the device picture chosen above.
                if (instData.GetVariable("MediumType").ValueInt == 0)
                {
                    // The flow picture applies only to liquids with application 10 on WL61 or
                    // WLS61; other devices with application 10 keep the device picture.
                    if (instData.GetVariable("ApplicationTypeLiquids").ValueInt == 10 && ((isWL61 || isWLS61)))
                    {
                        pictureName = "PgMETxxx_ADJ_Flow.png";

                        // The channel type is read before the preselection test but used only when
                        // the preselection equals 2.
                        int flowOpenChannelType = instData.GetVariable("FlowOpenChannelType").ValueInt;

                        // Only FlowOpenChannelTypePreselection 2 selects a channel-specific
                        // picture, and an unlisted channel type under that preselection keeps the
                        // generic flow picture.
                        if (instData.GetVariable("FlowOpenChannelTypePreselection").ValueInt == 2)
                        {
                            // The cases cast eFlowOpenChannelType members to int so that they can
                            // match ValueInt. The enum values must therefore equal the stored
                            // channel codes, or no case will match.
                            switch (flowOpenChannelType)
                            {
                                // Example: on a WL61 or WLS61 device with liquids application 10
                                // and preselection 2, the RectangularFlume code gives
                                // "PgMCERT_ADJ_RectangularFlume.png".
                                case (int) eFlowOpenChannelType.RectangularFlume:
                                    pictureName = "PgMCERT_ADJ_RectangularFlume.png";
                                    break;
                                case (int) eFlowOpenChannelType.TrapezoidalFlume:
                                    pictureName = "PgMCERT_ADJ_TrapezoidalFlume.png";
                                    break;
                                case (int) eFlowOpenChannelType.UFlume:
                                    pictureName = "PgMCERT_ADJ_UFlume.png";
                                    break;
                                case (int) eFlowOpenChannelType.VNotchWeir:
                                    pictureName = "PgMCERT_ADJ_VNotchWeir.png";
                                    break;
                                case (int) eFlowOpenChannelType.RectangularThinPlateWeir:
                                    pictureName = "PgMCERT_ADJ_RectangularThinPlateWeir.png";
                                    break;
                                case (int) eFlowOpenChannelType.RectangularBroadcrestedWeir:
                                    pictureName = "PgMCERT_ADJ_RectangularBroadcrestedWeir.png";
                                    break;
                            }
                        }
                    }
                }
            }
            // Without instData the result is the device picture chosen above, because context
            // alone decided it.
            return pictureName;
        }

        #endregion 

        #region -

        /// <summary>
        /// WLS61 is tested after WL61, so it wins if both hold. A device matching neither keeps the
        /// WL picture.
        /// </summary>
        [DtmFunction("PictureGeneratorFlowAdjustFlumeType")]
        static public string PictureGeneratorFlowAdjustFlumeType(InstanceVariables instData, DtmContext context)
        {
            // The default equals the WL61 picture, so the first test below only assigns the same
            // value again.
            string pictureName = "PgPSWL_APP_1x06x_OffeneGerinne.png";

            if (instData != null)
            {
                // bf is created only when instData is not null, although both checks read only
                // context.DeviceTypeId. With a null instData the WL picture is returned.
                P3PulsFlexFunctions bf = new P3PulsFlexFunctions();
                if (bf.IsWL61(context.DeviceTypeId))
                {
                    pictureName = "PgPSWL_APP_1x06x_OffeneGerinne.png";
                }

                // Example: a device for which IsWLS61 holds gives
                // "PgPSWLS_APP_1x06x_OffeneGerinne.png", and this test runs after the WL61 test.
                if (bf.IsWLS61(context.DeviceTypeId))
                {
                    pictureName = "PgPSWLS_APP_1x06x_OffeneGerinne.png";
                }

            }

            return pictureName;
        }

        /// <summary>
        /// MET8xx and Puls2x devices keep the channel type in the linearisation assistant variable,
        /// and all others use FlowOpenChannelType. A null instData keeps the default.
        /// </summary>
        [DtmFunction("PictureGeneratorFlowLinMcert")]
        static public string PictureGeneratorFlowLinMcert(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPSWL_APP_1x06x_OffeneGerinne.png";

            if (instData != null)
            {
                // The function set is chosen from context.FunctionNameSpace, so the implementation
                // for that namespace answers IsMet8xx.
                var functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                int eFlowOpenChannelType;
                var methodArg = new DtmMethodArgument(instData, context, null);
                if (functions.IsMet8xx(methodArg))
                {
                    eFlowOpenChannelType = instData.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
                } else if (P3Functions.IsPuls2x(context.DeviceTypeId))
                {
                    // Puls2x devices read the same assistant variable as MET8xx devices. IsPuls2x
                    // is a static check on context.DeviceTypeId and runs only when IsMet8xx is
                    // false.
                    eFlowOpenChannelType = instData.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
                } else
                {
                    // Every other device reads the plain channel type variable, the one the pulse
                    // adjustment generator also uses.
                    eFlowOpenChannelType = instData.GetVariable("FlowOpenChannelType").ValueInt;
                }

                // The final name comes entirely from McertDefinitions.GetPictureName. The default
                // above survives only when instData is null.
                pictureName = McertDefinitions.GetPictureName(eFlowOpenChannelType);
            }
            
            return pictureName; 
        }

        #endregion //'-'

        #region MET

        /// <summary>
        /// Device type numbers are compared as exact strings. For non-differential devices only
        /// ApplicationTypeSel 0 looks at the device number, and every other value gives the ZS
        /// picture. Differential devices with an unlisted application keep the 5xxxx default.
        /// </summary>
        [DtmFunction("PictureGeneratorAdjustmentPressureSensor")]
        static public string PictureGeneratorAdjustmentPressureSensor(InstanceVariables instData, DtmContext context)
        {
            // The MM 5xxxx picture is the fallback for non-differential devices whose number is
            // neither "150", "66" nor "67". It also stays for differential devices with an
            // unlisted application.
            string pictureName = "PgBr_ADJ_MM_5xxxx.png";

            // The sub-device id is parsed from context.DeviceTypeId. Its MeasType and DeviceTypeNo
            // decide both branches below.
            ZalvarenSubDeviceId zalvarenSensor = new ZalvarenSubDeviceId(context.DeviceTypeId);

            if (zalvarenSensor.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {                
                // Example: a differential device with ApplicationTypeSel 2 gives
                // "PgBr_ADJ_FLOW_8xxxx.png", and with 0 it gives "PgBr_ADJ_MM_8xxxx.png".
                switch (instData.GetVariable("ApplicationTypeSel").ValueInt)
                {
                    case 0: 
                        pictureName = "PgBr_ADJ_MM_8xxxx.png"; 
                        break;
                    case 1: 
                        pictureName = "PgBr_ADJ_DIFF_8xxxx.png"; 
                        break;
                    case 2: 
                        pictureName = "PgBr_ADJ_FLOW_8xxxx.png"; 
                        break;
                }
            }
            else
            {
                if (instData.GetVariable("ApplicationTypeSel").ValueInt == 0)
                {
                    // Example: ApplicationTypeSel 0 on device number "150" gives
                    // "PgBr_ADJ_MM_5x15x.png". A padded number such as "0150" would not match and
                    // would get the 5xxxx picture.
                    if (zalvarenSensor.DeviceTypeNo == "150")   //Arbeichbereich []
                    {
                        pictureName = "PgBr_ADJ_MM_5x15x.png";
                    }
                    else if (zalvarenSensor.DeviceTypeNo == "66" || zalvarenSensor.DeviceTypeNo == "67") //Arbeitsbereich abhängig von Gerätetype
                    {
                        // ELY-5194: neue Bilder für GA/P/M/E und GB/Q/N/F
                        pictureName = "PgBr_ADJ_MM_5x066.png";
                    }
                    else
                    {
                        pictureName = "PgBr_ADJ_MM_5xxxx.png";
                    }
                }
                else
                {
                    pictureName = "PgBr_ADJ_ZS_5xxxx.png";
                }
            }
               
            return pictureName;
        }

        #endregion

        #region BAR

        /// <summary>
        /// Follows the same decision tree as the adjustment picture, with one difference for
        /// electronic differential level: 0 and 0 give Level_3 and two non-zero types give Level_6.
        /// Application 0 on non-differential devices has its own assistant picture.
        /// </summary>
        [DtmFunction("PictureGeneratorApplicBar80")]
        static public string PictureGeneratorApplicBar80(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // The APP online-help picture is the fallback for any application code missing from
            // the table chosen below.
            string pictureName = "PgBr_APP_5xx8x_Onlinehelp-1.png";
            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);
            P3BarFunctions bf = new P3BarFunctions();

            bool isELDif = bf.IsElDif(methodArg);
            bool isDif = bf.IsDif(methodArg);

            int masterSensorType = bf.PictureSensorType(methodArg, instData.GetVariable("SensorSystemInfoMaster_Type").ValueInt);
            int slaveSensorType = bf.PictureSensorType(methodArg, instData.GetVariable("SensorSystemInfoSlave_Type").ValueInt);

            if (instData != null)
            {
                // As in the adjustment generator, isDif is tested first, so the sensor types
                // matter only outside the differential table.
                if (isDif)
                {
                    switch (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        case 1: 
                            pictureName = "PgBr_APP_DIFF_8xxxx.png"; 
                            break;
                        case 2: 
                            pictureName = "PgBr_APP_LEVEL_8xxxx.png"; 
                            break;
                        case 3: 
                            pictureName = "PgBR_APP_Density_4_5xx8x.png"; 
                            break;
                        case 4: 
                            pictureName = "PgBR_APP_Interface_4_5xx8x.png"; 
                            break;
                        case 5: 
                            pictureName = "PgBr_APP_FLOW_8xxxxx.png"; 
                            break;
                    }
                }
                else
                {
                    switch (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        // Only application 0 consults pictureType, and the comparison is exact and
                        // case-sensitive.
                        case 0:
                            if (pictureType == @"Assistant")
                            {
                                pictureName = "PgBR_APP_ZS_5xx8x.png";                                
                            }
                            else
                            {
                                pictureName = "PgBr_APP_ZS_5xxxxx.png";
                            }
                            break;
                        // Application 1 uses the DIFFEL picture here whatever isELDif says, unlike
                        // flow, which tests it.
                        case 1: 
                            pictureName = "PgBr_APP_DIFFEL_5xx8x.png"; 
                            break;
                        case 2:
                            if (isELDif)
                            {
                                if (masterSensorType == 0)
                                {
                                    if (slaveSensorType == 0)
                                    {
                                        pictureName = "PgBR_APP_Level_3_5xx8x.png";                                        
                                    }
                                    else
                                    {
                                        pictureName = "PgBR_APP_Level_2_5xx8x.png";                                        
                                    }
                                }
                                else
                                {
                                    if (slaveSensorType == 0)
                                    {
                                        pictureName = "PgBR_APP_Level_2_5xx8x.png";                                        
                                    }
                                    else
                                    {
                                        pictureName = "PgBR_APP_Level_6_5xx8x.png";                                        
                                    }
                                }
                            }
                            else
                            {
                                // Without electronic differential pressure only the master sensor
                                // code decides. Example: master code 0 gives
                                // "PgBr_APP_Level_5xxxxx.png", and any non-zero code gives
                                // "PgBR_APP_Level_5x066.png".
                                if (masterSensorType == 0)
                                {

                                    pictureName = "PgBr_APP_Level_5xxxxx.png";                                    
                                }
                                else
                                {
                                    pictureName = "PgBR_APP_Level_5x066.png";                                    
                                }
                            }
                            break;
                        // Density and interface follow the adjustment pattern. 0 and 0 give
                        // picture 1, two non-zero codes give 3 for density and 2 for interface,
                        // and a mix gives the remaining number.
                        case 3:
                            if (masterSensorType == 0)
                            {
                                if (slaveSensorType == 0)
                                {

                                    pictureName = "PgBR_APP_Density_1_5xx8x.png";                                    
                                }
                                else
                                {
                                    pictureName = "PgBR_APP_Density_2_5xx8x.png";                                    
                                }
                            }
                            else
                            {
                                if (slaveSensorType == 0)
                                {
                                    pictureName = "PgBR_APP_Density_2_5xx8x.png";                                    
                                }
                                else
                                {
                                    pictureName = "PgBR_APP_Density_3_5xx8x.png";                                    
                                }
                            }
                            break;
                        case 4:
                            if (masterSensorType == 0)
                            {
                                if (slaveSensorType == 0)
                                {

                                    pictureName = "PgBR_APP_Interface_1_5xx8x.png";                                    
                                }
                                else
                                {
                                    pictureName = "PgBR_APP_Interface_3_5xx8x.png";                                    
                                }
                            }
                            else
                            {
                                if (slaveSensorType == 0)
                                {
                                    pictureName = "PgBR_APP_Interface_3_5xx8x.png";                                    
                                }
                                else
                                {
                                    pictureName = "PgBR_APP_Interface_2_5xx8x.png";                                    
                                }
                            }
                            break;
                        // Flow depends only on isELDif: electronic differential pressure selects
                        // FLOWEL, and otherwise the Durchfluss picture is used.
                        case 5:
                            if (isELDif)
                            {
                                pictureName = "PgBr_APP_FLOWEL_5xx8x.png";
                            }
                            else
                            {
                                pictureName = "PgBr_APP_5xx8x_Durchfluss.png";
                            }
                            break;
                        // Application 6 exists only in the non-differential table, so differential
                        // devices keep the online-help default for it.
                        case 6: 
                            pictureName = "PgBR_APP_Level_DensityCompensated.png"; 
                            break;
                    }

                }


            }
            // The result is never null, because every branch leaves a name in pictureName.
            return pictureName;
        }

        #endregion

        #region FMCW

        /// <summary>
        /// The name is a model prefix plus a situation file. Example: liquids application 10 gives
        /// "PgPs_APP_1x164_OffeneGerinne.png". Unknown application codes, such as liquids 5 or 6,
        /// get the NichtBekannt picture for their medium, and a medium type other than 0 or 1 keeps
        /// "leer.bmp".
        /// </summary>
        [DtmFunction("PictureGeneratorApplicFmcw")]
        static public string PictureGeneratorApplicFmcw(InstanceVariables instData, DtmContext context, string pictureType)
        {
            //Mediumtype Solids
            string pictureName = "leer.bmp";
            // situation is the file part after the model prefix. Both switches below have a
            // default, so it is always assigned before the concatenation.
            string situation = "";
            if (instData != null)
            {
                // Medium 1 builds a 1x169 name from the solids table, and medium 0 builds a 1x164
                // name from the liquids table.
                if (instData.GetVariable("Application_MediumType").ValueInt == 1)
                {
                    switch(instData.GetVariable("Application_ApplicationTypeSolids").ValueInt)
                    {
                        case 0: 
                            situation = "Silo.png"; 
                            break;
                        case 1: 
                            situation = "Bunker.png"; 
                            break;
                        case 2: 
                            situation = "BunkerSchnelleBefuellung.png"; 
                            break;
                        case 3: 
                            situation = "ProfilerfassungSchuettguthalden.png"; 
                            break;
                        case 4: 
                            situation = "Brecher.png"; 
                            break;
                        case 5:
                            // Only the demonstration case looks at pictureType; every other
                            // situation is the same on each page type.
                            if (pictureType == "Assistant")
                            {
                                situation = "DemonstrationTest_Assi.png";
                            }
                            else
                            {
                                situation = "DemonstrationTest.png";
                            }
                            break;
                        default: 
                            situation = "NichtBekannt_sol.png"; 
                            break;
                    }
                    // Example: solids application 2 gives
                    // "PgPs_APP_1x169_BunkerSchnelleBefuellung.png".
                    pictureName = "PgPs_APP_1x169_" + situation;
                }
                    //Mediumtype Liquids
                else if (instData.GetVariable("Application_MediumType").ValueInt == 0)
                {                    
                    // Liquids codes 5 and 6 have no case here and get NichtBekannt_liq, while the
                    // P3 pulse helper maps them to Standrohr and Bypass.
                    switch (instData.GetVariable("Application_ApplicationTypeLiquids").ValueInt)
                    {
                        case 0: 
                            situation = "Lagertank.png"; 
                            break;
                        case 1: 
                            situation = "Ruehrwerk.png"; 
                            break;
                        case 2: 
                            situation = "Schiff.png"; 
                            break;
                        case 3: 
                            situation = "Reaktion.png"; 
                            break;
                        case 4: 
                            situation = "Dosierbehaelter.png"; 
                            break;
                        case 7: 
                            situation = "Kunststofftank.png"; 
                            break;
                        case 8: 
                            situation = "MobilerKunststofftank.png"; 
                            break;
                        case 9: 
                            situation = "PegelGewaesser.png"; 
                            break;
                        case 10: 
                            situation = "OffeneGerinne.png"; 
                            break;
                        case 11: 
                            situation = "RegenwasserUeberfallWehr.png"; 
                            break;
                        case 12:
                            if (pictureType == "Assistant")
                            {
                                situation = "DemonstrationTest_Assi.png";
                            }
                            else
                            {
                                situation = "DemonstrationTest.png";
                            }
                            break;
                        default: 
                            situation = "NichtBekannt_liq.png"; 
                            break;
                    }
                    // Example: liquids application 9 gives "PgPs_APP_1x164_PegelGewaesser.png".
                    pictureName = "PgPs_APP_1x164_" + situation;
                }
            }
            return pictureName;
        }
        #endregion

        #region -
              
        /// <summary>
        /// Every device that is not FMCW gets the Flex picture.
        /// </summary>
        [DtmFunction("PictureGeneratorLinEmptyDistance")]
        static public string PictureGeneratorLinEmptyDistance(InstanceVariables instData, DtmContext context)
        {
            // The argument is built only to reach the device type id through its Context property.
            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);
            string pictureName = "leer.bmp";

            // IsFmcw is a static check on the device type id. The leer.bmp initialiser is always
            // replaced by one of the two assistant pictures.
            if (P3Functions.IsFmcw(methodArg.Context.DeviceTypeId))
            {
                pictureName = "PgPS_ADJ_1x169_EmptyDist_Assi.png";
            }
            else
            {
                pictureName = "PgFX_ADJ_3x08x_EmptyDist_Assi.png";
            }

            return pictureName;
        }

        /// <summary>
        /// Returns one fixed tank picture whatever the variables or context hold.
        /// </summary>
        [DtmFunction("PictureGeneratorLinFadingOutRange")]
        static public string PictureGeneratorLinFadingOutRange(InstanceVariables instData, DtmContext context)
        {
            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);
            return "TankAbglSt.png";
        }

        #endregion

        #region PULS

        /// <summary>
        /// The name is a device prefix plus a situation. Example: sub-device "120" with liquids
        /// application 13 gives "PgPS21_APP_Pumpstation.png". Sub-devices "111" and "121" share the
        /// PSC11 prefix, and an unlisted number leaves the prefix empty.
        /// </summary>
        [DtmFunction("PictureGeneratorApplicPuls2x")]
        static public string PictureGeneratorApplicPuls2x(InstanceVariables instData, DtmContext context, string pictureType)
        {
            //Solids
            string pictureName = "PgPSC11_APP_Lagertank.png";
            string situation = "";
            string deviceName = "";
            // The sub-device number comes from the SubDeviceType variable, not from
            // context.DeviceTypeId as in the adjustment generators.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string subDevID = zalvarenSubDeviceId.DeviceTypeNo;
            // Example: "110" with Application_MediumType 0 and liquids application 14 gives
            // "PgPS11_APP_Faulbehaelter.png".
            switch (subDevID)
            {
                case "110":
                    deviceName = "PgPS11_APP_";
                    break;
                case "111":
                    deviceName = "PgPSC11_APP_";
                    break;
                case "120":
                    deviceName = "PgPS21_APP_"; 
                    break;
                case "121":
                    deviceName = "PgPSC11_APP_"; 
                    break;
            }

            if (instData != null)
            {
                //Mediumtype Solids
                if (instData.GetVariable("Application_MediumType").ValueInt == 1)
                {                    
                    switch (instData.GetVariable("Application_ApplicationTypeSolids").ValueInt)
                    {
                        case 0:                             
                            situation = ""; 
                            break;
                        case 1:                             
                            situation = ""; 
                            break;                        
                        case 3: 
                            situation = ""; 
                            break;
                        case 4: 
                            situation = ""; 
                            break;                        
                        case 5: 
                            situation = "DemonstrationTest.png";
                            break;
                    }
                }
                    //Mediumtype Liquids
                else if (instData.GetVariable("Application_MediumType").ValueInt == 0)
                {                    
                    // The liquids cases are listed out of numeric order; the label values, not
                    // their position, decide the match.
                    switch (instData.GetVariable("Application_ApplicationTypeLiquids").ValueInt)
                    {
                        case 13: 
                            situation = "Pumpstation.png"; 
                            break;
                        case 1: 
                            situation = "RegenUeberlaufbecken.png"; 
                            break;
                        case 0: 
                            situation = "Lagertank.png"; 
                            break;
                        case 7: 
                            situation = "Kunststofftank.png"; 
                            break;
                        case 8: 
                            situation = "MobilerKunststofftank.png"; 
                            break;
                        case 14: 
                            situation = "Faulbehaelter.png"; 
                            break;
                        case 9: 
                            situation = "PegelGewaesser.png"; 
                            break;
                        case 10: 
                            situation = "OffeneGerinne.png"; 
                            break;
                        case 11: 
                            situation = "RegenwasserUeberfallWehr.png"; 
                            break;
                        case 12: 
                            situation = "DemonstrationTest.png"; 
                            break;
                    }
                }
                // This concatenation replaces the PSC11 storage-tank default whenever instData is
                // not null, whichever branch ran.
                pictureName = deviceName + situation;
            }
            return pictureName;
        }

        #endregion

        #region MET

        /// <summary>
        /// P3 devices pass MediumType as the application selector, where 0 means liquids and 1
        /// means solids. Other platforms pass ApplicationTypeSel, which the P2 helpers read the
        /// other way round: 0 for solids and 1 for liquids. Keep the two codings apart when adding
        /// a helper. Measuring types without a branch keep "leer.bmp".
        /// </summary>
        [DtmFunction("PictureGeneratorApplicPlics")]
        static public string PictureGeneratorApplicPlics(InstanceVariables instData, DtmContext context, string pictureType)
        {
            string pictureName = "leer.bmp";

            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(context.DeviceTypeId);
            if (instData != null)
            {
                ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                string typePictureName = zalvarenSubDeviceId.TypePictureNameKey;

                InstanceVariable ap;
                // Plattform is taken from the parsed device id, not from context.Plattform as in
                // the lock and address generators.
                if (subDev.Plattform == "P3")
                {       
                    ap = instData.GetVariable("MediumType");
                    // On P3 only flex and puls produce a picture. cap, laser, proTrac, barDif and
                    // any measuring type without a case keep leer.bmp.
                    switch (subDev.MeasType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                        case ZalvarenSubDeviceId.MeasuringTypes.laser:
                        case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            //do nothing
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.flex:
                            // ap holds MediumType here and is passed as the selector in the P3
                            // coding.
                            pictureName = pictureNameFlexP3(instData, context, ap.ValueInt, pictureType);
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.puls:
                            pictureName = pictureNamePulsP3(instData, context, ap.ValueInt);
                            break;
                    }
                }
                else
                {
                    // Outside P3 the selector is ApplicationTypeSel. It is read before the switch,
                    // even for cap, which uses another variable.
                    ap = instData.GetVariable("ApplicationTypeSel");
                    switch (subDev.MeasType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            // Differential devices depend on the application alone. Relative and
                            // absolute pressure devices also pass the parsed id, so their helper
                            // can use device-number variants.
                            pictureName = pictureNameDifP2(ap.ValueInt);
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                            pictureName = pictureNameBarP2(ap.ValueInt, subDev);
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            // cap reads CalSensorTypeSel instead of the application selector.
                            pictureName = pictureNameCalP2(instData.GetVariable("CalSensorTypeSel").ValueInt);
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.flex:
                            pictureName = pictureNameFlexP2(ap.ValueInt);
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.puls:
                            pictureName = pictureNamePulsP2(instData, ap.ValueInt);
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.son:
                            // Example: a non-P3 son device with ApplicationTypeSel 1 and
                            // VesselLiquidSel 4 gives "PgSn_APP_2x06x_Ruehrwerksbehaelter.png".
                            pictureName = pictureNameSonP2(instData, ap.ValueInt);
                            break;
                    }
                }
            }
            return pictureName;
        }


        #region generic Helper methods

        /// <summary>
        /// Selector 0 reads VesselSolidSel and selector 1 reads VesselLiquidSel; any other value
        /// leaves the situation empty. Example: liquids with vessel 3 gives
        /// "PgPs_APP_1x06x_Bypass.png".
        /// </summary>
        static string pictureNamePulsP2(InstanceVariables instData, int applicationTypeSel)
        {
            string situation = "";            

            // The two ifs are exclusive, because the selector cannot equal both values.
            if (applicationTypeSel == 0)
            {
                // Vessel codes start at 1 here, so 0 falls to NichtBekannt_sol like any other
                // unlisted code.
                switch (instData.GetVariable("VesselSolidSel").ValueInt)
                {
                    case 1: 
                        situation = "Silo"; 
                        break;
                    case 2: 
                        situation = "Bunker"; 
                        break;                    
                    default: 
                        situation = "NichtBekannt_sol"; 
                        break;
                }
            }
            if (applicationTypeSel == 1)
            {
                // Liquid vessel codes 1 to 5 are mapped, and 0 or anything above 5 gives
                // NichtBekannt_liq.
                switch (instData.GetVariable("VesselLiquidSel").ValueInt)
                {
                    case 1: 
                        situation = "Lagertank"; 
                        break;
                    case 2: 
                        situation = "Standrohr"; 
                        break;
                    case 3: 
                        situation = "Bypass"; 
                        break;
                    case 4: 
                        situation = "Ruehrwerk"; 
                        break;
                    case 5: 
                        situation = "Reaktion"; 
                        break;
                    default: 
                        situation = "NichtBekannt_liq"; 
                        break;
                }
            }
            // The ".png" extension is added here, unlike the P3 helpers, whose situation strings
            // already carry it.
            return "PgPs_APP_1x06x_" + situation + ".png";
        }

        /// <summary>
        /// This follows the same rule as the P2 pulse helper, but with the prefix
        /// "PgSn_APP_2x06x_", different liquid vessel names and an additional vessel 6.
        /// </summary>
        static string pictureNameSonP2(InstanceVariables instData, int applicationTypeSel)
        {
            string situation = "";            

            // Solids use the same vessel codes and names as the P2 pulse helper; only the prefix
            // differs.
            if (applicationTypeSel == 0)
            {
                switch (instData.GetVariable("VesselSolidSel").ValueInt)
                {
                    case 1: 
                        situation = "Silo"; 
                        break;
                    case 2: 
                        situation = "Bunker"; 
                        break;                    
                    default: 
                        situation = "NichtBekannt_sol"; 
                        break;
                }
            }
            if (applicationTypeSel == 1)
            {
                switch (instData.GetVariable("VesselLiquidSel").ValueInt)
                {
                    case 1: 
                        situation = "Lagertank"; 
                        break;
                    case 2: 
                        situation = "Standrohr"; 
                        break;
                    case 3: 
                        situation = "Bypass"; 
                        break;
                    case 4: 
                        situation = "Ruehrwerksbehaelter"; 
                        break;
                    case 5: 
                        situation = "Reaktionsbehaelter"; 
                        break;
                    // Example: liquids with vessel 6 gives "PgSn_APP_2x06x_Offener_Behaelter.png".
                    case 6: 
                        situation = "Offener_Behaelter"; 
                        break;
                    default: 
                        situation = "NichtBekannt_liq"; 
                        break;
                }
            }
            // The extension is added here, as in the P2 pulse helper.
            return "PgSn_APP_2x06x_" + situation + ".png";
        }

        /// <summary>
        /// Applications 0 to 2 are mapped; other values return "".
        /// </summary>
        static string pictureNameDifP2(int applicationTypeSel)
        {
            string pictureName = "";            
            // Example: ApplicationTypeSel 1 gives "PgDF_APP_8x06x_Filter.png".
            switch (applicationTypeSel)
            {
                case 0: pictureName = "PgDF_APP_8x06x_Fuellstand.png"; break;
                case 1: pictureName = "PgDF_APP_8x06x_Filter.png"; break;
                case 2: pictureName = "PgDF_APP_8x06x_Blende.png"; break;
            }
            return pictureName;
        }

        /// <summary>
        /// 0 selects Bunker, and every other value selects Lagertank.
        /// </summary>
        static string pictureNameFlexP2(int applicationTypeSel)
        {
            string pictureName = "";
            // In the P2 coding 0 means solids, so every non-solids value, not only 1, gets the
            // tank picture.
            if (applicationTypeSel == 0)
            {
                pictureName = "PgFX_APP_3x06x_Bunker.png";
            }
            else
            {
                pictureName = "PgFX_APP_3x06x_Lagertank.png";
            }
            return pictureName;
        }

        /// <summary>
        /// Application 0 selects level pictures, with variants for device numbers "150" and
        /// "66"/"67"; 1 selects ZS, and other values return "".
        /// </summary>
        static string pictureNameBarP2(int applicationTypeSel, ZalvarenSubDeviceId id)
        {
            string pictureName = "";
            
            switch (applicationTypeSel)
            {
                case 0:
                    pictureName = "PgBR_APP_Level_5xxxxx.png";
                    // The device-number overrides are separate ifs. A number cannot match both, so
                    // their order has no effect. Example: device "67" gives
                    // "PgBR_APP_Level_5x066.png".
                    if (id.DeviceTypeNo == "150")       //Arbeichbereich []
                    {
                        pictureName = "PgBR_APP_Level_5x150.png";
                    }
                    if (id.DeviceTypeNo == "66" || id.DeviceTypeNo == "67") //Arbeitsbereich abhängig von Gerätetype
                    {
                        // ELY-5194: neue Bilder für GA/P/M/E und GB/Q/N/F
                        pictureName = "PgBR_APP_Level_5x066.png";
                    }
                    break;
                case 1: pictureName = "PgBR_APP_ZS_5xxxxx.png"; break;
            }
            return pictureName;
        }

        /// <summary>
        /// CalSensorTypeSel 2 or 4 selects the Huellrohr picture; every other value selects the
        /// plain one.
        /// </summary>
        static string pictureNameCalP2(int huellrohr)
        {
            string pictureName = "";
            // Example: CalSensorTypeSel 4 gives "PgCL_APP_6xxxx_Huellrohr.png", and 3 gives
            // "PgCL_APP_6xxxx.png".
            if (huellrohr == 2 || huellrohr == 4)
            {
                pictureName = "PgCL_APP_6xxxx_Huellrohr.png";
            }
            else
            {
                pictureName = "PgCL_APP_6xxxx.png";         
            }
        return pictureName;
        }

        //--PULS-------------------------------------------------------

        static string pictureNamePulsP3(InstanceVariables instData, DtmContext context, int applicationTypeSel)
        {
            // Selector 1 means solids and 0 means liquids, the reverse of the P2 helpers. The
            // device tag sits between "PgPs" and "_APP"; WLS61 is tested last, so it wins if both
            // tests hold. Example: a WLS61 device with liquids application 6 gives
            // "PgPsWLS_APP_1x06x_Bypass.png".
            string situation = "";
            // devID stays empty for pulse devices that are neither WL61 nor WLS61, which gives the
            // plain "PgPs_APP_1x06x_" prefix.
            string devID = "";
            P3PulsFlexFunctions bf = new P3PulsFlexFunctions();

            if (bf.IsWL61(context.DeviceTypeId))
            {
                devID = "WL";
            }
            if (bf.IsWLS61(context.DeviceTypeId))
            {
                devID = "WLS";
            }
            
            if (applicationTypeSel == 1)
            {
                // Solids codes start at 0 here, unlike the P2 vessel codes, which start at 1.
                switch (instData.GetVariable("ApplicationTypeSolids").ValueInt)
                {
                    case 0: 
                        situation = "Silo.png"; 
                        break;
                    case 1: 
                        situation = "Bunker.png"; 
                        break;
                    case 2: 
                        situation = "BunkerSchnelleBefuellung.png"; 
                        break;
                    case 3: 
                        situation = "ProfilerfassungSchuettguthalden.png"; 
                        break;
                    case 4: 
                        situation = "Brecher.png"; 
                        break;
                    case 5: 
                        situation = "DemonstrationTest.png"; 
                        break;                    
                    default: 
                        situation = "NichtBekannt_sol.png"; 
                        break;
                }
            }

            if (applicationTypeSel == 0)
            {
                // Codes 5 and 6 map to Standrohr and Bypass here, but the FMCW application table
                // has no case for them.
                switch (instData.GetVariable("ApplicationTypeLiquids").ValueInt)
                {
                    case 0: 
                        situation = "Lagertank.png"; 
                        break;
                    case 1: 
                        situation = "Ruehrwerk.png"; 
                        break;
                    case 2: 
                        situation = "Schiff.png"; 
                        break;
                    case 3: 
                        situation = "Reaktion.png"; 
                        break;
                    case 4: 
                        situation = "Dosierbehaelter.png"; 
                        break;
                    case 5: 
                        situation = "Standrohr.png"; 
                        break;
                    case 6: 
                        situation = "Bypass.png"; 
                        break;
                    case 7: 
                        situation = "Kunststofftank.png"; 
                        break;
                    case 8: 
                        situation = "MobilerKunststofftank.png"; 
                        break;
                    case 9: 
                        situation = "PegelGewaesser.png"; 
                        break;
                    case 10: 
                        situation = "OffeneGerinne.png"; 
                        break;
                    case 11: 
                        situation = "RegenwasserUeberfallWehr.png"; 
                        break;                    
                    case 12: 
                        situation = "DemonstrationTest.png"; 
                        break;
                    default: 
                        situation = "NichtBekannt_liq.png"; 
                        break;
                }
            }
            // The situation already ends in ".png", so no extension is appended.
            return "PgPs" + devID + "_APP_1x06x_" + situation;
        }

        /// <summary>
        /// Uses the same selector coding as the P3 pulse helper. Unlisted applications, or a
        /// selector other than 0 or 1, return "". Liquids application 1 shows the storage tank for
        /// coaxial probes and the bypass for any other probe.
        /// </summary>
        static string pictureNameFlexP3(InstanceVariables instData, DtmContext context, int applicationTypeSel, string pictureType)
        {
            string pictureName = "";
            // The argument is needed only for the probe-type checks of liquids applications 1 and
            // 3.
            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);
			P3PulsFlexFunctions bf = new P3PulsFlexFunctions();

            if (applicationTypeSel == 1)
            {
                // Solids codes 0 and 1 share the metal silo picture, and code 2 gives the
                // demonstration picture.
                switch (instData.GetVariable("ApplicationTypeSolids").ValueInt)
                {
                    case 0:  
                        pictureName = "PgFX_APP_3x08x_SiloMetall.png";
                        break;
                    case 1: 
                        pictureName = "PgFX_APP_3x08x_SiloMetall.png"; 
                        break;
                    case 2:
                        pictureName = "PgFx_APP_3x08x_DemonstrationTest.png";
                        break;
                }
            }

            if (applicationTypeSel == 0)
            {
                switch (instData.GetVariable("ApplicationTypeLiquids").ValueInt)
                {
                    case 0 : 					
                        pictureName = "PgFX_APP_3x08x_Lagertank.png"; 
				        break;
				    case 1: 
                        // When ProbeTypeCoax or ProbeTypeCoaxRef holds, the result is the tank
                        // picture; every other probe gives the bypass picture.
                        if (bf.ProbeTypeCoax(methodArg) || bf.ProbeTypeCoaxRef(methodArg))
                        {
                            pictureName ="PgFX_APP_3x08x_Lagertank.png"; 								
                        }
                        else
                        {
                            pictureName ="PgFX_APP_3x08x_Bypass.png"; 								
					    }
                        break;
				    case 2:
                    if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                        {
                            pictureName = "PgFX_APP_3x08x_Trennschicht.png"; 							
                        }
                        else
                        {
                            pictureName = "PgFX_APP_3x08x_Trennschicht_Gas.png"; 							
                        }
					    break;
				    case 3:
                        // Example: a non-coaxial probe with OverlappedGasPhase 1 gives
                        // "PgFX_APP_3x08x_Trennschicht_Bypass_Gas.png".
                        if (bf.ProbeTypeCoax(methodArg) || bf.ProbeTypeCoaxRef(methodArg))
						{
                            if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                            {
                                pictureName = "PgFX_APP_3x08x_Trennschicht.png"; 								
                            }
                            else
                            {
                                pictureName = "PgFX_APP_3x08x_Trennschicht_Gas.png"; 								
                            }
						}
						else
						{
                            if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                            {
                                pictureName = "PgFX_APP_3x08x_Trennschicht_Bypass.png"; 								
                            }
                            else
                            {
                                pictureName = "PgFX_APP_3x08x_Trennschicht_Bypass_Gas.png"; 								
                            }							
					    }
                        break;
                    case 4:
                        if (String.Equals(pictureType, "Assistant"))
                        {
                            pictureName = "PgFx_APP_3x08x_DemonstrationTest.png";			
                        }
                        else
                        {
                            pictureName = "PgFx_APP_3x08x_DemonstrationTest.png";
                        }
                        break;
                }
            }

            return pictureName;

        }
        #endregion

        #endregion

        #region GENERAL

        /// <summary>
        /// The listed namespaces are checked first, and within them only the WL61 and WLS61
        /// sub-device types change the picture, with WLS61 tested last. ProTrac is checked only
        /// outside those namespaces.
        /// </summary>
        [DtmFunction("PictureGeneratorBaseSettings")]
        static public string PictureGeneratorBaseSettings(InstanceVariables instData, DtmContext context)
        {
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            DtmMethodsBase dtmMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);            

            // Default for every device that is neither a WL61 or WLS61 sub-device in the listed
            // namespaces nor a ProTrac device.
            string pictureName = "PgPS_GS_1x06x.png";

            // The namespace is compared as exact strings, so only these four names enter this
            // branch.
            if (context.FunctionNameSpace == "P3" || context.FunctionNameSpace == "P3Bar" || context.FunctionNameSpace == "P3FMCW" || context.FunctionNameSpace == "P3Bar1x")
            {
                P3PulsFlexFunctions bf = new P3PulsFlexFunctions();
                // The WL61 and WLS61 tests here use the SubDeviceType variable, unlike the
                // adjustment generators, which pass context.DeviceTypeId.
                if (bf.IsWL61(instData.GetVariable("SubDeviceType").ValueStr))
                {
                    pictureName = "PgPSWL_GS_1x06x.png";
                }

                if (bf.IsWLS61(instData.GetVariable("SubDeviceType").ValueStr))
                {
                    pictureName = "PgPSWLS_GS_1x06x.png";
                }
            }
            else if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
            {
                // The ProTrac measuring type comes from the id parsed from context.DeviceTypeId.
                pictureName = "PgPRO_Inbetriebnahme_7xxxx.png";
            }

            return pictureName;
        }

        /// <summary>
        /// Handles HART, then Modbus, then every other protocol, which gets the PA/FF address
        /// picture. For P3 devices the namespace's function set is cast to P3Functions; any other
        /// type makes the cast throw, and GetPictureName then returns null. Modbus on P3 uses the
        /// PA/FF address picture.
        /// </summary>
        [DtmFunction("PictureGeneratorChangeAddress")]
        static public string PictureGeneratorChangeAddress(InstanceVariables instData, DtmContext context)
        {
            // The HART picture is only the starting value, because every branch below assigns a
            // name.
            string pictureName = "PgPS_Hart_1x06xx.png";
            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);
            // IsHart and IsModbus are asked through the namespace's function set, so the namespace
            // decides how the protocol is detected.
            DtmMethodsBase bd = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            if (bd.IsHart(methodArg))
            {
                if (context.Plattform == "P3")
                {                    
                    P3Functions bf = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // Only WL61 has its own HART picture; WLS61 and every other P3 device get the
                    // plain one.
                    if ((bf.IsWL61(instData.GetVariable("SubDeviceType").ValueStr))) 
                    {
                        pictureName = "PgPSWL_Hart_1x06xx.png";
                    }
                    else
                    {
                        pictureName = "PgPS_Hart_1x06xx.png";
                    }
                }
                else
                {
                    pictureName = "PgPS_Hart_1x06xx.png";
                }

            }
			else if (bd.IsModbus(methodArg))
			{
				if (context.Plattform == "P3")
                {
                    pictureName = "PgXX_Geraeteadresse_PA_FF.png";
                }
                else
                {
                    // Modbus outside P3 has its own address picture.
                    pictureName = "PgMODBUS_Geraeteadresse.png";
                }			
			}
            else
            {
                if (context.Plattform == "P3")
                {
                    P3Functions bf = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // WL61 again has its own picture, and every other P3 device shares the PA/FF
                    // picture with the other platforms.
                    if ((bf.IsWL61(instData.GetVariable("SubDeviceType").ValueStr)))
                    {
                        pictureName = "PgPSWL_Geraeteadresse_PA_FF.png";
                    }
                    else
                    {
                        pictureName = "PgXX_Geraeteadresse_PA_FF.png";
                    }
                }
                else
                {
                    pictureName = "PgXX_Geraeteadresse_PA_FF.png";
                }
            }

            return pictureName;        
            }




        /// <summary>
        /// Outside interface applications the distance picture is used. Within them,
        /// ApplicationTypeLiquids 2 selects the non-bypass pictures and any other value the bypass
        /// pictures.
        /// </summary>
        [DtmFunction("PictureGeneratorDielectricCalcFlexP3")]
        static public string PictureGeneratorDielectricCalcFlexP3(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgFX_Distanz_DzAssi.png";

            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);

            P3PulsFlexFunctions bf = new P3PulsFlexFunctions();

            // IsInterfaceApp decides before any variable is read here, and the distance picture is
            // the result for every other application.
            if (bf.IsInterfaceApp(methodArg) == true)
            {
                // This value remains when instData is null; otherwise the nested tests below
                // replace it.
                pictureName = "PgFX_APP_3x08x_ErCalculate_Trennschicht.png";
                if (instData != null)
                {
                    if (instData.GetVariable("ApplicationTypeLiquids").ValueInt == 2)
                    {
                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                        {
                            pictureName = "PgFX_APP_3x08x_ErCalculate_Trennschicht.png";                            
                        }
                        else
                        {
                            pictureName = "PgFX_APP_3x08x_ErCalculate_Trennschicht_Gas.png";                            
                        }
                    }
                    else
                    {
                        // Example: ApplicationTypeLiquids 3 with OverlappedGasPhase 1 gives
                        // "PgFX_APP_3x08x_ErCalculate_Trennschicht_Bypass_Gas.png".
                        if (instData.GetVariable("OverlappedGasPhase").ValueInt == 0)
                        {
                            pictureName = "PgFX_APP_3x08x_ErCalculate_Trennschicht_Bypass.png";                            
                        }
                        else
                        {
                            pictureName = "PgFX_APP_3x08x_ErCalculate_Trennschicht_Bypass_Gas.png";                            
                        }

                    }
                }
            }
            else
            {
                pictureName = "PgFX_Distanz_DzAssi.png";
            }

            return pictureName;        
        }



        /// <summary>
        /// DisplayConfig_PictureSelection takes precedence, and PlicscomPageIdSel is read only when
        /// that lookup returns null. Page ids other than 10001 to 10003 keep View1.
        /// </summary>
        [DtmFunction("PictureGeneratorDisplayP3")]
        static public string PictureGeneratorDisplayP3(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgXX_DIS_View1.png";

            // A null from GetVariable counts as absence of the first variable, and only then is
            // the second name tried.
            InstanceVariable ap = instData.GetVariable("DisplayConfig_PictureSelection");
            if (ap == null)
            {
                ap = instData.GetVariable("PlicscomPageIdSel");
            }
            if (ap != null)
            {
                // Example: 10002 gives View2. 10003 gives View3 here, while the ProTrac variant
                // maps the same id to View4.
                switch (ap.ValueInt)
                {
                    case 10002: 
                        pictureName = "PgXX_DIS_View2.png"; 
                        break;
                    case 10001: 
                        pictureName = "PgXX_DIS_View1.png"; 
                        break;
                    case 10003: 
                        pictureName = "PgXX_DIS_View3.png"; 
                        break;
                }
            }

            return pictureName;
        }

        /// <summary>
        /// Uses the same lookup as the P3 display, but 10003 maps to View4 and 10004 to View3.
        /// </summary>
        [DtmFunction("PictureGeneratorDisplayProTrac")]
        static public string PictureGeneratorDisplayProTrac(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgXX_DIS_View1.png";

            InstanceVariable ap = instData.GetVariable("DisplayConfig_PictureSelection");
            if (ap == null)
            {
                ap = instData.GetVariable("PlicscomPageIdSel");
            }
            if (ap != null)
            {
                // Example: 10004 gives View3 here, while the P3 display has no case for that id.
                switch (ap.ValueInt)
                {
                    case 10002: 
                        pictureName = "PgXX_DIS_View2.png"; 
                        break;
                    case 10001: 
                        pictureName = "PgXX_DIS_View1.png"; 
                        break;
                    case 10003: 
                        pictureName = "PgXX_DIS_View4.png"; 
                        break;
                    case 10004: 
                        pictureName = "PgXX_DIS_View3.png"; 
                        break;
                }
            }
            return pictureName;
        }


        /// <summary>
        /// P3 devices branch on measuring type: fmcwV2 uses the Puls2x pin picture, and bar types
        /// use the Bar1x picture when IsBar1x holds. Other platforms only distinguish puls, flex,
        /// Met6xx and proTrac, and device type "160820" is the one Met6xx id with the DIS picture.
        /// Unlisted types keep the default.
        /// </summary>
        [DtmFunction("PictureGeneratorLockUnlock")]
        static public string PictureGeneratorLockUnlock(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPS_Pin_1x06x.png";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);

            // The platform comes from the context, while the measuring type comes from the id
            // parsed from context.DeviceTypeId.
            if (context.Plattform == "P3")
            {
                // The cast runs for every P3 device before the switch, even for measuring types
                // that keep the default. A function set of another type throws, and GetPictureName
                // then returns null.
                P3Functions P3Func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                switch (zalvarenSubDeviceId.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    case ZalvarenSubDeviceId.MeasuringTypes.laser:
                    case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
                        //do nothing
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        // WL61 is tested before WLS61, and both use the context's device type id.
                        if (P3Func.IsWL61(context.DeviceTypeId))
                        {
                            pictureName = "PgPSWL_Pin_1x06x.png";
                        }
                        else if (P3Func.IsWLS61(context.DeviceTypeId))
                        {
                            pictureName = "PgPSWLS_Pin_1x06x.png";
                        }
                        else
                        {
                            pictureName = "PgPS_Pin_1x06x.png";
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.fmcw:
                        pictureName = "PgPS_Pin_1x06x.png";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.fmcwV2:
                        // fmcwV2 devices use the Puls2x pin generator, which reads the
                        // SubDeviceType variable. Example: sub-device "110" gives
                        // "PgPS11_Pin.png".
                        pictureName = PictureGeneratorPinPuls2x(instData, context);
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        pictureName = "PgPS_Pin_1x06x.png";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        // IsBar1x is a static check on the device type id, and other bar devices
                        // keep the pulse pin picture.
                        if (P3Functions.IsBar1x(context.DeviceTypeId))
                        {
                            pictureName = "PgBR2x_Pin_5x11x.png";
                        }
                        else
                        {
                            pictureName = "PgPS_Pin_1x06x.png";
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.point:
                        pictureName = "PgPOINT_Pin_2x.png";
                        break;
                }
            }
            else
            {
                switch (zalvarenSubDeviceId.MeasType)
                {
                    // Outside P3, measuring types without a case, such as barRel, keep the pulse
                    // pin default.
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        pictureName = "PgPS_Pin_1x06x.png";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        pictureName = "PgPS_Pin_1x06x.png";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.Met6xx:
                        // The whole device type id string is compared here, not the parsed device
                        // number.
                        if (context.DeviceTypeId == "160820")
                        {
                            pictureName = "PgDIS_Lock.png";
                        } else
                        {
                            pictureName = "PgMET391_Lock.png";
                        }
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
                        pictureName = "PgPRO_Lock_7xxxx.png";
                        break;
                }
            }            

            return pictureName;
        }

        /// <summary>
        /// Puls2x is tested after Bar1x, so it wins if both hold. Non-P3 devices always get the
        /// default.
        /// </summary>
        [DtmFunction("PictureGeneratorAuthentification")]
        static public string PictureGeneratorAuthentification(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPS_Pin_1x06x.png";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            if (context.Plattform == "P3")
            {
                // Bar1x devices use the Bar1x access-protection generator, whose result depends on
                // DisplayVisible.
                if (P3Functions.IsBar1x(context.DeviceTypeId))
                {
                    pictureName = PictureGeneratorPinBar1x(instData, context);
                } 
                // Puls2x devices use the Puls2x pin generator instead.
                if (P3Functions.IsPuls2x(context.DeviceTypeId))
                {
                    pictureName = PictureGeneratorPinPuls2x(instData, context);
                }


            }
            return pictureName;
        }

        /// <summary>
        /// LinearisationTypeSel 10 selects the BI picture, and every other value, 3 included, keeps
        /// the default. With one parameter, GetPictureName passes only instData.
        /// </summary>
        [DtmFunction("PictureGeneratorLowFlowSupBar80")]
        static public string PictureGeneratorLowFlowSupBar80(InstanceVariables instData)
        {
            string pictureName = "PgBR_Schleichmenge.png";

            if (instData != null)
            {
                // Example: LinearisationTypeSel 10 gives "PgBR_Schleichmenge_BI.png".
                switch (instData.GetVariable("LinearisationTypeSel").ValueInt)
                {
                    case 3: 
                        pictureName = "PgBR_Schleichmenge.png"; 
                        break;
                    case 10: 
                        pictureName = "PgBR_Schleichmenge_BI.png"; 
                        break;
                }
            }

            return pictureName;
        }

        /// <summary>
        /// Only differential devices get a different picture: applications 1 and 5 use the flow
        /// offset picture, 2 to 4 use the plain offset picture, and any other value keeps the
        /// Lagekorrektur default.
        /// </summary>
        [DtmFunction("PictureGeneratorOffsetBar80")]
        static public string PictureGeneratorOffsetBar80(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgBr_Lagekorrektur_5xxxx.png";

            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);
            P3BarFunctions bf = new P3BarFunctions();

            bool isELDif = bf.IsElDif(methodArg);
            bool isDif = bf.IsDif(methodArg);

            if (instData != null)
            {
                // Example: a differential device with application 5 gives
                // "PgBr_Offset_8xxxx_Flow.png".
                if (isDif)
                {
                    switch (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                    {
                        case 2: 
                        case 3: 
                        case 4: 
                            pictureName = "PgBr_Offset_8xxxx.png"; 
                            break;
                        case 1: 
                        case 5: 
                            pictureName = "PgBr_Offset_8xxxx_Flow.png"; 
                            break;
                    }
                }
                else
                {
                    // Non-differential devices always end with the Lagekorrektur picture, whatever
                    // the application.
                    pictureName = "PgBr_Lagekorrektur_5xxxx.png";
                }
            }

            return pictureName;
        }

        #region ProTrac

        /// <summary>
        /// OptXRaySuppression is read only when IsCompatibleVersion("K") holds. When it is 1, the
        /// safe-state picture is shown whatever XRayAlarmIndication says. Otherwise indication 0
        /// shows dithering, and 1 or any other value shows the safe state.
        /// </summary>
        [DtmFunction("PictureGeneratorOutputXRay")]
        static public string PictureGeneratorOutputXRay(InstanceVariables instData)
        {
            string pictureName = "PgPRO_OutputXRay_7xxxx_SafeState.png";
            bool isOptXRaySuppression_1 = false;

            ProTracFunctions proTracFunctions = new ProTracFunctions();

            // This check receives the instance variables directly, while the application generator
            // passes methodArg.Variables.
            if (proTracFunctions.IsCompatibleVersion("K", instData))
            {
                if (instData.GetVariable("OptXRaySuppression").ValueInt == 1)	//0=Alit ; 1= Neu
                {
                    isOptXRaySuppression_1 = true;
                }
            }

            // wenn Option nicht vorhanden, dann muss der Wert des TD auch nich genutzt werden
            if (isOptXRaySuppression_1)
            {
                pictureName = "PgPRO_OutputXRay_7xxxx_SafeState.png";
            }
            else
            {
                // When the option is absent or 0, XRayAlarmIndication alone decides.
                switch (instData.GetVariable("XRayAlarmIndication").ValueInt)
                {
                    case 0: 
                        pictureName = "PgPRO_OutputXRay_7xxxx_Dithering.png"; 
                        break;
                    case 1: 
                        pictureName = "PgPRO_OutputXRay_7xxxx_SafeState.png"; 
                        break;
                }
            }

            return pictureName;
        }

        #endregion

        /// <summary>
        /// All bar types share one picture. Among flex devices only type number "67" has its own
        /// picture, and others keep the default.
        /// </summary>
        [DtmFunction("PictureGeneratorPbAddValue")]
        static public string PictureGeneratorPbAddValue(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPS_ADDPA_x2xxx.png";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);

            // The measuring type comes from the id parsed from context.DeviceTypeId, and measuring
            // types without a case keep the default.
            switch (zalvarenSubDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    pictureName = "PgBR_ADDPA_x2xxx.png";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // Example: a flex device with type number "67" gives "PgFX_ADDPA_32067.png".
                    if (zalvarenSubDeviceId.DeviceTypeNo == "67")               //Arbeitsbereich abhängig von Gerätetype
                    {
                        // ELY-5194: neue Bilder für GA/P/M/E und GB/Q/N/F
                        pictureName = "PgFX_ADDPA_32067.png";
                    }
                    break;
            }

            return pictureName;
        }

		/// <summary>
		/// ProbeFlex_Type values 0 to 99, 100 to 199 and 200 to 299 select the Stab, Seil and Koax
		/// pictures; the ranges do not overlap. Values outside 0 to 299 keep the default.
		/// </summary>
		[DtmFunction("PictureGeneratorProbeLenFlexP3")]
		static public string PictureGeneratorProbeLenFlexP3(InstanceVariables instData)
		{
			string pictureName = "PgFX_Dichtflaeche_3x08x_Stab.png";
			
			if (instData != null)
			{
				// Example: ProbeFlex_Type 150 falls in the 100 to 199 range and gives the Seil
				// picture.
				int flexProbeType = instData.GetVariable("ProbeFlex_Type").ValueInt;
				if(flexProbeType >= 0 && flexProbeType <= 99)
				{
					pictureName = "PgFx_Dichtflaeche_3x08x_Stab.png";
				}
				if(flexProbeType >= 100 && flexProbeType <= 199)
				{
					pictureName = "PgFx_Dichtflaeche_3x08x_Seil.png";
				}
				if(flexProbeType >= 200 && flexProbeType <= 299)
				{
					pictureName = "PgFx_Dichtflaeche_3x08x_Koax.png";
				}								
			}
			
			return pictureName;
		}

        #region Plusmobile2

        /// <summary>
        /// MbModeSel 1 is tested first, so it wins over source block 16. Both values come from MB
        /// block blockNo.
        /// </summary>
        [DtmFunction("PictureGeneratorMeasuredTrigger")]
        static public string PictureGeneratorMeasuredTrigger(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            // Both reads target MB block blockNo, the fourth argument that GetPictureName passes.
            if (instData.GetVariable("MbModeSel", "MB", blockNo).ValueInt == 1)
            {
                return "PgMET6xx_Messwertueberschreitung.png";
            }
            
            // Source block 16 gives the AccuState picture, unless the mode test above has already
            // returned.
            if(instData.GetVariable("MbSourceBlock", "MB", blockNo).ValueInt == 16)
            {
                return "PgPMOBILE2_AccuState.png";
            }

            // Any other combination of mode and source gives the Messwertunterschreitung picture.
            return "PgMET6xx_Messwertunterschreitung.png";
        }

        /// <summary>
        /// Returns one fixed picture. The image type and block number only let the signature match
        /// the four-parameter call.
        /// </summary>
        [DtmFunction("PictureGeneratorAccuStateVis")]
        static public string PictureGeneratorAccuStateVis(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            return "PgPMOBILE2_AccuState.png";
        }

        /// <summary>
        /// ext is the device's standard picture suffix. Weigh-scale pictures (applications 5 and
        /// 10) take it only when it is "_Fiber". Level and summation slave drop it for device types
        /// "202", "211" and "206". Example: with "_Fiber", application 5 gives
        /// "PgPRO_ADJ_WeighScale_Fiber.png"; with any other suffix the weigh-scale name has none.
        /// </summary>
        [DtmFunction("PictureGeneratorProTracAdj")]
        static public string PictureGeneratorProTracAdj(InstanceVariables instData)
        {
            string pictureName = "PgPRO_ADJ_Level.png";
            string ext = "";

            // The device type number comes from the SubDeviceType variable, and
            // GetStandardPicExtFromDevType turns it into the suffix.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            ProTracFunctions ptf = new ProTracFunctions();
            ext = ptf.GetStandardPicExtFromDevType(zalvarenSubDeviceId.DeviceTypeNo);
            string faser_ext = "";
            if (ext == "_Fiber") { faser_ext = ext; } // only for _Fiber

            // ApplicationTypeSel values without a case keep the plain level adjustment picture.
            switch (instData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 1:
                    switch(zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                            pictureName = "PgPRO_ADJ_Level.png";
                            break;
                        default:
                            pictureName = "PgPRO_ADJ_Level"+ ext +".png";
                            break;
                    }
                    break;
                case 2: 
                    // Density, mass flow, standardization slave, point level, vapor compensation
                    // and X-ray all append the standard suffix unchanged.
                    pictureName = "PgPRO_APP_Density" + ext + ".png"; 
                    break;
                case 4: 
                    pictureName = "PgPRO_APP_MassFlow" + ext + ".png"; 
                    break;
                case 5: 
                    pictureName = "PgPRO_ADJ_WeighScale" + faser_ext + ".png"; 
                    break;
                case 8: 
                    pictureName = "PgPRO_APP_StdSlave" + ext + ".png"; 
                    break;
                case 3: 
                    pictureName = "PgPRO_ADJ_PointLevel" + ext + ".png"; 
                    break;
                case 6:
                    switch (zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                            pictureName = "PgPRO_APP_SummSlave.png";
                            break;
                        default:
                            pictureName = "PgPRO_APP_SummSlave" + ext + ".png";
                            break;
                    }
                    break;
                case 9: 
                    pictureName = "PgPRO_APP_VaporComp" + ext + ".png"; 
                    break;
                case 10: 
                    // Example: application 10 on a device whose standard suffix is not "_Fiber"
                    // gives "PgPRO_APP_WeighScale_SummSlave.png".
                    pictureName = "PgPRO_APP_WeighScale_SummSlave" + faser_ext + ".png"; 
                    break;
                case 7:
                    pictureName = "PgPRO_APP_XRay" + ext + ".png"; 
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// The name is "PgPRO_ADJ_" + situation + "Point" + suffix. Example: application 3 with
        /// PointLevelAdjustMode 1 gives "PgPRO_ADJ_PointLevel_2Point" + suffix + ".png".
        /// Applications other than 3, 7 and 8 leave the situation empty, which gives
        /// "PgPRO_ADJ_Point" + suffix.
        /// </summary>
        [DtmFunction("PictureGeneratorProTracAdjPoint")]
        static public string PictureGeneratorProTracAdjPoint(InstanceVariables instData)
        {
            string situation = "";

            // Example: application 8 with PointLevelAdjustMode 0 gives
            // "PgPRO_ADJ_StdSlave_1Point", followed by the suffix and ".png".
            switch (instData.GetVariable("ApplicationTypeSel").ValueInt)
        {
            case 3:
                situation = "PointLevel_";
                // Only mode 1 selects "2"; every other value, including 2, gives "1".
                if (instData.GetVariable("PointLevelAdjustMode").ValueInt == 1)
                {
                    situation = situation + "2";
                }
                else
                {
                    situation = situation + "1";
                }
                break;
            case 7:
                situation = "XRAY_";
                if (instData.GetVariable("XRayAdjustMode").ValueInt == 1)
                {
                    situation = situation + "2";
                }
                else
                {
                    situation = situation + "2";
                }

                break;
            case 8:
                situation = "StdSlave_";
                // The standardization slave reads the point-level adjust mode variable as well.
                if (instData.GetVariable("PointLevelAdjustMode").ValueInt == 1)
                {
                    situation = situation + "2";
                }
                else
                {
                    situation = situation + "1";
                }
                break;
        }

            // The suffix is looked up after the switch, so it is appended for every application,
            // including those that leave the situation empty.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            ProTracFunctions ptf = new ProTracFunctions();
            string ext = ptf.GetStandardPicExtFromDevType(zalvarenSubDeviceId.DeviceTypeNo);

            return "PgPRO_ADJ_" + situation + "Point" + ext +".png";
        }

        /// <summary>
        /// This alias gives pages bound to either method name the same picture.
        /// </summary>
        [DtmFunction("PictureGeneratorProTracApp")]
        static public string PictureGeneratorProTracApp(InstanceVariables instData, DtmContext context, string selectedItem)
        {
            // selectedItem is forwarded unchanged, so it can still override the stored application
            // number.
            return PictureGeneratorProTracApplication(instData, context, selectedItem);
        }

        /// <summary>
        /// If selectedItem parses as an invariant-culture number it overrides the stored
        /// ApplicationTypeSel; a null or non-numeric value falls back to the variable. The cast to
        /// int truncates, so "2.9" counts as 2, and NumberStyles.Float also accepts exponents such
        /// as "1e0".
        /// </summary>
        [DtmFunction("PictureGeneratorProTracApplication")]
        static public string PictureGeneratorProTracApplication(InstanceVariables instData, DtmContext context, string selectedItem)
        {
            // The level picture without a suffix is the result when the application number matches
            // no case.
            string pictureName = "PgPRO_APP_Level.png";
            string binStr = "";
            string ext = "";
            
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            ProTracFunctions ptf = new ProTracFunctions();
            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);
            // ext is the device's standard suffix. The level, weigh-scale and summation-slave
            // branches may drop or replace it.
            ext = ptf.GetStandardPicExtFromDevType(zalvarenSubDeviceId.DeviceTypeNo);

            double appNum;
            if (!double.TryParse(selectedItem, NumberStyles.Float, CultureInfo.InvariantCulture, out appNum))
            {
                // ValueInt widens to double here, and the cast in the switch turns it back into
                // the same integer.
                appNum = instData.GetVariable("ApplicationTypeSel").ValueInt;
            }

            // For level, density, mass flow and weigh scale, the active options are packed into a
            // string of '0'/'1' flags, and the flag order differs per application. The case labels
            // depend on that order, so a new flag must go in the same position in both the packing
            // code and the case strings.
            switch ((int)appNum)
            {
                case 1:
                    pictureName = "PgPRO_APP_Level.png";
                    // Level flags, in order: Norm, XRay, Vapor, Std (auto-standardisation by
                    // digital input or by option), Summ. Norm is forced to 0 unless
                    // IsCompatibleVersion("J") holds. Example: XRay and summation on, everything
                    // else off, gives "01001", which selects "PgPRO_APP_Level_SummXRay" plus the
                    // suffix.
                    if (ptf.IsCompatibleVersion("J", methodArg.Variables))
                    {
                        // Norm is the first character, and any non-zero option value counts as on.
                        if (instData.GetVariable("OptNormCompensation").ValueInt != 0)
                        {
                            binStr = "1";
                        }
                        else
                        {
                            binStr = "0";
                        }
                    }
                    else
                    {
                        binStr = "0";
                    }
                    // Each flag appends one character, so its position in binStr follows the order
                    // of these if blocks.
                    if (instData.GetVariable("OptXRay").ValueInt != 0)
                    {
                        binStr = binStr + "1";
                    }
                    else
                    {
                        binStr = binStr + "0";
                    }
                    if (instData.GetVariable("OptVaporcomp").ValueInt != 0)
                    {
                        binStr = binStr + "1";
                    }
                    else
                    {
                        binStr = binStr + "0";
                    }
                    if(instData.GetVariable("InpAutostandardizeDig").ValueInt != 0 || instData.GetVariable("OptAutostandardize").ValueInt != 0) //ASD Digital Input == true or ASD Option == true
                    {
                        binStr = binStr + "1";
                    }
                    else
                    {
                        binStr = binStr + "0";
                    }
					if (instData.GetVariable("OptSummation").ValueInt != 0)
                    {
                        binStr = binStr + "1";
                    }
                    else
                    {
                        binStr = binStr + "0";
                    }
                    
                    // These device types use level pictures without the suffix, whatever
                    // GetStandardPicExtFromDevType returned.
                    switch(zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                            ext = "";
                            break;
                    }
                    // binStr always has five characters, and each of the 32 possible values has a
                    // case, so this switch always assigns a name.
                    switch (binStr)
                    {
                        case "00000": 
                            pictureName = "PgPRO_APP_Level" + ext +".png"; 
                            break;
                        case "00001": 
                            pictureName = "PgPRO_APP_Level_Summ" + ext + ".png"; 
                            break;
                        case "00010": 
                            pictureName = "PgPRO_APP_Level_Std" + ext + ".png"; 
                            break;
                        case "00011": 
                            pictureName = "PgPRO_APP_Level_SummStd" + ext + ".png"; 
                            break;
						case "00100": 
                            pictureName = "PgPRO_APP_Level_Vapor" + ext + ".png"; 
                            break;
                        case "00101": 
                            pictureName = "PgPRO_APP_Level_SummVapor" + ext + ".png"; 
                            break;
                        case "00110": 
                            pictureName = "PgPRO_APP_Level_StdVapor" + ext + ".png"; 
                            break;
                        case "00111": 
                            pictureName = "PgPRO_APP_Level_SummStdVapor" + ext + ".png"; 
                            break;
						case "01000": 
                            pictureName = "PgPRO_APP_Level_XRay" + ext + ".png"; 
                            break;
                        case "01001": 
                            pictureName = "PgPRO_APP_Level_SummXRay" + ext + ".png"; 
                            break;
                        case "01010": 
                            pictureName = "PgPRO_APP_Level_StdXRay" + ext + ".png"; 
                            break;
                        case "01011": 
                            pictureName = "PgPRO_APP_Level_SummStdXRay" + ext + ".png"; 
                            break;
						case "01100": 
                            pictureName = "PgPRO_APP_Level_VaporXRay" + ext + ".png"; 
                            break;
                        case "01101": 
                            pictureName = "PgPRO_APP_Level_SummVaporXRay" + ext + ".png"; 
                            break;
                        case "01110": 
                            pictureName = "PgPRO_APP_Level_StdVaporXRay" + ext + ".png"; 
                            break;
                        case "01111": 
                            pictureName = "PgPRO_APP_Level_SummStdVaporXRay" + ext + ".png"; 
                            break;
						case "10000": 
                            pictureName = "PgPRO_APP_LevelNorm" + ext + ".png"; 
                            break;
                        // Example: Norm and Summ on, with everything else off, gives "10001" and
                        // selects "PgPRO_APP_Level_SummNorm" plus the suffix.
                        case "10001": 
                            pictureName = "PgPRO_APP_Level_SummNorm" + ext + ".png"; 
                            break;
                        case "10010": 
                            pictureName = "PgPRO_APP_Level_Std" + ext + ".png"; 
                            break;
                        case "10011": 
                            pictureName = "PgPRO_APP_Level_SummStdNorm" + ext + ".png"; 
                            break;
						case "10100": 
                            pictureName = "PgPRO_APP_Level_VaporNorm" + ext + ".png"; 
                            break;
                        case "10101": 
                            pictureName = "PgPRO_APP_Level_SummVaporNorm" + ext + ".png"; 
                            break;
                        case "10110": 
                            pictureName = "PgPRO_APP_Level_StdVapor" + ext + ".png"; 
                            break;
                        case "10111": 
                            pictureName = "PgPRO_APP_Level_SummStdVaporNorm" + ext + ".png"; 
                            break;
						case "11000": 
                            pictureName = "PgPRO_APP_Level_XRayNorm" + ext + ".png"; 
                            break;
                        case "11001": 
                            pictureName = "PgPRO_APP_Level_SummXRayNorm" + ext + ".png"; 
                            break;
                        case "11010": 
                            pictureName = "PgPRO_APP_Level_StdXRayNorm" + ext + ".png"; 
                            break;
                        case "11011": 
                            pictureName = "PgPRO_APP_Level_SummStdXRayNorm" + ext + ".png"; 
                            break;
						case "11100": 
                            pictureName = "PgPRO_APP_Level_VaporXRayNorm" + ext + ".png"; 
                            break;
                        case "11101": 
                            pictureName = "PgPRO_APP_Level_SummVaporXRayNorm" + ext + ".png"; 
                            break;
                        case "11110": 
                            pictureName = "PgPRO_APP_Level_StdVaporXRayNorm" + ext + ".png"; 
                            break;
                        case "11111": 
                            pictureName = "PgPRO_APP_Level_SummStdVaporXRayNorm" + ext + ".png"; 
                            break;
                    }
                    break;
                case 2:
                    // Density flags, in order: Norm, Std, XRay, Temp. Norm again requires version
                    // "J". Example: Std and Temp on gives "0101", which selects DensityTempStd.
                    if (ptf.IsCompatibleVersion("J", methodArg.Variables))
                    {
                        // Norm is again forced to "0" when version "J" is not compatible.
                        if (instData.GetVariable("OptNormCompensation").ValueInt != 0)
                        {
                            binStr = "1";
                        }
                        else
                        {
                            binStr = "0";
                        }
                    }
                    else
                    {
                        binStr = "0";
                    }
                    if(instData.GetVariable("InpAutostandardizeDig").ValueInt != 0 || instData.GetVariable("OptAutostandardize").ValueInt != 0) //ASD Digital Input == true or ASD Option == true
                    {
                        binStr = binStr + "1";
                    }
                    else
                    {
                        binStr = binStr + "0";
                    }
                    if (instData.GetVariable("OptXRay").ValueInt != 0)
                    {
                        binStr = binStr + "1";
                    }
                    else
                    {
                        binStr = binStr + "0";
                    }
                    if (instData.GetVariable("OptTempcomp").ValueInt != 0)
                    {
                        binStr = binStr + "1";
                    }
                    else
                    {
                        binStr = binStr + "0";
                    }
                    // Four flags give 16 codes, and each has a case, so a name is always assigned.
                    switch (binStr)
                    {
                        case "0000" : 
                            pictureName = "PgPRO_APP_Density" + ext + ".png"; 
                            break;
                        case "0001": 
                            pictureName = "PgPRO_APP_DensityTemp" + ext + ".png"; 
                            break;
                        case "0010": 
                            pictureName = "PgPRO_APP_DensityXRay" + ext + ".png"; 
                            break;
                        case "0011": 
                            pictureName = "PgPRO_APP_DensityXRayTemp" + ext + ".png"; 
                            break;
                        case "0100": 
                            pictureName = "PgPRO_APP_DensityStd" + ext + ".png"; 
                            break; 
						case "0101": 
                            pictureName = "PgPRO_APP_DensityTempStd" + ext + ".png"; 
                            break;
                        case "0110": 
                            pictureName = "PgPRO_APP_DensityXRayStd" + ext + ".png"; 
                            break;
                        case "0111": 
                            pictureName = "PgPRO_APP_DensityXRayTempStd" + ext + ".png"; 
                            break;
						case "1000": 
                            pictureName = "PgPRO_APP_DensityNorm" + ext + ".png"; 
                            break;
                        case "1001": 
                            pictureName = "PgPRO_APP_DensityTempNorm" + ext + ".png"; 
                            break;
                        case "1010": 
                            pictureName = "PgPRO_APP_DensityXRayNorm" + ext + ".png"; 
                            break;
                        case "1011": 
                            pictureName = "PgPRO_APP_DensityXRayTempNorm" + ext + ".png"; 
                            break;
                        case "1100": 
                            pictureName = "PgPRO_APP_DensityStdNorm" + ext + ".png"; 
                            break; 
						case "1101": 
                            pictureName = "PgPRO_APP_DensityTempStdNorm" + ext + ".png"; 
                            break;
                        case "1110": 
                            pictureName = "PgPRO_APP_DensityXRayStdNorm" + ext + ".png"; 
                            break;
                        case "1111": 
                            pictureName = "PgPRO_APP_DensityXRayTempStdNorm" + ext + ".png"; 
                            break;
                    }
                    break;
                case 4:
                    // Mass flow flags, in order: Std, XRay, Temp; there is no Norm flag. Example:
                    // XRay and Temp on gives "011", which selects MassFlow_XRayTemp.
                    if(instData.GetVariable("InpAutostandardizeDig").ValueInt != 0 || instData.GetVariable("OptAutostandardize").ValueInt != 0) //ASD Digital Input == true or ASD Option == true
                    {
                        // Std is the first character because mass flow has no Norm flag.
                        binStr = "1";
                    }
                    else
                    {
                        binStr = "0";
                    }
                    if (instData.GetVariable("OptXRay").ValueInt != 0)
                    {
                        binStr = binStr + "1";
                    }
                    else
                    {
                        binStr = binStr + "0";
                    }
                    if (instData.GetVariable("OptTempcomp").ValueInt != 0)
                    {
                        binStr = binStr + "1";
                    }
                    else
                    {
                        binStr = binStr + "0";
                    }
                    // Three flags give eight codes, and each has a case.
                    switch (binStr)
                    {
                        case "000" : 
                            pictureName = "PgPRO_APP_MassFlow" + ext + ".png"; 
                            break;
                        case "001": 
                            pictureName = "PgPRO_APP_MassFlow_Temp" + ext + ".png"; 
                            break;
                        case "010": 
                            pictureName = "PgPRO_APP_MassFlow_XRay" + ext + ".png"; 
                            break;
                        case "011": 
                            pictureName = "PgPRO_APP_MassFlow_XRayTemp" + ext + ".png"; 
                            break;
                        case "100": 
                            pictureName = "PgPRO_APP_MassFlowStd" + ext + ".png"; 
                            break; 
						case "101": 
                            pictureName = "PgPRO_APP_MassFlow_TempStd" + ext + ".png"; 
                            break;
                        case "110": 
                            pictureName = "PgPRO_APP_MassFlow_XRayStd" + ext + ".png"; 
                            break;
                        case "111": 
                            pictureName = "PgPRO_APP_MassFlow_XRayTempStd" + ext + ".png"; 
                            break;                          
                    }
                    break;
                case 5:
					// Weigh scale ignores the standard suffix; only the listed device types get
					// "_Fiber". Flags, in order: Norm, XRay, Summ, Moist. Moist is forced to 0
					// unless version "H" is compatible and IsNotSIL holds. Example: XRay and Moist
					// on gives "0101", which selects WeighScale_XRay_Moisture.
					pictureName = "PgPRO_APP_WeighScale.png";
					// ext is cleared, so devices missing from the list below get weigh-scale names
					// without any suffix.
					ext = "";
                    switch(zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "200":
						case "223":
						case "201":
						case "222":
							ext = "_Fiber";
                            break;
                    }
                    // Norm is the first weigh-scale flag and again requires version "J".
                    if(ptf.IsCompatibleVersion("J", methodArg.Variables))
					{
						if(instData.GetVariable("OptNormCompensation").ValueInt != 0)
						{
							binStr = "1";
						}
						else
						{
							binStr = "0";
						}
					}
                    else
                    {
                        binStr = "0";
                    }
                    if (instData.GetVariable("OptXRay").ValueInt != 0)
                    {
                        binStr = binStr + "1";
                    }
                    else
                    {
                        binStr = binStr + "0";
                    }
					if (instData.GetVariable("OptSummation").ValueInt != 0)
                    {
                        binStr = binStr + "1";
                    }
                    else
                    {
                        binStr = binStr + "0";
                    }
					// Version "H" is checked on the raw variables, while the "J" checks use
					// methodArg.Variables.
					if (ptf.IsCompatibleVersion("H", instData) && ptf.IsNotSIL(methodArg))
                    {
                        if (instData.GetVariable("OptMoistcomp").ValueInt != 0)
                        {
                            binStr = binStr + "1";
                        }
                        else
                        {
                            binStr = binStr + "0";
                        }
                    }
					else
                    {
                        binStr = binStr + "0";
                    }
                    // Each of the 16 codes has a case. Example: "1010" gives
                    // "PgPRO_APP_WeighScale_Summ_Norm" plus the fiber suffix or nothing.
                    switch (binStr)
                    {
                            case "0000": 
                            pictureName = "PgPRO_APP_WeighScale"+ext+".png"; 
                            break;
                        case "0001": 
                            pictureName = "PgPRO_APP_WeighScale_Moisture" + ext + ".png"; 
                            break;
						case "0010": 
                            pictureName = "PgPRO_APP_WeighScale_Summ" + ext + ".png"; 
                            break;
                        case "0011": 
                            pictureName = "PgPRO_APP_WeighScale_Summ_Moisture" + ext + ".png"; 
                            break;
						case "0100": 
                            pictureName = "PgPRO_APP_WeighScale_XRay" + ext + ".png"; 
                            break;
                        case "0101": 
                            pictureName = "PgPRO_APP_WeighScale_XRay_Moisture" + ext + ".png"; 
                            break;
						case "0110": 
                            pictureName = "PgPRO_APP_WeighScale_SummXRay" + ext + ".png"; 
                            break;
                        case "0111": 
                            pictureName = "PgPRO_APP_WeighScale_SummXRay_Moisture" + ext + ".png"; 
                            break;
						
						case "1000": 
                            pictureName = "PgPRO_APP_WeighScaleNorm"+ext+".png"; 
                            break;
                        case "1001": 
                            pictureName = "PgPRO_APP_WeighScale_MoistureNorm" + ext + ".png"; 
                            break;
						case "1010": 
                            pictureName = "PgPRO_APP_WeighScale_Summ_Norm" + ext + ".png"; 
                            break;
                        case "1011": 
                            pictureName = "PgPRO_APP_WeighScale_Summ_MoistureNorm" + ext + ".png"; 
                            break;
						case "1100": 
                            pictureName = "PgPRO_APP_WeighScale_XRayNorm" + ext + ".png"; 
                            break;
                        case "1101": 
                            pictureName = "PgPRO_APP_WeighScale_XRay_MoistureNorm" + ext + ".png"; 
                            break;
						case "1110": 
                            pictureName = "PgPRO_APP_WeighScale_SummXRayNorm" + ext + ".png"; 
                            break;
                        case "1111": 
                            pictureName = "PgPRO_APP_WeighScale_SummXRay_MoistureNorm" + ext + ".png"; 
                            break;
                    }
                    break;
                case 3:
                    // For point level only the XRay option changes the picture.
                    if (instData.GetVariable("OptXRay").ValueInt != 0)
                    {
                        binStr = "1";
                    }
                    else
                    {
                        binStr = "0";
                    }
                    // binStr holds a single flag here, so "1" means the X-ray option is on.
                    if (binStr == "1")
                    {
                        pictureName = "PgPRO_APP_PointLevel_Xray" + ext + ".png"; 
                    }
                    else
                    {
                        pictureName = "PgPRO_APP_PointLevel" + ext + ".png"; 
                    }
                    break;
                // The standardization slave uses the standard suffix and has no option flags.
                case 8: 
                    pictureName = "PgPRO_APP_StdSlave" + ext + ".png"; 
                    break;
                case 6:
                    // Summation slave has only the Std flag. Device types "202", "211" and "206"
                    // use names without the suffix.
                    if(instData.GetVariable("InpAutostandardizeDig").ValueInt != 0 || instData.GetVariable("OptAutostandardize").ValueInt != 0) //ASD Digital Input == true or ASD Option == true
                    {
                        binStr = "1";
                    }
                    else
                    {
                        binStr = "0";
                    }
                    // Example: device "211" with standardization on gives
                    // "PgPRO_APP_SummSlaveStd.png", without any suffix.
                    switch(zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                            if(binStr == "1")
                            {
                                pictureName = "PgPRO_APP_SummSlaveStd.png"; 
                            }
                            else
                            {
                                pictureName = "PgPRO_APP_SummSlave.png"; 
                            }
                            break;
                        default:
                            if(binStr == "1")
                            {
                                pictureName = "PgPRO_APP_SummSlaveStd" + ext + ".png"; 
                            }
                            else
                            {
                                pictureName = "PgPRO_APP_SummSlave" + ext + ".png"; 
                            }
                            break;
                    }
                    break;
                // Vapor compensation uses the standard suffix and has no option flags.
                case 9: 
                    pictureName = "PgPRO_APP_VaporComp" + ext + ".png"; 
                    break;
                case 10:
                    // The weigh-scale summation slave follows the same fiber-only suffix rule as
                    // the weigh scale.
                    ext = "";
                    // A device outside this list leaves ext empty.
                    switch(zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "200":
						case "223":					
						case "201":
						case "222":	
							ext = "_Fiber";
                            break;
                    }
                    pictureName = "PgPRO_APP_WeighScale_SummSlave" + ext + ".png"; 
                    break;
                case 7:
					// X-ray uses the standard suffix unchanged.
					pictureName = "PgPRO_APP_XRay" + ext + ".png";
					break;
            }
            // When appNum matches no case, the level default set at the start remains.
            return pictureName;
        }

        /// <summary>
        /// The suffix comes from this device table, and unlisted device numbers use _MT31.
        /// Application 6 reuses the density picture. Applications other than 1, 2, 4 and 6 keep the
        /// ST31 level background picture.
        /// </summary>
        [DtmFunction("PictureGeneratorProTracAutoStandardization")]
        static public string PictureGeneratorProTracAutoStandardization(InstanceVariables instData)
        {
            string pictureName = "PgPRO_Hintergrundstrahlung_Level_ST31.png";
            string picExt = "";

            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            ProTracFunctions ptf = new ProTracFunctions();
            // This method uses its own device table, not GetStandardPicExtFromDevType, and
            // unlisted numbers fall to _MT31.
            switch (zalvarenSubDeviceId.DeviceTypeNo)
            {
                case "202":
                case "211":
                    picExt = "_ST31";
                    break;
                case "203":
                case "210":
                    picExt = "_MT31";
                    break;
                case "197":
                case "196":
                case "204":
                case "209":
                case "206":
                    picExt = "_MT32";
                    break;
                case "200":
                case "223":
                case "201":
                case "222":
                    picExt = "_FT31";
                    break;
                default:
                    picExt = "_MT31"; 
                    break;
            }

            // Example: device "204" with application 4 gives
            // "PgPRO_Istwertkorrektur_MassFlow_automatisch_MT32.png".
            switch (instData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 1: 
                    pictureName = "PgPRO_Istwertkorrektur_automatisch" + picExt + ".png"; 
                    break;
                case 2: 
                    pictureName = "PgPRO_Istwertkorrektur_Density_automatisch" + picExt + ".png"; 
                    break;
                case 4: 
                    pictureName = "PgPRO_Istwertkorrektur_MassFlow_automatisch" + picExt + ".png"; 
                    break;
                // Application 6 gives the density picture with the same device suffix.
                case 6: 
                    pictureName = "PgPRO_Istwertkorrektur_Density_automatisch" + picExt + ".png"; 
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// Each application has its own device-to-suffix table, and a device number missing from
        /// that table leaves the suffix empty. Applications 2, 8 and 9 use the standard suffix
        /// instead. Example: application 3 on device "197" gives
        /// "PgPRO_Hintergrundstrahlung_PointLevel_PT31.png". Unlisted applications keep the
        /// default.
        /// </summary>
        [DtmFunction("PictureGeneratorProTracBackgroundR")]
        static public string PictureGeneratorProTracBackgroundR(InstanceVariables instData)
        {
            string pictureName = "PgPRO_Hintergrundstrahlung_Level_ST31.png";
            string picExt = "";

            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            ProTracFunctions ptf = new ProTracFunctions();            

            // picExt starts empty, and each application case sets it from its own table.
            switch (instData.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case 1:
                    // For level, device "206" gets _ST31 here, while the auto-standardization
                    // table gives it _MT32.
                    switch (zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                            picExt = "_ST31";
                            break;
                        case "203":
                        case "210":
                            picExt = "_MT31";
                            break;
                        case "197":
                        case "196":
                        case "204":
                        case "209":
                            picExt = "_MT32";
                            break;                    
                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            picExt = "_Fiber";
                            break;                        
                    }
                    pictureName = "PgPRO_Hintergrundstrahlung_Level" + picExt + ".png"; 
                    break;
                case 2: 
                    picExt = ptf.GetStandardPicExtFromDevType(zalvarenSubDeviceId.DeviceTypeNo);
                    pictureName = "PgPRO_Hintergrundstrahlung_Density" + picExt + ".png"; 
                    break;
                case 3:
                    // Point level groups the devices differently: "197" and "196" get _PT31, and
                    // "202" and "211" join _MT32.
                    switch (zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "203":
                        case "210":
                            picExt = "_MT31";
                            break;
                        case "197":
                        case "196":
                            picExt = "_PT31";
                            break;
                        case "202":
                        case "211":
                        case "204":
                        case "209":
                        case "206":
                            picExt = "_MT32";
                            break;
                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            picExt = "_Fiber";
                            break;
                    }
                    pictureName = "PgPRO_Hintergrundstrahlung_PointLevel" + picExt + ".png"; 
                    break;
                case 4:
                    // Mass flow gives the fiber device group _MT33 instead of _Fiber.
                    switch (zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "203":
                        case "210":
                            picExt = "_MT31";
                            break;
                        case "197":
                        case "196":
                        case "202":
                        case "211":
                        case "204":
                        case "209":
                        case "206":
                            picExt = "_MT32";
                            break;
                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            picExt = "_MT33";
                            break;
                    }
                    pictureName = "PgPRO_Hintergrundstrahlung_MassFlow" + picExt + ".png"; 
                    break;
                case 8:
                    picExt = ptf.GetStandardPicExtFromDevType(zalvarenSubDeviceId.DeviceTypeNo);
                    pictureName = "PgPRO_Hintergrundstrahlung_StdSlave" + picExt + ".png"; 
                    break;
                case 5:
                    // picExt is already empty on entry, and only the fiber group gets a suffix
                    // here.
                    picExt = "";
                    switch(zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "200":
						case "223":					
						case "201":
						case "222":	
							picExt = "_Fiber";
                            break;
                    }
                    pictureName = "PgPRO_Hintergrundstrahlung_WeighScale" + picExt + ".png"; 
                    break;
                case 6:
                    // The summation slave gives every listed non-fiber device _ST31.
                    switch (zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "202":
                        case "211":
                        case "206":
                        case "203":
                        case "210":
                        case "197":
                        case "196":
                        case "204":
                        case "209":
                            picExt = "_ST31";
                            break;
                        case "200":
                        case "223":
                        case "201":
                        case "222":
                            picExt = "_Fiber";
                            break;
                    }
                    pictureName = "PgPRO_Hintergrundstrahlung_SummSlave" + picExt + ".png"; 
                    break;
                case 9:
                    picExt = ptf.GetStandardPicExtFromDevType(zalvarenSubDeviceId.DeviceTypeNo);
                    pictureName = "PgPRO_Hintergrundstrahlung_VaporComp" + picExt + ".png"; 
                    break;
                case 10:
                    // picExt is still empty here unless the device belongs to the fiber group.
                    switch(zalvarenSubDeviceId.DeviceTypeNo)
                    {
                        case "200":
						case "223":					
						case "201":
						case "222":	
							picExt = "_Fiber";
                            break;
                    }
                    pictureName = "PgPRO_Hintergrundstrahlung_WeighScale_SummSlave" + picExt + ".png"; 
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// Only the fiber device types get a suffix.
        /// </summary>
        [DtmFunction("PictureGeneratorProTracNullRate")]
        static public string PictureGeneratorProTracNullRate(InstanceVariables instData)
        {
            string ext = "";

            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);

            switch (zalvarenSubDeviceId.DeviceTypeNo)
            {
                case "200":
                case "223":
                case "201":
                case "222":
                    ext = "_Fiber";
                    break;
            }
            // Example: device "222" gives "PgPRO_ZeroRate_WeighScale_Fiber.png", and any other
            // number gives the name without a suffix.
            return "PgPRO_ZeroRate_WeighScale" + ext + ".png"; 
        }

        /// <summary>
        /// selectedItem is the option key of the list entry; null or unknown keys return "".
        /// "summationSlave" and "normCompensation" share the summation level picture.
        /// </summary>
        [DtmFunction("PictureGeneratorProTracSensorSelection")]
        static public string PictureGeneratorProTracSensorSelection(InstanceVariables instData, string selectedItem)
        {
            string pictureName = "";
            // The sub-device number is parsed once and used by the device tables of several keys.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string picSfx = "";
            
            if (selectedItem != null)
            {
                switch (selectedItem)
                {
                    case "xRayAlarm":
                        ProTracFunctions ptf = new ProTracFunctions();
                        // The X-ray alarm picture uses the standard suffix.
                        picSfx = ptf.GetStandardPicExtFromDevType(zalvarenSubDeviceId.DeviceTypeNo);
                        pictureName = "PgPRO_ADJ_XRay" + picSfx + ".png";
                        break;
                    case "vaporCompensation":
                        // Vapor compensation always uses the _MT31 picture, whatever the device.
                        picSfx = "_MT31";
                        pictureName = "PgPRO_APP_VaporComp" + picSfx + ".png";
                        break;
                    case "stdSlave":
                        // An unlisted device leaves picSfx empty, which gives
                        // "PgPRO_Istwertkorrektur_automatisch.png".
                        switch (zalvarenSubDeviceId.DeviceTypeNo)
                        {
                            case "203":
                            case "210":
                                picSfx = "_MT31";
                                break;
                            case "204":
                            case "209":
                            case "197":
                            case "196":
                                picSfx = "_MT32";
                                break;
                            case "202":
                            case "211":
                                picSfx = "_ST31";
                                break;
                            case "200":
                            case "223":
                            case "201":
                            case "222":
                                picSfx = "_FT31";
                                break;
                        }
                        pictureName = "PgPRO_Istwertkorrektur_automatisch" + picSfx + ".png";
                        break;
                    case "summationSlave":
                    case "normCompensation":
                        // Only the fiber device group gets its own summation level picture.
                        switch (zalvarenSubDeviceId.DeviceTypeNo)
                        {
                            case "200":
                            case "223":
                            case "201":
                            case "222":
                                pictureName = "PgPRO_APP_Level_Summ_Fiber.png";
                                break;
                            default:
                                pictureName = "PgPRO_APP_Level_Summ.png";
                                break;
                        }
                        break;
                    case "weighScaleSumSlave":
                        switch (zalvarenSubDeviceId.DeviceTypeNo)
                        {
                            case "200":
                            case "223":
                            case "201":
                            case "222":
                                pictureName = "PgPRO_APP_WeighScale_SummSlave_Fiber.png";
                                break;
                            default:
                                pictureName = "PgPRO_APP_WeighScale_SummSlave.png";
                                break;
                        }
                        break;
                }
            }
            return pictureName;
        }

        /// <summary>
        /// Only density (application 2) uses the device suffix.
        /// </summary>
        [DtmFunction("PictureGeneratorProTracStandardization")]
        static public string PictureGeneratorProTracStandardization(InstanceVariables instData)
        {
            string pictureName = "PgPRO_Istwertkorrektur_Manuell_7xxxx.png";
            string picExt = "";

            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            ProTracFunctions ptf = new ProTracFunctions();

            // Example: application 2 gives "PgPRO_Istwertkorrektur_Density_Manuell" followed by
            // the device's standard suffix and ".png".
            if (instData.GetVariable("ApplicationTypeSel").ValueInt == 2)
            {
                picExt = ptf.GetStandardPicExtFromDevType(zalvarenSubDeviceId.DeviceTypeNo);
                pictureName = "PgPRO_Istwertkorrektur_Density_Manuell" + picExt + ".png";
            }
            else
            {
                pictureName = "PgPRO_Istwertkorrektur_Manuell_7xxxx.png";
            }
            return pictureName;
        }

        /// <summary>
        /// RelayValueSel 2, 3 and 4 share one picture, and other values return "".
        /// </summary>
        [DtmFunction("PictureGeneratorRelaisProTrac")]
        static public string PictureGeneratorRelaisProTrac(InstanceVariables instData)
        {
            string pictureName = "";

            // Example: RelayValueSel 1 gives "PgPRO_StoermeldeRelais_Temp.png".
            switch (instData.GetVariable("RelayValueSel").ValueInt)
            {
                case 0: pictureName = "PgPRO_StoermeldeRelais_Device.png"; break;
                case 1: pictureName = "PgPRO_StoermeldeRelais_Temp.png"; break;
                case 2:
                case 3:
                case 4: 
                    pictureName = "PgPRO_StoermeldeRelais_cts.png"; 
                    break;
            }

            return pictureName;
        }




        #endregion

        #endregion

        //---------------------------------------------------------------

        #region BAR

        [DtmFunction("PictureGeneratorSchleichmengeDIF")]
        static public string PictureGeneratorSchleichmengeDIF(InstanceVariables instData)
        {
            // As with Bar80, LinearisationTypeSel 10 selects the BI picture and every other value
            // keeps the default.
            string pictureName = "PgDF_Schleichmenge.png";
            if (instData != null)
            {
                // Case 3 assigns the same name as the default.
                switch (instData.GetVariable("LinearisationTypeSel").ValueInt)
                {
                    case 3: 
                        pictureName = "PgDF_Schleichmenge.png";
                        break;
                    case 10: 
                        pictureName = "PgDF_Schleichmenge_BI.png";
                        break;
                }
            }
            return pictureName;
        }

        /// <summary>
        /// parameter names the variable that holds the count mode. This method has no DtmFunction
        /// attribute and is reached through the one-line wrappers below. Count modes 0 to 2 are
        /// mapped, and other values keep "leer.bmp".
        /// </summary>
        static public string PictureGeneratorTotalizer(InstanceVariables instData, string parameter)
        {
            string pictureName = "leer.bmp";
            if (instData != null)
            {
                // parameter is passed straight to GetVariable, so the wrappers below decide which
                // variable is read.
                switch (instData.GetVariable(parameter).ValueInt)
                {
                    case 0: 
                        pictureName = "PgBR_Totalize_Absolute_8xxxx.png"; 
                        break;
                    case 1: 
                        pictureName = "PgBR_Totalize_PosNeg_8xxxx.png"; 
                        break;
                    case 2: 
                        pictureName = "PgBR_Totalize_Pos_8xxxx.png"; 
                        break;
                }
            }
            return pictureName;
        }

        /// <summary>
        /// Each wrapper passes a different variable name to the shared count-mode table. Example:
        /// ConfigTotalizer2_CountMode 1 gives "PgBR_Totalize_PosNeg_8xxxx.png" through the second
        /// Bar80 wrapper.
        /// </summary>
        [DtmFunction("PictureGeneratorTotalizerComplete")]
        static public string PictureGeneratorTotalizerComplete(InstanceVariables instData)
        {
            return PictureGeneratorTotalizer(instData, "CountDirectionComplete");
        }

        [DtmFunction("PictureGeneratorTotalizerPart")]
        static public string PictureGeneratorTotalizerPart(InstanceVariables instData)
        {
            return PictureGeneratorTotalizer(instData, "CountDirectionPart");
        }

        [DtmFunction("PictureGeneratorTotalizer1Bar80")]
        static public string PictureGeneratorTotalizer1Bar80(InstanceVariables instData)
        {
            return PictureGeneratorTotalizer(instData, "ConfigTotalizer1_CountMode");
        }

        [DtmFunction("PictureGeneratorTotalizer2Bar80")]
        static public string PictureGeneratorTotalizer2Bar80(InstanceVariables instData)
        {
            return PictureGeneratorTotalizer(instData, "ConfigTotalizer2_CountMode");
        }

        #endregion

        #region dis80

        /// <summary>
        /// Page ids 10001 to 10005 are mapped; other values return "".
        /// </summary>
        [DtmFunction("PictureGeneratorDisplayDis80")]
        static public string PictureGeneratorDisplayDis80(InstanceVariables instData)
        {
            string pictureName ="";

            // Only PlicscomPageIdSel is read; unlike the P3 display, there is no
            // DisplayConfig_PictureSelection lookup here.
            switch (instData.GetVariable("PlicscomPageIdSel").ValueInt)
            {
                case 10002: 
                    pictureName = "PgDIS_DIS_View2.png"; 
                    break;
                case 10001: 
                    pictureName = "PgDIS_DIS_View1.png"; 
                    break;
                case 10003: 
                    pictureName = "PgDIS_DIS_View3.png"; 
                    break;
                case 10004: 
                    pictureName = "PgDIS_DIS_View4.png"; 
                    break;
                case 10005: 
                    pictureName = "PgDIS_DIS_View5.png"; 
                    break;
            }
            return pictureName;
        }

        #endregion

        #region is currently FLEX-, FMCW-, PULS-SPECIFIC
        /// <summary>
        /// The main-output variables are always read first, and "2" replaces both with the channel
        /// 2 variables; any other string uses the main output. LoopCurrentMode 0 gives the
        /// fixed-current picture regardless of the gradient, and gradients outside 0 to 3 keep the
        /// grid picture.
        /// </summary>
        static public string PictureGeneratorStromP3(InstanceVariables instData, string currentOutput)
        {
            string pictureName = "PgXX_Current_Grid.png";
            int currentMode = instData.GetVariable("LoopCurrentMode").ValueInt;
            int currentGradient = instData.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt;
            if (currentOutput == "2")
            {
                currentMode = instData.GetVariable("AnalogChannel2_LoopCurrentMode").ValueInt;
                currentGradient = instData.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").ValueInt;
            }

            // The mode is tested before the gradient, so the gradient has no effect on a fixed
            // current.
            if (currentMode == 0)
            {
                pictureName = "PgXX_Current_Fixed_Grau.png";
            }
            else
            {
                // Example: output "2" with channel 2 mode 1 and gradient 2 gives
                // "PgXX_Current_20_4_20_Grau.png".
                switch (currentGradient)
                {
                    case 0: 
                        pictureName = "PgXX_Current_4_20_Grau.png"; 
                        break;
                    case 1: 
                        pictureName = "PgXX_Current_20_4_Grau.png"; 
                        break;
                    case 2: 
                        pictureName = "PgXX_Current_20_4_20_Grau.png"; 
                        break;
                    case 3: 
                        pictureName = "PgXX_Current_4_20_4_Grau.png"; 
                        break;
                }
            }

            return pictureName;
        }

        // Ausgang Hauptmessgröße 
        [DtmFunction("PictureGeneratorStromBarP3")]
        static public string PictureGeneratorStromBarP3(InstanceVariables instData)
        {
            // The Bar, Flex and FMCW wrappers come in identical pairs: each passes "1" for the
            // main output or "2" for channel 2.
            return PictureGeneratorStromP3(instData, "1");
        }

        [DtmFunction("PictureGeneratorStromAusgang2BarP3")]
        static public string PictureGeneratorStromAusgang2BarP3(InstanceVariables instData)
        {
            return PictureGeneratorStromP3(instData, "2");
        }

        [DtmFunction("PictureGeneratorStromFlexP3")]
        static public string PictureGeneratorStromFlexP3(InstanceVariables instData)
        {
            return PictureGeneratorStromP3(instData, "1");
        }

        [DtmFunction("PictureGeneratorStromAusgang2FlexP3")]
        static public string PictureGeneratorStromAusgang2FlexP3(InstanceVariables instData)
        {
            return PictureGeneratorStromP3(instData, "2");
        }

        [DtmFunction("PictureGeneratorStromFmcw")]
        static public string PictureGeneratorStromFmcw(InstanceVariables instData)
        {
            return PictureGeneratorStromP3(instData, "1");
        }

        [DtmFunction("PictureGeneratorStromAusgang2Fmcw")]
        static public string PictureGeneratorStromAusgang2Fmcw(InstanceVariables instData)
        {
            return PictureGeneratorStromP3(instData, "2");
        }

        /// <summary>
        /// Uses CurrentModeSel as the gradient, and only 0 and 1 are mapped; other values keep the
        /// grid picture.
        /// </summary>
        [DtmFunction("PictureGeneratorStromPulsP3")]
        static public string PictureGeneratorStromPulsP3(InstanceVariables instData)
        {
            string pictureName = "PgXX_Current_Grid.png";
            int currentMode = instData.GetVariable("LoopCurrentMode").ValueInt;
            int currentModeSel = instData.GetVariable("CurrentModeSel").ValueInt;
            if (currentMode == 0)
            {
                pictureName = "PgXX_Current_Fixed_Grau.png";
            }
            else
            {
                // Example: LoopCurrentMode 1 with CurrentModeSel 1 gives
                // "PgXX_Current_20_4_Grau.png".
                switch (currentModeSel)
                {
                    case 0: 
                        pictureName = "PgXX_Current_4_20_Grau.png"; 
                        break;
                    case 1: 
                        pictureName = "PgXX_Current_20_4_Grau.png"; 
                        break;
                }
            }
            return pictureName;
        }

        #endregion

        //---------------------------------------------------------------

        #region BAR & MET

        [DtmFunction("StromAusgang")]
        static public string StromAusgang(InstanceVariables instData, DtmContext context)
        {
            // A non-zero HartAddress returns the fixed-current picture before CurrentModeSel is
            // looked at, and a missing HartAddress counts as zero. Only mode codes 33 to 36, 39
            // and 40 are mapped; any other code returns null.
            string pictureName = null;
            bool hart = false;
            int style = instData.GetVariable("CurrentModeSel").ValueInt;
            // HartAddress is fetched on its own so that a missing variable can be detected before
            // ValueInt is read.
            InstanceVariable var = instData.GetVariable("HartAddress");

            if (var != null)
            {
                hart = var.ValueInt != 0;
            }
            if (hart)
            {
                pictureName = "PgXX_Current_Fixed_Grau.png";
                return pictureName;
            }
            // Example: HartAddress 0 and CurrentModeSel 33 give "PgXX_Current_4_20_Grau.png".
            switch (style)
            {
                case 34: 
                    pictureName = "PgXX_Current_0_20_Grau.png"; 
                    break;
                case 33: 
                    pictureName = "PgXX_Current_4_20_Grau.png"; 
                    break;
                case 35: 
                    pictureName = "PgXX_Current_20_4_Grau.png"; 
                    break;
                case 36: 
                    pictureName = "PgXX_Current_20_0_Grau.png"; 
                    break;
                case 39: 
                    pictureName = "PgXX_Current_20_4_20_Grau.png"; 
                    break;
                case 40: 
                    pictureName = "PgXX_Current_4_20_4_Grau.png"; 
                    break;
                    }

            return pictureName;
        }

        /// <summary>
        /// Values of 128 and above give one fixed name before any device check. Below that the
        /// switch compares ValueStr, so the variable's text must be the plain decimal number, such
        /// as "10". Active application 5 selects the linear or flow variants in the default
        /// branches.
        /// </summary>
        [DtmFunction("LinearisierungBar80")]
        static public string LinearisierungBar80(InstanceVariables instData, DtmContext context)
        {
            InstanceVariable linType = instData.GetVariable("LinearisationTypeSel");

            string pictureName = null;
            // This test uses ValueInt, while the switches below use ValueStr.
            if (linType.ValueInt >= 128)
            {
                pictureName = "PGBR_LIN_5XX8X_KUGELTANK_OHNEDIAGRAMM.PNG";
            }
            else
            {
                // The device flags are computed only for values below 128.
                DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);
                P3BarFunctions bf = new P3BarFunctions();

                bool isELDif = bf.IsElDif(methodArg);
                bool isDif = bf.IsDif(methodArg);

                if (isDif)
                {
                    // Differential devices have cases for "0", "1", "2", "3", "9" and "10".
                    switch (linType.ValueStr)
                    {
                        case "0":           // Linear
                            // For "0", application 5 selects the grey linear picture, and other
                            // applications use the level picture.
                            if (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == 5)
                                {
                                    pictureName = "PgBr_LIN_8xxxx_Linear_Grau.png";
                            }
                            else
                            {
                                pictureName = "PgBr_LIN_8xxxx_Level_Grau.png";   // Das gleiche Bild wird auch in der Applikation verwendet.
                            }
                            break;
                        case "1":           // Liegender Rundtank
                            pictureName = "PgBr_LIN_Level_8xxxx_LiegenderRundtank_Grau.png";
                            break;
                        case "2":           // Kugeltank
                            pictureName = "PgBr_LIN_Level_8xxxx_Kugeltank_Grau.png";
                            break;
                        case "3":           // Rad
                            pictureName = "PgBr_LIN_8xxxx_Rad_Grau.png";   
                            break;
                        case "9":           // Bilinear
                            pictureName = "PgBr_LIN_8xxxx_BiLinear_Grau.png";   
                            break;
                        case "10":          // BiRad
                            pictureName = "PgBr_LIN_8xxxx_BiRad_Grau.png";   
                            break;
                        default :
                            // Unlisted values such as "4" fall here, and application 5 selects the
                            // linear picture without a diagram.
                            if (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == 5)
                            {
                                pictureName = "PgBr_LIN_8xxxx_Linear_OhneDiagramm.png";
                            }
                            else
                            {
                                pictureName = "PgBr_LIN_Level_8xxxx_Kugeltank_OhneDiagramm.png";
                            }
                            break;
                    }
                }
                else
                {
                    // Non-differential devices also have the Venturi, Parshall and V-notch
                    // corrections "5", "6" and "8".
                    switch (linType.ValueStr)
                    {
                        case "0":           // Linear
                            if (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == 5)
                            {
                                pictureName = "PgBr_LIN_8xxxx_Linear_Grau.png";
                            }
                            else
                            {
                                pictureName = "PgBR_LIN_5xx8x_Linear.png";
                            }
                            break;
                        case "1":           // Liegender Rundtank
                            // Shapes "1" and "2" share one picture outside the differential table.
                            pictureName = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
                            break;
                        case "2":           // Kugeltank
                            pictureName = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
                            break;
                        case "3":           // Rad
                            pictureName = "PgBr_LIN_8xxxx_Rad_Grau.png";
                            break;
                        case "5":           // Venturi
                            pictureName = "PgBR_LIN_5xx8x_Venturi_Korrektur.png";
                            break;
                        case "6":           // Parshall
                            pictureName = "PgBR_LIN_5xx8x_Palmer_Korrektur.png";
                            break;
                        case "8":           // V-Notch
                            pictureName = "PgBR_LIN_5xx8x_VNotch_Korrektur.png";
                            break;
                        case "9":           // Bilinear
                            pictureName = "PgBr_LIN_8xxxx_BiLinear_Grau.png";       // ELY-4252, SAF-636
                            break;
                        case "10":          // BiRad
                            pictureName = "PgBr_LIN_8xxxx_BiRad_Grau.png";          // ELY-4252, SAF-636
                            break;
                        default:
                            // Example: a non-differential device without electronic differential
                            // pressure, with value "7" and application 5, gives
                            // "PgBR_LIN_5xx8x_Venturi_Korrektur_OhneDiagramm.png".
                            if (isELDif && instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == 5)
                            {
                                pictureName = "PgBr_LIN_8xxxx_Linear_OhneDiagramm.png";
                            }
                            else if (instData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == 5)
                            {
                                pictureName = "PgBR_LIN_5xx8x_Venturi_Korrektur_OhneDiagramm.png";
                            }
                            else
                            {
                                pictureName = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
                            }
                            break;
                    }
                }
            }


            return pictureName;
        }

        #endregion

        #region FLEX

        /// <summary>
        /// The name is "Pg" + "FX" + "_LIN_" + "3x08x" + "_" + shape. Example: "9" gives
        /// "PgFX_LIN_3x08x_BiLinear.png"; unlisted values such as "4" fall to
        /// "_Kugeltank_OhneDiagramm".
        /// </summary>
        [DtmFunction("LinearisierungFlex80")]
        static public string LinearisierungFlex80(InstanceVariables instData, DtmContext context)
        {
            InstanceVariable linType = instData.GetVariable("LinearisationTypeSel");

            string pictureName = null;
            // Example: a value of 200 gives the upper-case fixed name, whatever the shape table
            // says.
            if (linType.ValueInt >= 128)
            {
                pictureName = "PGFX_LIN_3X08X_KUGELTANK_OHNEDIAGRAMM.PNG";
            }
            else
            {
                // plat and devID are fixed, so every name below 128 is a PgFX 3x08x name.
                string plat = "FX";
                string devID = "3x08x";
                string linDef;

                switch (linType.ValueStr)
                {
                    case "0":           // Linear
                        linDef = "Linear";
                        break;
                    case "1":           // Liegender Rundtank
                        linDef = "LiegenderRundtank";
                        break;
                    case "2":           // Kugeltank
                        linDef = "Kugeltank";
                        break;
                    case "3":           // Rad
                        linDef = "Rad";
                        break;
                    case "5":           // Venturi
                        linDef = "Venturi";
                        break;
                    case "6":           // Parshall
                        linDef = "Palmer";
                        break;
                    case "8":           // V-Notch
                        linDef = "VNotch";
                        break;
                    case "9":           // Bilinear
                        linDef = "BiLinear";
                        break;
                    case "10":          // BiRad
                        linDef = "BiRad";
                        break;
                    default:
                        linDef = "Kugeltank_OhneDiagramm";
                        break;
                }
                // Example: "6" gives "PgFX_LIN_3x08x_Palmer.png".
                pictureName = "Pg" + plat + "_LIN_" + devID + "_" + linDef + ".png";
            }


            return pictureName;
        }

        #endregion

        #region FMCW

        /// <summary>
        /// Solids use model 1x169 with their own shape names, and liquids use 1x164. Example:
        /// liquids with curve "2" gives "PgPS_LIN_1x164_Kugeltank.png". Curve 128 shows
        /// FreiProgrammierbar only when pictureType is "Standard"; other page types get Tabelle_1.
        /// A medium other than 0 or 1 gives "PgPS_LIN_1x169_Linear.png".
        /// </summary>
        [DtmFunction("LinearisierungFmcw")]
        static public string LinearisierungFmcw(InstanceVariables instData, DtmContext context, string pictureType)
        {
            // The curve type comes from LinarizationCurve_CurveType, not from the
            // LinearisationTypeSel variable that the other linearisation generators read.
            InstanceVariable linType = instData.GetVariable("LinarizationCurve_CurveType");
            string platform = "PS";
            string modelNo = "1x169";
            string linDef = "Linear";

            // Solids keep model 1x169, and liquids switch to 1x164 below.
            if (instData.GetVariable("Application_MediumType").ValueInt == 1)
            {
                // Example: solids with curve "12" gives "PgPS_LIN_1x169_quad_pyramide.png".
                switch (linType.ValueStr)
                {
                    case "0": 
                        linDef = "Linear_Grau";
                        break;                          
                    case "11": 
                        linDef = "zyl_konisch";
                        break;
                    case "12": 
                        linDef = "quad_pyramide"; 
                        break;
                    case "13": 
                        linDef = "quad_schraeg"; 
                        break;
                    case "128": 
                         if (pictureType == "Standard")
                         {
                             linDef = "FreiProgrammierbar";
                         }
                         else
                         {
                             linDef = "Tabelle_1";
                         }
                         break;
                    default: 
                        linDef = "Linear_OhneDiagramm"; 
                        break;
                }
            }
            else if (instData.GetVariable("Application_MediumType").ValueInt == 0)
            {
                modelNo = "1x164";
                // Liquid shapes "3", "9" and "10" have no case here and fall to
                // Linear_OhneDiagramm.
                switch (linType.ValueStr)
                {
                    case "0": 
                        linDef = "Linear"; 
                        break;
                    case "1": 
                        linDef = "LiegenderRundtank"; 
                        break;
                    case "2":
                        linDef = "Kugeltank"; 
                        break;
                    case "5": 
                        linDef = "Venturi"; 
                        break;
                    case "6": 
                        linDef = "Palmer"; 
                        break;
                    case "8": 
                        linDef = "VNotch"; 
                        break;
                    case "128": 
                        if (pictureType == "Standard")
                        {
                            linDef = "FreiProgrammierbar";
                        }
                        else
                        {
                            linDef = "Tabelle_1";
                        }
                        break;
                    default: 
                        linDef = "Linear_OhneDiagramm"; 
                        break;
                }
            }
            // platform is always "PS" here, so only the model number and the shape vary.
            return "Pg" + platform + "_LIN_" + modelNo + "_" + linDef + ".png";
        }

        #endregion

        #region is currently PULS-, FLEX-, HART-, MET-, BAR-, PROTRAC-, SMARTXF-SPECIFIC

        /// <summary>
        /// Values of 128 and above give one fixed name per measuring type. Differential devices
        /// with application 0, 1 or 2 use 8xxxx names. Everything else is built as "Pg" +
        /// TypePictureNameKey + "_LIN_" + model + "_" + shape + addInfo, and an unlisted value
        /// keeps "Linear". Example: a P3 flex device on an assistant page with value "2" gives "Pg"
        /// + key + "_LIN_3x08x_Kugeltank_OhneDiagramm.png".
        /// </summary>
        [DtmFunction("Linearisierung")]
        static public string Linearisierung(InstanceVariables instData, DtmContext context, string pictureType)
        {
            string pictureName = "";
            // The measuring type and device number come from the SubDeviceType variable.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            InstanceVariable ap = instData.GetVariable("LinearisationTypeSel");

            string typePictureName = zalvarenSubDeviceId.TypePictureNameKey;
            string modelNo = "1x06x";
            string linDef = "Linear";
            // The upper-case fixed names do not depend on the device number or the page type.
            if (ap.ValueInt >= 128)
            {
                switch (zalvarenSubDeviceId.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        pictureName = "PGPS_LIN_1X164_LINEAR_OHNEDIAGRAMM.PNG";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                        pictureName = "PGSN_LIN_2X06X_KUGELTANK.PNG";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        pictureName = "PGFX_LIN_3X08X_LINEAR_OHNEDIAGRAMM.PNG";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        pictureName = "PGBR_LIN_5XX8X_KUGELTANK.PNG";
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                        pictureName = "PGCL_LIN_6X06X_KUGELTANK.PNG";
                        break;
                    default:
                        pictureName = "PGXX_LIN_UNIVERSELL_KUGELTANK.PNG";
                        break;
                }
            }
            else
            {
                // Differential devices with application 2, 1 or 0 get a full name from linDef
                // alone, so only ".png" is appended.
                if ((zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) &&
                     (instData.GetVariable("ApplicationTypeSel").ValueInt == 2))
                {
                    // Only "0", "3", "9" and "10" have cases for application 2.
                    switch (ap.ValueStr)
                    {
                        case "0": 
                            linDef = "PgBr_Lin_8xxxx_linear"; 
                            break;
                        case "3": 
                            linDef = "PgBr_Lin_8xxxx_Rad"; 
                            break;
                        case "9": 
                            linDef = "PgBr_Lin_8xxxx_BiLinear"; 
                            break;
                        case "10": 
                            linDef = "PgBr_Lin_8xxxx_BiRad"; 
                            break;
                    }
                    pictureName = linDef + ".png"; 
                }
                else if ((zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) &&
                     (instData.GetVariable("ApplicationTypeSel").ValueInt == 1)) //DIFF
                {
                    // linDef is preset to the DIFF picture, so unlisted values give
                    // "PgBr_Lin_8xxxx_DIFF.png".
                    linDef = "PgBr_Lin_8xxxx_DIFF";
                    switch (ap.ValueStr)
                    {
                        case "0": 
                            linDef = "PgBr_LIN_8xxxx_DIFF"; 
                            break;
                        case "1": 
                            linDef = "PgBr_LIN_8xxxx_DIFF_liegenderRundtank"; 
                            break;
                        case "2": 
                            linDef = "PgBr_LIN_8xxxx_DIFF_Kugeltank"; 
                            break;
                    }
                    pictureName = linDef +".png";
                }
                else if ((zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) &&
                     (instData.GetVariable("ApplicationTypeSel").ValueInt == 0))    //LEVEL
                {
                    // Example: application 0 with "2" gives "PgBr_Lin_Level_8xxxx_Kugeltank.png".
                    switch (ap.ValueStr)
                    {
                        case "0": 
                            linDef = "PgBr_Lin_8xxxx_Level"; 
                            break;
                        case "1": 
                            linDef = "PgBr_Lin_Level_8xxxx_LiegenderRundtank"; 
                            break;
                        case "2": 
                            linDef = "PgBr_Lin_Level_8xxxx_Kugeltank"; 
                            break;
                    }
                    pictureName =linDef + ".png";
                }
                else 
                {
                    // addInfo is empty except on P3 flex assistant pages.
                    string addInfo = "";
                    switch (ap.ValueStr)
                    {
                        case "0": 
                            linDef = "Linear"; 
                            break;
                        case "1": 
                            linDef = "LiegenderRundtank"; 
                            break;
                        case "2": 
                            linDef = "Kugeltank"; 
                            break;
                        case "3": 
                            linDef = "Rad"; 
                            break;
                        case "5": 
                            linDef = "Venturi"; 
                            break;
                        case "6": 
                            linDef = "Palmer"; 
                            break;
                        case "8": 
                            linDef = "VNotch"; 
                            break;
                        case "9": 
                            linDef = "BiLinear"; 
                            break;
                        case "10": 
                            linDef = "BiRad"; 
                            break;
                    }
                    // Measuring types without a case keep the model number "1x06x".
                    switch (zalvarenSubDeviceId.MeasType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.puls:
                            modelNo = "1x06x"; 
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.son:
                            modelNo = "2x06x"; 
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.flex:

                            if (zalvarenSubDeviceId.Plattform == "P3")
                            {
                                modelNo = "3x08x"; 
                                if (pictureType == "Assistant")
                                {
                                    addInfo = "_OhneDiagramm";
                                }
                            }
                            else
                            {
                                modelNo = "3x06x"; 
                            }
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                        case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                // Device "150" replaces 5x06x, and "66" and "67" may replace it
                                // below.
                                modelNo = "5x06x"; 
                            if (zalvarenSubDeviceId.DeviceTypeNo == "150")  //Arbeichbereich []
                            {
                                modelNo = "5x150"; 
                            }
                            // Device types "66" and "67" have 5x066 pictures only for Linear,
                            // LiegenderRundtank and Kugeltank, so this test relies on linDef
                            // having been set above; other shapes keep 5x06x. Device "150" uses
                            // 5x150 for every shape.
                            if (zalvarenSubDeviceId.DeviceTypeNo == "66" || zalvarenSubDeviceId.DeviceTypeNo == "67") //Arbeitsbereich abhängig von Gerätetype
                            {
                                if (linDef == "Linear" || linDef=="LiegenderRundtank" || linDef == "Kugeltank")
                                {
                                    // ELY-5194: neue Bilder für GA/P/M/E und GB/Q/N/F
                                    modelNo = "5x066";
                                }
                            }
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            modelNo = "8xxxx"; 
                            break;
                        case ZalvarenSubDeviceId.MeasuringTypes.cap:
                            modelNo = "6x06x"; 
                            break;
                    }
                    // Example: a non-P3 flex device with "5" gives "Pg" + key +
                    // "_LIN_3x06x_Venturi.png".
                    pictureName = "Pg" + typePictureName + "_LIN_" + modelNo + "_" + linDef + addInfo +".png"; 
                }
            }
            return pictureName;
        }
        #endregion

        #region P3

        /// <summary>
        /// PmContinous 2 selects the Combi picture; 0, 1 and any other value keep the default.
        /// </summary>
        [DtmFunction("PictureGeneratorPowerManagement")]
        static public string PictureGeneratorPowerManagement(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPMOBILE2_PowerManagement.png"; 
            // Example: PmContinous 2 gives "PgPMOBILE2_PowerManagementCombi.png".
            switch (instData.GetVariable("PmContinous").ValueInt)
            {
                case 0: 
                    pictureName = "PgPMOBILE2_PowerManagement.png"; 
                    break;
                case 1: 
                    pictureName = "PgPMOBILE2_PowerManagement.png"; 
                    break;
                case 2: 
                    pictureName = "PgPMOBILE2_PowerManagementCombi.png"; 
                    break;
            }

            return pictureName;
        }

        #endregion

        #region METV2

        /// <summary>
        /// Returns "" unless the namespace's function set is a MetV2Functions. Application type 10,
        /// the pump station in the selector above, picks the pump-station pictures; every other
        /// type picks the tank pictures. Modes 14 and 16 give the same pictures, and so do 15 and
        /// 17, where IsAbPumpWeatherGroup chooses the HiHi or weather-pump variant. Unlisted modes
        /// return "".
        /// </summary>
        [DtmFunction("PictureGeneratorMetV2AssiOutputsRelayAssi")]
        static public string PictureGeneratorMetV2AssiOutputsRelayAssi(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            // The as cast gives null for any other function set, which ends the method with ""
            // before any variable is read.
            var metV2Functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetV2Functions;
            if (metV2Functions == null)
            {
               return ""; 
            }

            //light check of application type is sufficient since other measurements should not use this picture
            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null, blockNo);

            // Relay modes without a case return "".
            string pictureName = "";

            // AB Block
            int sourceBlock = methodArg.Variables.GetVariable("AbSourceBlock", "AB", blockNo).ValueInt;
            // The FB application type is read from the block that AbSourceBlock of this AB block
            // points to, not from blockNo itself.
            int appType = methodArg.Variables.GetVariable("FbApplicationType", "FB", sourceBlock).ValueInt;

            // The relay mode comes from AB block blockNo, while appType came from the FB block
            // that block points to.
            switch (methodArg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", blockNo).ValueInt)
            {
                case 0: 
                    // Mode 0 gives leer.bmp instead of an empty name.
                    pictureName = "leer.bmp"; 
                    break;
                case 2: 
                    pictureName = "M-REL-Drp.png"; 
                    break;
                case 12: 
                    pictureName = "M-REL-FlowPulse.png"; 
                    break;
                case 1: 
                    pictureName = "M-REL-Ovp.png"; 
                    break;
                case 13: 
                    pictureName = "M-REL-ProbePulse.png"; 
                    break;
                case 14: 
                {
                    if (appType == 10)
                    {
                        pictureName = "M-MET-Ass-Pump-fuellen-2.png";
                    }
                    else
                    {
                        pictureName = "M-MET-Ass-Pump-Tank-fuellen-2.png";
                    }
                    break;               
                }
                case 15: 
                {
                    // IsAbPumpWeatherGroup receives the argument that carries blockNo.
                    if (metV2Functions.IsAbPumpWeatherGroup(methodArg))
                    {
                        if (appType == 10)
                        {
                            pictureName = "M-MET-Ass-Pump-HiHi.png";
                        }
                        else
                        {
                            pictureName = "Assistent-09-07-Pumpensteuerung-Schoenwetterpumpe.png";
                        }
                    }
                    else
                    {
                        if (appType == 10)
                        {
                            pictureName = "M-MET-Ass-Pump-leeren-2.png";
                        }
                        else
                        {
                            pictureName = "M-MET-Ass-Pump-Tank-leeren-2.png";
                        }
                    }
                    break;
                }
                case 16: 
                {                        
                    // Example: AbRelaisModeLocalSel 16 with a source block whose application type
                    // is 10 gives "M-MET-Ass-Pump-fuellen-2.png".
                    if (appType == 10)
                    {
                        pictureName = "M-MET-Ass-Pump-fuellen-2.png";
                    }
                    else
                    {
                        pictureName = "M-MET-Ass-Pump-Tank-fuellen-2.png";
                    }
                    break;
                }
                case 17: 
                {
                    if (metV2Functions.IsAbPumpWeatherGroup(methodArg))
                    {
                        if (appType == 10)
                        {
                            pictureName = "M-MET-Ass-Pump-HiHi.png";
                        }
                        else
                        {
                            pictureName = "Assistent-09-07-Pumpensteuerung-Schoenwetterpumpe.png";
                        }
                    }
                    else
                    {
                        if (appType == 10)
                        {
                            pictureName = "M-MET-Ass-Pump-leeren-2.png";
                        }
                        else
                        {
                            pictureName = "M-MET-Ass-Pump-Tank-leeren-2.png";
                        }
                    }
                    break;
                }
                case 6: 
                    pictureName = "M-REL-TendF.png"; 
                    break;
                case 5: 
                    pictureName = "M-REL-TendR.png"; 
                    break;
                case 4: 
                    pictureName = "M-REL-WinOff.png"; 
                    break;
                case 3: 
                    pictureName = "M-REL-WinOn.png"; 
                    break;
            }

            return pictureName;
        }

        /// <summary>
        /// These aliases let several page ids reach the same relay picture logic.
        /// </summary>
        [DtmFunction("PictureGeneratorMetV2AssiOutputsRelayMonitoring")]
        static public string PictureGeneratorMetV2AssiOutputsRelayMonitoring(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            // Forwards all four arguments unchanged.
            return PictureGeneratorMetV2AssiOutputsRelayAssi(instData, context, imageType, blockNo);
        }

        [DtmFunction("PictureGeneratorMetV2AssiOutputsRelaySwitchingPointAssi")]
        static public string PictureGeneratorMetV2AssiOutputsRelaySwitchingPointAssi(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            // Forwards all four arguments unchanged.
            return PictureGeneratorMetV2AssiOutputsRelayAssi(instData, context, imageType, blockNo);
        }

        [DtmFunction("PictureGeneratorMetV2AssiOutputsRelayPumpWeatherPoint")]
        static public string PictureGeneratorMetV2AssiOutputsRelayPumpWeatherPoint(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            // Forwards all four arguments unchanged.
            return PictureGeneratorMetV2AssiOutputsRelayAssi(instData, context, imageType, blockNo);
        }

        #endregion

        /// <summary>
        /// Reads the current mode of AB block blockNo. Codes 12 and 13 reuse the relay pulse
        /// pictures, and unlisted codes return "".
        /// </summary>
        static public string PictureGeneratorStromMetV2(InstanceVariables instData, DtmContext context, string imageType, int blockNo)
        {
            string pictureName = "";
            // Example: blockNo 2 with AbCurrentModeSel 36 gives "M-Current_20_0.png".
            switch (instData.GetVariable("AbCurrentModeSel", "AB", blockNo).ValueInt)
            {
                case 34: 
                    pictureName = "M-Current_0_20.png"; 
                    break;
                case 33: 
                    pictureName = "M-Current_4_20.png"; 
                    break;
                case 35: 
                    pictureName = "M-Current_20_4.png"; 
                    break;
                case 36: 
                    pictureName = "M-Current_20_0.png";
                    break;
                case 12: 
                    pictureName = "M-REL-FlowPulse.png"; 
                    break;
                case 13: 
                    pictureName = "M-REL-ProbePulse.png"; 
                    break;
            }
            return pictureName;
        }

        #region PULS2x

        /// <summary>
        /// Across the Puls2x page generators, sub-devices "111" and "121" share the PSC11 pictures,
        /// which are also the default for unlisted sub-device numbers.
        /// </summary>
        [DtmFunction("Puls2x: Bild für Seite Statussignale")]
        static public string PictureGeneratorStateSignalsPuls2x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPSC11_StateSignals.png";
            // The sub-device number comes from the SubDeviceType variable.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string subDeviceNumber = zalvarenSubDeviceId.DeviceTypeNo;
            // Example: "120" gives "PgPS21_StateSignals.png".
            switch (subDeviceNumber)
            {
                case "110": 
                    pictureName = "PgPS11_StateSignals.png"; 
                    break;
                case "111": 
                    pictureName = "PgPSC11_StateSignals.png"; 
                    break;
                case "120": 
                    pictureName = "PgPS21_StateSignals.png"; 
                    break;
                case "121": 
                    pictureName = "PgPSC11_StateSignals.png"; 
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// Same sub-device mapping as the state signals page, with ADJ pictures.
        /// </summary>
        [DtmFunction("Puls2x: Bild für Seite Abgleich")]
        static public string PictureGeneratorAdjPuls2x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPSC11_ADJ.png";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string subDeviceNumber = zalvarenSubDeviceId.DeviceTypeNo;
            switch (subDeviceNumber)
            {
                case "110": 
                    pictureName = "PgPS11_ADJ.png"; 
                    break;
                case "111": 
                    pictureName = "PgPSC11_ADJ.png"; 
                    break;
                case "120": 
                    pictureName = "PgPS21_ADJ.png"; 
                    break;
                case "121": 
                    pictureName = "PgPSC11_ADJ.png"; 
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// GetPictureName finds generators by method name, so the descriptive DtmFunction text
        /// plays no part in that lookup.
        /// </summary>
        [DtmFunction("Puls2x: Bild für allgemeine Seiten ")]
        static public string PictureGeneratorDevicePuls2x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPSC11_GS.png";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string subDeviceNumber = zalvarenSubDeviceId.DeviceTypeNo;
            switch (subDeviceNumber)
            {
                case "110": 
                    pictureName = "PgPS11_GS.png"; 
                    break;
                case "111": 
                    pictureName = "PgPSC11_GS.png"; 
                    break;
                case "120": 
                    pictureName = "PgPS21_GS.png"; 
                    break;
                case "121": 
                    pictureName = "PgPSC11_GS.png"; 
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// The units page reuses the GS pictures of the general pages.
        /// </summary>
        [DtmFunction("Puls2x: Bild für Seite Einheiten")]
        static public string PictureGeneratorUnitsPuls2x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPSC11_GS.png";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string subDeviceNumber = zalvarenSubDeviceId.DeviceTypeNo;
            switch (subDeviceNumber)
            {
                case "110": 
                    pictureName = "PgPS11_GS.png"; 
                    break;
                case "111": 
                    pictureName = "PgPSC11_GS.png"; 
                    break;
                case "120": 
                    pictureName = "PgPS21_GS.png";  
                    break;
                case "121": 
                    pictureName = "PgPSC11_GS.png";
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// Also called by PictureGeneratorLockUnlock for fmcwV2 devices and by
        /// PictureGeneratorAuthentification for Puls2x devices.
        /// </summary>
        [DtmFunction("Puls2x: Bild für Seite Zugriffschutz")]
        static public string PictureGeneratorPinPuls2x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPSC11_Pin.png";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string subDeviceNumber = zalvarenSubDeviceId.DeviceTypeNo;
            switch (subDeviceNumber)
            {
                case "110": 
                    pictureName = "PgPS11_Pin.png"; 
                    break;
                case "111": 
                    pictureName = "PgPSC11_Pin.png"; 
                    break;
                case "120": 
                    pictureName = "PgPS21_Pin.png"; 
                    break;
                case "121": 
                    pictureName = "PgPSC11_Pin.png"; 
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// Same mapping with the Hart pictures.
        /// </summary>
        [DtmFunction("Puls2x: Bild für Seite HART Variablen")]
        static public string PictureGeneratorHartVarPuls2x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPSC11_Hart.png";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string subDeviceNumber = zalvarenSubDeviceId.DeviceTypeNo;
            switch (subDeviceNumber)
            {
                case "110": 
                    pictureName = "PgPS11_Hart.png"; 
                    break;
                case "111": 
                    pictureName = "PgPSC11_Hart.png"; 
                    break;
                case "120": 
                    pictureName = "PgPS21_Hart.png"; 
                    break;
                case "121": 
                    pictureName = "PgPSC11_Hart.png"; 
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// Same mapping with the Reset pictures.
        /// </summary>
        [DtmFunction("Puls2x: Bild für Seite Reset")]
        static public string PictureGeneratorResetPuls2x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPSC11_Reset.png";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string subDeviceNumber = zalvarenSubDeviceId.DeviceTypeNo;
            switch (subDeviceNumber)
            {
                case "110": 
                    pictureName = "PgPS11_Reset.png"; 
                    break;
                case "111": 
                    pictureName = "PgPSC11_Reset.png"; 
                    break;
                case "120": 
                    pictureName = "PgPS21_Reset.png"; 
                    break;
                case "121": 
                    pictureName = "PgPSC11_Reset.png"; 
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// Same mapping with the Info pictures.
        /// </summary>
        [DtmFunction("Puls2x: Bild für Seite Info")]
        static public string PictureGeneratorInfoPuls2x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPSC11_Info.png";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string subDeviceNumber = zalvarenSubDeviceId.DeviceTypeNo;
            switch (subDeviceNumber)
            {
                case "110": 
                    pictureName = "PgPS11_Info.png"; 
                    break;
                case "111": 
                    pictureName = "PgPSC11_Info.png"; 
                    break;
                case "120": 
                    pictureName = "PgPS21_Info.png"; 
                    break;
                case "121": 
                    pictureName = "PgPSC11_Info.png"; 
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// Same mapping with the STSIG pictures.
        /// </summary>
        [DtmFunction("Puls2x: Bild für Seite Störsignalausblendung")]
        static public string PictureGeneratorFalseSignalPuls2x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "PgPSC11_STSIG.png";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(instData.GetVariable("SubDeviceType").ValueStr);
            string subDeviceNumber = zalvarenSubDeviceId.DeviceTypeNo;
            switch (subDeviceNumber)
            {
                case "110": 
                    pictureName = "PgPS11_STSIG.png"; 
                    break;
                case "111": 
                    pictureName = "PgPSC11_STSIG.png"; 
                    break;
                case "120": 
                    pictureName = "PgPS21_STSIG.png"; 
                    break;
                case "121": 
                    pictureName = "PgPSC11_STSIG.png"; 
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// Ignores the incoming generatorId and always uses "Linearisierung" as the picture info
        /// id; at 14 characters it is used as it stands. The base name is "", so the content comes
        /// from the overlay. With eight parameters, GetPictureName creates the overlay list and the
        /// label holder for this call.
        /// </summary>
        [DtmFunction("Puls2x: Bild für Seite Linearisierung")]
        static public string LinearisierungPuls2x(InstanceVariables instData, DtmContext context, string imageType, int blockNo, List<string> overlay, string generatorId, PictureLabelInfos overlayLabels, bool assistantMode)
        {
            // imageType, blockNo, overlay, overlayLabels and assistantMode pass through unchanged.
            return PictureOverlayGenerator(instData, context, imageType, blockNo, overlay, "Linearisierung", overlayLabels, assistantMode);
        }
        #endregion

        #region BAR1x

        /// <summary>
        /// Across the Bar1x page generators, DisplayVisible selects the BR3x picture; otherwise the
        /// BR2x picture is used, or BR1x for access protection.
        /// </summary>
        [DtmFunction("Bar1x: Bild für Seite Offsetkorrektur")]
        static public string PictureGeneratorSensorMountingBar1x(InstanceVariables instData, DtmContext context)
        {
            // The argument is built only for DisplayVisible.
            DtmMethodArgument method = new DtmMethodArgument(instData, context, null);
            P3Bar1xFunctions bf = new P3Bar1xFunctions();
            string pictureName = "PgBR2x_Lagekorrektur_5x11x.png";

            // DisplayVisible is the only input; no variable is read here directly.
            bool visible = bf.DisplayVisible(method);
            if (visible)
            {
                pictureName = "PgBR3x_Lagekorrektur_5x11x.png";
            }
            else
            {
                pictureName = "PgBR2x_Lagekorrektur_5x11x.png";
            }


            return pictureName;
        }

        /// <summary>
        /// Same rule for the measurement loop name picture.
        /// </summary>
        [DtmFunction("Bar1x: Bild für allgemeine Seiten")]
        static public string PictureGeneratorDeviceBar1x(InstanceVariables instData, DtmContext context)
        {
            DtmMethodArgument method = new DtmMethodArgument(instData, context, null);
            P3Bar1xFunctions bf = new P3Bar1xFunctions();
            string pictureName = "PgBR2x_MeasurementLoopName_5x11x.png";

            bool visible = bf.DisplayVisible(method);
            if (visible)
            {
                pictureName = "PgBR3x_MeasurementLoopName_5x11x.png";
            }
            else
            {
                pictureName = "PgBR2x_MeasurementLoopName_5x11x.png";
            }


            return pictureName;
        }

        /// <summary>
        /// Same rule for the Reset picture.
        /// </summary>
        [DtmFunction("Bar1x: Bild für Seite Reset")]
        static public string PictureGeneratorResetBar1x(InstanceVariables instData, DtmContext context)
        {
            DtmMethodArgument method = new DtmMethodArgument(instData, context, null);
            P3Bar1xFunctions bf = new P3Bar1xFunctions();
            string pictureName = "PgBR2x_Reset_5x11x.png";

            bool visible = bf.DisplayVisible(method);
            if (visible)
            {
                pictureName = "PgBR3x_Reset_5x11x.png";
            }
            else
            {
                pictureName = "PgBR2x_Reset_5x11x.png";
            }


            return pictureName;
        }

        /// <summary>
        /// Same rule for the Info picture.
        /// </summary>
        [DtmFunction("Bar1x: Bild für Seite Info")]
        static public string PictureGeneratorInfoBar1x(InstanceVariables instData, DtmContext context)
        {
            DtmMethodArgument method = new DtmMethodArgument(instData, context, null);
            P3Bar1xFunctions bf = new P3Bar1xFunctions();
            string pictureName ="PgBR2x_Info_5x11x.png";


            bool visible = bf.DisplayVisible(method);
            if (visible)
            {
                pictureName = "PgBR3x_Info_5x11x.png";
            }
            else
            {
                pictureName = "PgBR2x_Info_5x11x.png";
            }
               
            
            return pictureName;
        }

        /// <summary>
        /// Same rule for the Service picture.
        /// </summary>
        [DtmFunction("Bar1x: Bild für Seite Service")]
        static public string PictureGeneratorServiceBar1x(InstanceVariables instData, DtmContext context)
        {
            DtmMethodArgument method = new DtmMethodArgument(instData, context, null);
            P3Bar1xFunctions bf = new P3Bar1xFunctions();
            string pictureName = "PgBR2x_Service_5x11x.png";


            bool visible = bf.DisplayVisible(method);
            if (visible)
            {
                pictureName = "PgBR3x_Service_5x11x.png";
            }
            else
            {
                pictureName = "PgBR2x_Service_5x11x.png";
            }


            return pictureName;
        }

        /// <summary>
        /// Same rule, but the fallback is the BR1x picture.
        /// </summary>
        [DtmFunction("Bar1x: Bild für Seite Zugriffschutz")]
        static public string PictureGeneratorPinBar1x(InstanceVariables instData, DtmContext context)
        {
            DtmMethodArgument method = new DtmMethodArgument(instData, context, null);
            P3Bar1xFunctions bf = new P3Bar1xFunctions();
            string pictureName = "PgBR1x_AccessProtection_5x11x.png";


            bool visible = bf.DisplayVisible(method);
            if (visible)
            {
                pictureName = "PgBR3x_AccessProtection_5x11x.png";
            }
            else
            {
                pictureName = "PgBR1x_AccessProtection_5x11x.png";
            }


            return pictureName;
        }     

        /// <summary>
        /// The three-wire version always gets View4 for the listed page ids, and unlisted ids
        /// return "".
        /// </summary>
        [DtmFunction("Bar1x: Bild für Seite Display")]
        static public string PictureGeneratorDisplayBar1x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "";
            P3Bar1xFunctions bf = new P3Bar1xFunctions();
            DtmMethodArgument method = new DtmMethodArgument(instData, context, null);
            // The three-wire check is made once, before the switch.
            bool w3 = bf.IsThreeWireVersion(method);
            
            // Example: without the three-wire version, 10002 gives View2.
            switch (instData.GetVariable("DisplayConfig_PictureSelection").ValueInt)
            {
                case 10002:
                    if (w3)
                    {
                        pictureName = "PgBR3x_DIS_View4.png";
                    }
                    else
                    {
                        pictureName = "PgBR3x_DIS_View2.png";
                    }
                    break;
                case 10001:
                    if (w3)
                    {
                        pictureName = "PgBR3x_DIS_View4.png";
                    }
                    else
                    {
                        pictureName = "PgBR3x_DIS_View1.png";
                    }
                    break;
                case 10003: 
                    if (w3)
                    {
                        pictureName = "PgBR3x_DIS_View4.png";
                    }
                    else
                    {
                        pictureName = "PgBR3x_DIS_View3.png";
                    }
                    break;
            }
            return pictureName;
        }

        /// <summary>
        /// Outputs "0" and "1" both read the switch 1 settings; only "2" reads switch 2. This name
        /// is overloaded, which affects the reflection lookup in GetPictureName.
        /// </summary>
        [DtmFunction("Bar1x: Bild für Seite Ausgang")]
        static public string PictureGeneratorSwitchingOutputBar1x(InstanceVariables instData)
        {
            // "0" takes the same path as "1", so this wrapper and the next produce the same
            // picture.
            return PictureGeneratorSwitchingOutputBar1x(instData, "0");
        }

        [DtmFunction("Bar1x: Bild für Seite Ausgang")]
        static public string PictureGeneratorSwitchingOutput1Bar1x(InstanceVariables instData)
        {
            return PictureGeneratorSwitchingOutputBar1x(instData, "1");
        }

        /// <summary>
        /// Output 2 reads VDMAOutputMode2_mode and the switch 2 delays.
        /// </summary>
        [DtmFunction("Bar1x: Bild für Seite Ausgang")]
        static public string PictureGeneratorSwitchingOutput2Bar1x(InstanceVariables instData)
        {
            return PictureGeneratorSwitchingOutputBar1x(instData, "2");
        }

        /// <summary>
        /// Modes 0 and 1 are hysteresis and use the HNx delay variables; modes 2 and 3 are window
        /// and use the FNx delays. The two-character code records whether the on-delay (first
        /// character) and the off-delay (second character) are above 0. Example: on-delay 2 and
        /// off-delay 0 give "10", which selects Window2 or Hysterese2; "01" selects picture 4 and
        /// "11" picture 3. Any mode outside 0 to 3 returns "".
        /// </summary>
        [DtmFunction("Bar1x: Bild für Seite Ausgang")]
        static public string PictureGeneratorSwitchingOutputBar1x(InstanceVariables instData, string switchingOutput)
        {
            string pictureName = "";
            string mode = "";
            string onDelayVariable = "";
            string offDelayVariable = "";

            // Name der Verzögerungszeitvariblen abhängig vom Ausgang und der Hystere-Funktion ermitteln
            if (switchingOutput == "0" || switchingOutput == "1")
            {
                mode = "VDMAOutputMode1_mode";
                // Mode 0 or 1 takes the HNx delays; every other value, not only 2 and 3, takes
                // FNx.
                int modeSel = instData.GetVariable(mode).ValueInt;
                if (modeSel == 0 || modeSel == 1)
                {
                    onDelayVariable = "ConfigurationSwitch1_HNx_OnDelayTime_s";
                    offDelayVariable = "ConfigurationSwitch1_HNx_OffDelayTime_s";
                }
                else
                {
                    onDelayVariable = "ConfigurationSwitch1_FNx_OnDelayTime_s";
                    offDelayVariable = "ConfigurationSwitch1_FNx_OffDelayTime_s";
                }
            }
            else if (switchingOutput == "2")
            {
                mode = "VDMAOutputMode2_mode";
                int modeSel = instData.GetVariable(mode).ValueInt;
                if (modeSel == 0 || modeSel == 1)
                {
                    onDelayVariable = "ConfigurationSwitch2_HNx_OnDelayTime_s";
                    offDelayVariable = "ConfigurationSwitch2_HNx_OffDelayTime_s";
                }
                else
                {
                    onDelayVariable = "ConfigurationSwitch2_FNx_OnDelayTime_s";
                    offDelayVariable = "ConfigurationSwitch2_FNx_OffDelayTime_s";
                }
            }


            string pictureNo = "";
            // Delays are compared through ValueInt, so 0 or below counts as no delay.
            if (instData.GetVariable(onDelayVariable).ValueInt > 0)
            {
                pictureNo = pictureNo + "1";
            }
            else
            {
                pictureNo = pictureNo + "0";
            }
            if (instData.GetVariable(offDelayVariable).ValueInt > 0)
            {
                pictureNo = pictureNo + "1";
            }
            else
            {
                pictureNo = pictureNo + "0";
            }

            // Bildname mit der Modus- und Verzögerungsinformation  erstellen abhängig von den Verzögerungszeiten
            int modeVal = instData.GetVariable(mode).ValueInt;
            if (modeVal == 2 || modeVal == 3)
            {
                switch (pictureNo)
                {
                case "00":
                        pictureName = "PgBR1x_Schaltausgang_Window1.png";
                        break;
                    case "10": 
                        pictureName = "PgBR1x_Schaltausgang_Window2.png";
                        break;
                    case "01": 
                        pictureName = "PgBR1x_Schaltausgang_Window4.png";
                        break;
                    case "11": 
                        pictureName = "PgBR1x_Schaltausgang_Window3.png";
                        break;
                }
            }
            else if (modeVal == 0 || modeVal == 1)
                {
                    switch (pictureNo)
                    {
                    case "00":
                            pictureName = "PgBR1x_Schaltausgang_Hysterese1.png";
                            break;
                        case "10": 
                            pictureName = "PgBR1x_Schaltausgang_Hysterese2.png";
                            break;
                        case "01": 
                            pictureName = "PgBR1x_Schaltausgang_Hysterese4.png";
                            break;
                        case "11": 
                            pictureName = "PgBR1x_Schaltausgang_Hysterese3.png";
                            break;
                    }
            }
            return pictureName;
        }

        #endregion

        #region POINT2x

        /// <summary>
        /// Applications 0 to 4 are mapped; other values return "".
        /// </summary>
        [DtmFunction("Point2x: Bild für Seite Anwendung u. Medium")]
        static public string PictureGeneratorApplicationPoint2x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "";
            // Example: 2 gives the DryRun picture.
            switch (instData.GetVariable("ApplicationImpedanceMeasure_Application").ValueInt)
            {
                case 0: pictureName = "PgPOINT_APP_LimitLevelDetection_MinMax_2x.png"; break;
                case 1: pictureName = "PgPOINT_APP_LimitLevelDetection_Overfill_2x.png"; break;
                case 2: pictureName = "PgPOINT_APP_LimitLevelDetection_DryRun_2x.png"; break;
                case 3: pictureName = "PgPOINT_APP_MediumDifferentiationInterfaceDetection__2x.png"; break;
                case 4: pictureName = "PgPOINT_APP_FoamDetection_2x.png"; break;
            }

            return pictureName;
        }

        /// <summary>
        /// Gradient 0 or 1 is combined with error mode 0 or any other value; other gradients return
        /// "".
        /// </summary>
        [DtmFunction("Point2x: Bild für Seite Stromausgang")]
        static public string PictureGeneratorCurrentOutputPoint2x(InstanceVariables instData, DtmContext context)
        {
            string pictureName = "";
            // The error mode is read once and only compared with 0.
            int errorMode = instData.GetVariable("ConfigurationCurrentOutput_ErrorCurrentType").ValueInt;


            // Example: gradient 1 with error mode 2 gives "PgXX_16-8-21.png".
            switch (instData.GetVariable("ConfigurationCurrentOutput_GradientType").ValueInt)
            {
                case 0: //0,INAUSGANG_GEFALLEND
                    if (errorMode == 0)
                    {
                        // |Fehlerstrom
                        pictureName = "PgXX_8-16-38.png";
                    }
                    else
                    {
                        // Fehlerstrom|
                        pictureName = "PgXX_8-16-21.png";
                    }
                    break;
                case 1: //1,INAUSGANG_STEIGEND
                    if (errorMode == 0)
                    {
                        // |Fehlerstrom
                        pictureName = "PgXX_16-8-38.png";
                    }
                    else
                    {
                        // Fehlerstrom|
                        pictureName = "PgXX_16-8-21.png";
                    }
                    break;
            }
            return pictureName;
        }
        #endregion

        /// <summary>
        /// LoopCurrentMode 0 gives the fixed picture. Otherwise gradient 0 rises and 1 falls, and
        /// other gradients return "".
        /// </summary>
        [DtmFunction("Puls2x: Bild für Seite Stromausgang")]
        static public string PictureGeneratorStromFmcwV2(InstanceVariables instData, DtmContext context)
        {
            const string FixedString = "PGXX_CURRENT_FIXED.PNG";
            const string GradientUp = "PGXX_CURRENT_4_20.PNG";
            const string GradientDown   = "PGXX_CURRENT_20_4.PNG";
            string result = "";
            // The gradient is read only when LoopCurrentMode is not 0.
            int loopCurrentMode = instData.GetVariable("LoopCurrentMode").ValueInt;
            if (loopCurrentMode != 0)
            {
                // This gradient variable name includes Configuration1, unlike
                // MainCurrentOutput_Configuration_GradientType in the P3 helper.
                int mainCurrentGradient = instData.GetVariable("MainCurrentOutput_Configuration1_GradientType").ValueInt;
                switch (mainCurrentGradient)
                {
                    case 0:
                        result = GradientUp;
                        break;
                    case 1:
                        result = GradientDown;
                        break;
                }
            }
            else
            {
                result = FixedString;
            }
            return result;
        }

        #region PGCALC
        /// <summary>
        /// Vessel type 2 with an inclination above 0 gives the inclined picture, while 0 or a
        /// negative angle gives the non-inclined one. Other vessel types keep the default.
        /// </summary>
        [DtmFunction("PictureGeneratorLinCalcFadingOut")]
        static public string PictureGeneratorLinCalcFadingOut(InstanceVariables instData, DtmContext context)
        {
            string pictureName = String.Empty;
            pictureName = "TankAbglSt.png";
            // The inclination is consulted only for vessel type 2.
            if (instData.GetVariable("LinAssist_VesselType").ValueInt == 2)
            {
                // ValueDbl is compared with 0, so an angle of 0.1 already selects the inclined
                // picture.
                if (instData.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl > 0)
                {
                    pictureName = "PgXX_Inclined_Fading_out_range_Assi_.png";
                }
                else
                {
                    pictureName = "PgXX_NotInclined_Fading_out_range_Assi.png";
                }
            }
            return pictureName;
        }

        /// <summary>
        /// Type tests run in order, so the first match wins. A standing tank with OptionHeight 0
        /// gets tankCSt2, and a null or unknown tank gets tankCSt.
        /// </summary>
        [DtmFunction("PictureGeneratorLinCalcCenter")]
        static public string PictureGeneratorLinCalcCenter(InstanceVariables instData, DtmContext context)
        {
            // The tank definition is built from the variables on each call, and its runtime type
            // selects the picture.
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(instData, false, context);

            string pictureName = String.Empty;

            if (tank is TankDefinitionLy)
            {
                pictureName = "tankCLy.png";
            }
            else if (tank is TankDefinitionSphere)
            {
                pictureName = "spherical.png";
            }
            else if (tank is TankDefinitionSt)
            {
                // The as cast cannot give null here, because the is test just matched.
                if ((tank as TankDefinitionSt).OptionHeight == 0)
                {
                    pictureName = "tankCSt2.png";
                }
                else
                {
                    pictureName = "tankCSt.png";
                }
            }
            else
            {
                pictureName = "tankCSt.png";
            }
            return pictureName;
        }

        /// <summary>
        /// Expects a standing (St) or lying (Ly) tank definition. The cap name is followed by
        /// "Top.png" for standing tanks and "top.png" for others. Example: a lying tank with a cone
        /// top gives "conetop.png", and a standing tank with a flat top gives "flatTop.png".
        /// </summary>
        [DtmFunction("PictureGeneratorLinCalcUpperEnd")]
        static public string PictureGeneratorLinCalcUpperEnd(InstanceVariables instData, DtmContext context)
        {
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(instData, false, context);

            string pictureName = String.Empty;

            TankEnd.CapType capType;
            // For a TankDefinitionSt the top cap of the standing tank is used.
            if (tank is TankDefinitionSt)
            {
                capType = (tank as TankDefinitionSt).top.Bodentyp;
            }
            else
            {
                capType = (tank as TankDefinitionLy).top.Bodentyp;
            }

            // Dkloepper, Dkorb and D6608 share the kloepper stem.
            switch (capType)
            {
                case TankEnd.CapType.Dkloepper:
                case TankEnd.CapType.Dkorb:
                case TankEnd.CapType.D6608:
                    pictureName = "kloepper";
                    break;
                case TankEnd.CapType.Dflach:
                    pictureName = "flat";
                    break;
                case TankEnd.CapType.Dkugel:
                    pictureName = "sphere";
                    break;
                case TankEnd.CapType.Dkegel:
                    pictureName = "cone";
                    break;
                case TankEnd.CapType.DSchraeg:
                    pictureName = "slope";
                    break;
            }

            // Only the capitalisation of the suffix depends on the tank kind.
            if (tank is TankDefinitionSt)
            {
                pictureName= pictureName + "Top.png";
            }
            else
            {
                pictureName = pictureName + "top.png";
            }

            return pictureName;
        }

        /// <summary>
        /// Uses the same cap mapping as the upper end, with "Bottom.png" appended for both tank
        /// kinds. Example: a spherical bottom gives "sphereBottom.png".
        /// </summary>
        [DtmFunction("PictureGeneratorLinCalcLowerEnd")]
        static public string PictureGeneratorLinCalcLowerEnd(InstanceVariables instData, DtmContext context)
        {
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(instData, false, context);

            string pictureName = String.Empty;

            TankEnd.CapType capType;
            if (tank is TankDefinitionSt)
            {
                capType = (tank as TankDefinitionSt).bottom.Bodentyp;
            }
            else
            {
                capType = (tank as TankDefinitionLy).bottom.Bodentyp;
            }

            // Same cap mapping as the upper end.
            switch (capType)
            {
                case TankEnd.CapType.Dkloepper:
                case TankEnd.CapType.Dkorb:
                case TankEnd.CapType.D6608:
                    pictureName = "kloepper";
                    break;
                case TankEnd.CapType.Dflach:
                    pictureName = "flat";
                    break;
                case TankEnd.CapType.Dkugel:
                    pictureName = "sphere";
                    break;
                case TankEnd.CapType.Dkegel:
                    pictureName = "cone";
                    break;
                case TankEnd.CapType.DSchraeg:
                    pictureName = "slope";
                    break;
            }

            if (tank is TankDefinitionSt)
            {
                pictureName = pictureName + "Bottom.png";
            }
            else
            {
                pictureName = pictureName + "Bottom.png";
            }

            return pictureName;
        }

        /// <summary>
        /// Non-MET8xx devices are treated as sensor type 4. MET8xx devices read FbSensorType of FB
        /// block blockNo. Types 1 and 2 get the pressure picture, 4 the 1x169 pictures, and 5 and
        /// 14 the 3x08x pictures; type 3 and unlisted types return "". Vessel type 3 selects the
        /// _Sph variants.
        /// </summary>
        [DtmFunction("PictureGeneratorLinCalcEmptyDistance")]
        static public string PictureGeneratorLinCalcEmptyDistance(InstanceVariables instData, DtmContext context, string pictureType, int blockNo)
        {
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(instData, false, context);

            string pictureName = String.Empty;

            // Vessel type 3 only affects sensor types 4, 5 and 14.
            bool isKugel = instData.GetVariable("LinAssist_VesselType").ValueInt == 3;
            int MET8xx_SensorType = 4;

            DtmMethodArgument methodArg = new DtmMethodArgument(instData, context, null);
            DtmMethodsBase metF = DtmMethodsBase.GetFunctionsByNamespace(methodArg.Context.FunctionNameSpace);

            // The namespace's function set decides whether the device counts as MET8xx.
            if (metF.IsMet8xx(methodArg))
            {
                MET8xx_SensorType = instData.GetVariable("FbSensorType", "FB", blockNo).ValueInt;
            }
            else
            {
                MET8xx_SensorType = 4;
            }

            // Example: a MET8xx device with FbSensorType 14 and vessel type 1 gives
            // "PgFX_ADJ_3x08x_EmptyDist_Assi.png".
            switch (MET8xx_SensorType)
            {
                case 1:
                case 2:
                    pictureName = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";
                    break;
                case 4:
                    pictureName = isKugel ? "PgPS_ADJ_1x169_EmptyDist_Sph_Assi.png" :
                                            "PgPS_ADJ_1x169_EmptyDist_Assi.png";
                    break;
                case 5:
                case 14:
                    pictureName = isKugel ? "PgFX_ADJ_3x08x_EmptyDist_Sph_Assi.png" :
                                            "PgFX_ADJ_3x08x_EmptyDist_Assi.png";
                    break;
                case 3:
                    break;
            }
            return pictureName;
        }

        [DtmFunction("PictureGeneratorLinCalcSocketCorrection")]
        static public string PictureGeneratorLinCalcSocketCorrection(InstanceVariables instData, DtmContext context)
        {
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(instData, false, context);

            string pictureName = String.Empty;

            // One fixed picture is returned, whatever tank was built.
            pictureName = "PgBR_LIN_5xx8x_Kugeltank_OhneDiagramm.png";

            return pictureName;
        }

        [DtmFunction("PictureGeneratorLinCalcHorizontalTankLevel")]
        static public string PictureGeneratorLinCalcHorizontalTankLevel(InstanceVariables instData, DtmContext context)
        {
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(instData, false, context);

            string pictureName = String.Empty;
            // One fixed picture is returned, whatever tank was built.
            pictureName = "PgXX_Inclined_Level_Assi.png";

            return pictureName;
        }

        [DtmFunction("PictureGeneratorLinCalcHorizontalTankPressure")]
        static public string PictureGeneratorLinCalcHorizontalTankPressure(InstanceVariables instData, DtmContext context)
        {
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(instData, false, context);

            string pictureName = String.Empty;
            // One fixed picture is returned, whatever tank was built.
            pictureName = "PgXX_Inclined_Pressure_Assi.png";

            return pictureName;
        }

        /// <summary>
        /// The checks are not exclusive, so the last matching type decides; a tank matching none
        /// returns "".
        /// </summary>
        [DtmFunction("PictureGeneratorLinCalcVesselType")]
        static public string PictureGeneratorLinCalcVesselType(InstanceVariables instData, DtmContext context)
        {
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(instData, false, context);

            string pictureName = String.Empty;

            // Example: a standing tank gives "TankSt.png" unless a later type test also matches.
            if (tank is TankDefinitionSt)
            {
                pictureName = "TankSt.png";
            }
            if (tank is TankDefinitionLy)
            {
                pictureName = "tankLy.png";
            }
            if (tank is TankDefinitionSphere)
            {
                pictureName = "TankSp.png";
            }
            if (tank is TankDefinitionSegment)
            {
                pictureName = "TankSe.png";
            }
            return pictureName;
        }

        /// <summary>
        /// Keys other than the six listed, or null, return "".
        /// </summary>
        [DtmFunction("PictureGeneratorLinCalcSegmented")]
        static public string PictureGeneratorLinCalcSegmented(InstanceVariables instData, DtmContext context, string selectedItem)
        {
            string pictureName = String.Empty;

            if (selectedItem != null)
            {
                // Keys are compared exactly. Example: "cone_up" gives "segCone2.png".
                switch (selectedItem)
                {
                    case "box":
                        pictureName = "segBox.png";
                        break;
                    case "cone_dn":
                        pictureName = "segCone.png";
                        break;
                    case "cone_up":
                        pictureName = "segCone2.png";
                        break;
                    case "cylinder":
                        pictureName = "segCyl.png";
                        break;
                    case "pyramid_up":
                        pictureName = "segPyr.png";
                        break;
                    case "pyramid_dn":
                        pictureName = "segPyr2.png";
                        break;
                }
            }

            return pictureName;
        }
        #endregion

        #region OverlayGenerator
	/// <summary>
	/// Always returns an empty base name; the pictures are passed out through overlay and the
	/// labels through overlayLabels. When context.PictureInfos is not a PictureInfos, or the id has
	/// no entry, it returns "" and adds nothing. Overlay names are added in the order of
	/// PictureOverlayItems.
	/// </summary>
	[DtmFunction("Overlay PictureGenerator")]
        static public string PictureOverlayGenerator(InstanceVariables instData, DtmContext context,
	    string imageType, int blockNo, List<String> overlay, string generatorId, PictureLabelInfos overlayLabels, bool assistantMode)
        {
            // PictureInfos is read from the context with an as cast, so a value of another type
            // ends the method instead of throwing.
            var infos = context.PictureInfos as PictureInfos;
            if(infos == null)
            {
                return "";
            }
            // "PictureOverlay_" is 15 characters long. Only ids longer than 16 characters lose it,
            // so an id passed without the prefix must be at most 16 characters long, as
            // "Linearisierung" is. Otherwise its first 15 characters are cut off.
            if (generatorId.Length > 16)
            {
                generatorId = generatorId.Substring(15); //remove prefix 'PictureOverlay_'
            }
            // Example: "PictureOverlay_AdjustmentFlow" has 29 characters, so the lookup id is
            // "AdjustmentFlow".
            PictureInfo pi = infos.Items.GetItemByID(generatorId);
            if(pi == null)
            {
               return "";
            }

            // ToList makes a copy, so adding the labels of the chosen selection pictures does not
            // change the stored picture info.
            var lbls = pi.PictureLabelItems.ToList();


            // One argument is built and shared by every selection call in the loop below.
            DtmMethodArgument method = new DtmMethodArgument(instData, context, null);
		    // BlockNo and AssistantMode are set on the argument so that the selection functions
		    // can read the current block and the page mode.
		    method.BlockNo = blockNo;
		    method.AssistantMode = assistantMode;

            foreach(var item in pi.PictureOverlayItems)
            {
                // Each item is either a selection, whose function picks candidates, or a plain
                // picture that is always added.
                var selectionItem = item as OverlayPictureSelection;
                if(selectionItem != null)
                {
                    foreach (var picture in selectionItem.Items)
                    {
                        // The selection function is invoked once per candidate picture rather than
                        // once per selection, so it runs repeatedly with the same argument. Every
                        // candidate whose ID equals the result is added, which means duplicate IDs
                        // add several pictures.
                        var str = context.FunctionCall.InvokeFunction(selectionItem.Function, method, "") as string;
                      if(str == picture.ID)
                      {
                          // The name is upper-cased with the invariant culture, so the resulting
                          // key does not depend on the UI culture.
                          overlay.Add("PagesV2." + picture.Name.ToUpperInvariant());
                          if(picture.PictureLabelItems != null)
                          {
                              lbls.AddRange(picture.PictureLabelItems);
                          }
                      }
                    }
                }
                else
                {
                    // A plain overlay item gets the same PagesV2 prefix and upper-cased name as a
                    // chosen candidate.
                    overlay.Add("PagesV2." + item.Name.ToUpperInvariant());
                }
            }

            // Name and items are set only when there is at least one label. Otherwise the caller's
            // label holder stays as it was created.
            if (lbls != null && lbls.Count > 0)
            {
                // The label holder takes the id after prefix removal, so it matches the lookup
                // key.
                overlayLabels.Name = generatorId;
                overlayLabels.Items.AddRange(lbls);
            }
            // The base name is always empty.
            return "";
        }
        #endregion
    }
}
