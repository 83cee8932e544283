/*
 * Builds a nested tree of SXmlElement pages that documents one tank definition, and returns its
 * outer page. The first child page always holds the tank picture and the H1/H2 adjustment heights.
 * Pages with dimensions chosen by the tank type and, on request, a linearization table page follow
 * it. Every element gets its properties through AddAttribute and joins its parent through
 * AddElement, so the order of those calls fixes the order of pages, parameters and table columns.
 * Visible texts come from dictionary lookups by key; numbers are formatted with custom format
 * strings and followed by the tank's unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.Documentation.Contracts.Enums;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using ZALVAREN.EddDtmSuite.Runtime.Tank;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public partial class SpecialPages
    {
        /// <summary>
        /// Builds the documentation page for one tank. It holds a page with the picture and
        /// adjustment heights, then pages with the dimensions specific to the tank type, then
        /// optionally the linearization table. sVolUnit, sVolFormat and dVolFactor only affect the
        /// table's volume values. blockNo only affects the image name.
        /// </summary>
        private static SXmlElement TankDefinition(LinCurveDefinition tank, String sVolUnit, string sVolFormat, double dVolFactor, bool bWithLinearizationTable, string text100Percent, int blockNo )
        {
            // images is created on first use. Because it is reached from this static method, it is
            // a static field, so the list is shared by every call.
            if (images == null)
                images = new List<Picture>();
            // xData is the only element returned. Every page built below hangs from it as a direct
            // child, so the order of the AddElement calls on xData is the page order seen by the
            // consumer.
            SXmlElement xData = new SXmlElement("Page");
                // The whole body, including the linearization table further down, runs only for
                // TankDefinitionBase instances. Any other LinCurveDefinition gets back a bare
                // "Page" element with no attributes and no children, even when
                // bWithLinearizationTable is true.
                if (tank is TankDefinitionBase)
                {
                    // Label titles the outer page and Category titles the picture page. Only
                    // Category depends on the tank type.
                    string Label, Category;

                    // The outer page gets the same dictionary text for every tank type. Only the
                    // nested pages below differ between tank types.
                    Label = dictionary.Text("4504");
                    // This cast cannot fail, because the enclosing test has already confirmed that
                    // tank is a TankDefinitionBase.
                    TankDefinitionBase tbase = (TankDefinitionBase)tank;
                    // This text is the fallback category for any TankType not listed in the switch
                    // below.
                    Category = dictionary.Text("3911");
                    // Each listed case overwrites the fallback text, so exactly one text ends up
                    // in Category. The switch only chooses a label; the separate if/else chain
                    // further down decides which dimension pages are built.
                    switch (tbase.TankType)
                    {
                        case TankDefinitionBase.TankTypes.TankCylSt:
                            Category = dictionary.Text("101550000");
                            break;
                        case TankDefinitionBase.TankTypes.TankCylLy:
                            Category = dictionary.Text("3004");
                            break;
                        case TankDefinitionBase.TankTypes.TankSphere:
                            Category = dictionary.Text("1039");
                            break;
                        // The user-defined type gets key "104950000", the same key used later as
                        // the label of the segment page. Both pages therefore carry the same title
                        // text.
                        case TankDefinitionBase.TankTypes.TankUserDef:
                            Category = dictionary.Text("104950000");
                            break;
                    }

                    // AddAttribute takes the attribute name, its string value and the target
                    // element. Booleans are passed through bool.ToString, so the flags are written
                    // as "True" or "False".
                    AddAttribute("Label", Label, xData);
                    // The outer page, the segment page and the sphere page share this PageName.
                    // The picture page and the shape part pages use their own names such as
                    // FadePart, CenterPart, TopPart and BottomPart.
                    AddAttribute("PageName", "LineraisationAssistent", xData);
                    AddAttribute("GenericPage", false.ToString(), xData);
                    AddAttribute("GuiVisible", true.ToString(), xData);

                    // xData2 and xPar are reused for every parameter element in this method. Each
                    // element is attached to its page before the variable is assigned a new
                    // element, so a reassignment before AddElement would drop that parameter.
                    SXmlElement xData2, xPar;
                    // This page holds the picture and the H1/H2 heights. It is added to xData
                    // before any shape-specific page, so it always comes right after the outer
                    // page's own attributes.
                    SXmlElement xData3 = new SXmlElement("Page");

                    // The picture page is titled with the type-dependent Category chosen in the
                    // switch above.
                    AddAttribute("Label", Category, xData3);
                    AddAttribute("PageName", "FadePart", xData3);
                    AddAttribute("GenericPage", false.ToString(), xData3);
                    AddAttribute("GuiVisible", true.ToString(), xData3);

                    // This is the base name. It gets a numeric suffix below, and the resulting
                    // string is used both for AddImage and for the Image element, so the two
                    // always match.
                    string ImageName = "TankDefTankPict";
                    // A positive blockNo is appended so each block gets its own image, e.g.
                    // blockNo 2 gives "TankDefTankPict2". Zero or a negative number keeps the
                    // plain name. The Parameter name below stays "TankDefTankPict" in every case;
                    // only the Image name inside it changes.
                    if (blockNo > 0)
                    {
                        ImageName += blockNo.ToString();
                    }
                    // AddImage is called before the Image element that names it is built, with the
                    // same ImageName, PictureType.Tank, the tank definition and the factor 0.5.
                    AddImage(ImageName, PictureType.Tank, tbase, 0.5);
                    // The picture parameter has no Text or Value attribute. Its content is only
                    // the nested Image element that names the image.
                    xPar = new SXmlElement("Parameter");
                    AddAttribute("Name", "TankDefTankPict", xPar);
                    AddAttribute("Visible", true.ToString(), xPar);
                    AddAttribute("Synchronized", true.ToString(), xPar);
                    SXmlElement xImg = new SXmlElement("Image");
                    AddAttribute("Name", ImageName, xImg);
                    xPar.AddElement(xImg);
                    xData3.AddElement(xPar);

                    // The socket position and physical socket height are shown only for lying
                    // tanks with inclination whose horizontal sensor position is valid. The type
                    // test makes the casts to TankDefinitionLy below succeed.
                    if ((tbase.IsHorizontalTankWithInclination) && (tank is TankDefinitionLy))
                    {
                        // Both socket parameters hang under this single test, so they appear
                        // together or not at all, and always before the H1 and H2 parameters.
                        if (((TankDefinitionLy)tank).HorizontalSensorPositionValid)
                        {
                            xData2 = new SXmlElement("Parameter");
                            AddAttribute("Name", "SocketPosition", xData2);
                            AddAttribute("Text", dictionary.Text("Ben_sId_150901_145126"), xData2);
                            // The position uses up to three decimals followed by a space and the
                            // unit, e.g. 1.5 with unit "m" gives "1.5 m".
                            AddAttribute("Value", ((TankDefinitionLy)tank).HorizontalSensorPosition.ToString("0.###") + " " + tbase.Unit, xData2);
                            xData3.AddElement(xData2);
                            xData2 = new SXmlElement("Parameter");
                            AddAttribute("Name", "PhysicalSocketHeight", xData2);
                            AddAttribute("Text", dictionary.Text("Ben_sId_150901_145215"), xData2);
                            double calcHeight = LinTabManager.CalculatePhysicalSocketHeight(0, 0.0, 0.0);
                            // The displayed physical socket height comes from the tank property
                            // and uses the same three-decimal format and unit suffix as the
                            // position.
                            AddAttribute("Value", ((TankDefinitionLy)tank).PhysicalSocketHeight.ToString("0.###") + " " + tbase.Unit, xData2);
                            xData3.AddElement(xData2);
                        }
                    }
                
                    // FadeTop and FadeBottom are added for every TankDefinitionBase. The picture
                    // page therefore always lists the picture, then the optional socket pair, then
                    // H1, then H2.
                    xData2 = new SXmlElement("Parameter");
                    AddAttribute("Name", "FadeTop", xData2);
                    // H1 and H2 use the same dictionary key and differ only in the second argument
                    // passed to Text.
                    AddAttribute("Text", dictionary.Text("ben_sId_196", "H1"), xData2);
                    // With a relative adjustment, the raw AbglHe values are shown with up to six
                    // decimals. Otherwise the grayed values are shown with up to three, e.g.
                    // 1.23456 becomes "1.235". Trailing zeros are dropped in both cases.
                    if (tbase.IsAdjustmentRelativeLinCurve)
                    {
                        AddAttribute("Value", tbase.AbglHe_100.ToString("0.######") + " " + tbase.Unit, xData2);
                    }
                    else
                    {
                        AddAttribute("Value", tbase.AbglHeGrayed_100.ToString("0.###") + " " + tbase.Unit, xData2);
                    }
                    AddAttribute("Visible", true.ToString(), xData2);
                    xData3.AddElement(xData2);
                    // FadeBottom uses the same pattern as FadeTop but reads the _0 values instead
                    // of the _100 values.
                    xData2 = new SXmlElement("Parameter");
                    AddAttribute("Name", "FadeBottom", xData2);
                    AddAttribute("Text", dictionary.Text("ben_sId_196", "H2"), xData2);
                    if (tbase.IsAdjustmentRelativeLinCurve)
                    {
                        // For example, a relative curve with AbglHe_0 = 0.1234567 shows "0.123457"
                        // followed by the unit.
                        AddAttribute("Value", tbase.AbglHe_0.ToString("0.######") + " " + tbase.Unit, xData2);
                    }
                    else
                    {
                        AddAttribute("Value", tbase.AbglHeGrayed_0.ToString("0.###") + " " + tbase.Unit, xData2);
                    }
                    AddAttribute("Visible", true.ToString(), xData2);
                    xData3.AddElement(xData2);

                    // The picture page is attached only after all of its parameters are in place.
                    // Because it is the first AddElement on xData, it always comes first among the
                    // outer page's children.
                    xData.AddElement(xData3);


                    // The casts in each branch rely on TankType matching the concrete class. A
                    // mismatch throws InvalidCastException, and a TankType not listed here adds no
                    // dimension page at all.
                    if (tbase.TankType == TankDefinitionBase.TankTypes.TankUserDef)
                    {
                        // The segment list is only reachable through the TankDefinitionSegment
                        // subclass, which is why this branch casts before it builds the page.
                        TankDefinitionSegment tseg = (TankDefinitionSegment)tbase;
                        SXmlElement xDataSegment = new SXmlElement("Page");
                        AddAttribute("Label", dictionary.Text("104950000"), xDataSegment);
                        AddAttribute("PageName", "LineraisationAssistent", xDataSegment);
                        AddAttribute("GenericPage", false.ToString(), xDataSegment);
                        AddAttribute("GuiVisible", true.ToString(), xDataSegment);

                        // The unit parameter shows the plain Unit string with no number. The
                        // segment values below leave the unit out because it is shown here.
                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "Unit", xPar);
                        AddAttribute("Text", dictionary.Text("2604"), xPar);
                        AddAttribute("Value", tbase.Unit, xPar);
                        AddAttribute("Visible", true.ToString(), xPar);
                        xDataSegment.AddElement(xPar);

                        // One parameter is added per segment, named SegBox0, SegBox1 and so on in
                        // list order. With no segments, the page carries only the unit.
                        for (int i = 0; i < tseg.Items.Count; i++)
                        {
                            // The same index i selects the segment and names its parameter, so
                            // SegBoxN always describes Items[N].
                            TankSegment ts = tseg.Items[i];

                            // A shape not covered by the switch leaves the label empty and the
                            // value holding only the height.
                            string cat = "";
                            // The value text is built as one line, e.g. a cylinder with height 2
                            // and diameter 1.5 yields "H = 2   D = 1.5". The values are printed
                            // without a unit, since the unit appears once in the parameter above.
                            string seg = "H = " + ts.Height.ToString("0.####") + "   ";
                            // Each case casts the segment to the subclass that matches its Shape
                            // value. A segment whose Shape does not match its class throws
                            // InvalidCastException.
                            switch (ts.Shape)
                            {
                                case TankSegment.TankSegmentType.box:
                                    TankSegmentBox tsBox = (TankSegmentBox)ts;
                                    cat = dictionary.Text("ben_sId_66");
                                    // A box shows two widths. For example, height 1 with widths 2
                                    // and 3.25 gives "H = 1   A = 2   B = 3.25", and "0.####"
                                    // keeps up to four decimals.
                                    seg += "A = " + tsBox.XWidth.ToString("0.####") + "   B = " + tsBox.YWidth.ToString("0.####");
                                    break;
                                case TankSegment.TankSegmentType.pyramid:
                                    TankSegmentPyramid tsPy = (TankSegmentPyramid)ts;
                                    cat = dictionary.Text("ben_sId_69");
                                    // A pyramid lists the top widths A1 and B1, then the bottom
                                    // widths A2 and B2, all separated by three spaces.
                                    seg += "A1 = " + tsPy.XWidthTop.ToString("0.####") + "   B1 = " + tsPy.YWidthTop.ToString("0.####") +
                                        "   A2 = " + tsPy.XWidthBottom.ToString("0.####") + "   B2 = " + tsPy.YWidthBottom.ToString("0.####");
                                    break;
                                case TankSegment.TankSegmentType.cylinder:
                                    TankSegmentCylinder tsC = (TankSegmentCylinder)ts;
                                    cat = dictionary.Text("ben_sId_68");
                                    seg += "D = " + tsC.Diameter.ToString("0.####");
                                    break;
                                case TankSegment.TankSegmentType.cone:
                                    TankSegmentCone tsCone = (TankSegmentCone)ts;
                                    cat = dictionary.Text("ben_sId_67");
                                    // A cone lists the top diameter D1 before the bottom diameter
                                    // D2, e.g. "H = 1   D1 = 2   D2 = 0.5".
                                    seg += "D1 = " + tsCone.DiameterTop.ToString("0.####") + "   D2 = " + tsCone.DiameterBottom.ToString("0.####");
                                    break;
                            }
                            xPar = new SXmlElement("Parameter");
                            // The name suffix is the zero-based list index, so the first segment
                            // is SegBox0. The displayed label comes from cat and not from the
                            // name.
                            AddAttribute("Name", "SegBox"+i.ToString(), xPar);
                            AddAttribute("Text", cat, xPar);
                            AddAttribute("Value", seg, xPar);
                            AddAttribute("Visible", true.ToString(), xPar);
                            xDataSegment.AddElement(xPar);
                        }

                        // The segment page is attached only after the loop, so it holds the unit
                        // parameter followed by every segment in list order.
                        xData.AddElement(xDataSegment);
                    }
                    else if (tbase.TankType == TankDefinitionBase.TankTypes.TankSphere)
                    {
                        // A spherical tank gets a single extra page with one diameter parameter
                        // and no cap pages.
                        SXmlElement xData4 = new SXmlElement("Page");
                        AddAttribute("Label", dictionary.Text("ben_sId_74"), xData4);
                        AddAttribute("PageName", "LineraisationAssistent", xData4);
                        AddAttribute("GenericPage", false.ToString(), xData4);
                        AddAttribute("GuiVisible", true.ToString(), xData4);

                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "Diameter", xPar);
                        AddAttribute("Text", dictionary.Text("ben_sId_81") + " (D)", xPar);
                        // Spherical tanks show only the inner diameter, with up to six decimals.
                        AddAttribute("Value", ((TankDefinitionSphere)tbase).InnerDia.ToString("0.######") + " " + tbase.Unit, xPar);
                        AddAttribute("Visible", true.ToString(), xPar);
                        xData4.AddElement(xPar);

                        xData.AddElement(xData4);
                    }
                    else if (tbase.TankType == TankDefinitionBase.TankTypes.TankCylLy)
                    {
                        // For lying tanks the pages are added in the order centre, top, bottom;
                        // conical tanks further down add top, centre, bottom.
                        TankDefinitionLy tly = (TankDefinitionLy)tbase;

                        // The lying tank's centre page holds the diameter, the length and the
                        // angle, in that order.
                        SXmlElement xData4 = new SXmlElement("Page");
                        AddAttribute("Label", dictionary.Text("tom_sId_121114_160359"),xData4);
                        AddAttribute("PageName", "CenterPart", xData4);
                        AddAttribute("GenericPage", false.ToString(), xData4);
                        AddAttribute("GuiVisible", true.ToString(), xData4);

                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "CentralDiameter", xPar);
                        AddAttribute("Text", dictionary.Text("ben_sId_81") + " (D)", xPar);
                        // Lengths on the shape pages use up to six decimals, e.g. 2.5 with unit
                        // "m" gives "2.5 m".
                        AddAttribute("Value", tly.InnerDia.ToString("0.######") + " " + tbase.Unit, xPar);
                        AddAttribute("Visible", true.ToString(), xPar);
                        xData4.AddElement(xPar);

                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "CentralLength", xPar);
                        AddAttribute("Text", dictionary.Text("ben_sId_83") + " (L)", xPar);
                        // The Value comes from CentralHeight even though the parameter is named
                        // CentralLength and carries the (L) suffix.
                        AddAttribute("Value", tly.CentralHeight.ToString("0.######") + " " + tbase.Unit, xPar);
                        AddAttribute("Visible", true.ToString(), xPar);
                        xData4.AddElement(xPar);

                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "CentralAngle", xPar);
                        AddAttribute("Text", dictionary.Text("101350000") + " (a)", xPar);
                        // The angle uses default number formatting with no fixed decimals, unlike
                        // the lengths.
                        AddAttribute("Value", tly.Angle.ToString() + " °", xPar);
                        AddAttribute("Visible", true.ToString(), xPar);
                        xData4.AddElement(xPar);

                        // The centre page is attached before the top and bottom pages, so for
                        // lying tanks the shape pages follow the picture page in the order centre,
                        // top, bottom.
                        xData.AddElement(xData4);

                        // The top page holds the cap form text first and then, depending on the
                        // cap type, its dimension parameters.
                        SXmlElement xData5 = new SXmlElement("Page");
                        AddAttribute("Label", dictionary.Text("ben_sId_75"), xData5);
                        AddAttribute("PageName", "TopPart", xData5);
                        AddAttribute("GenericPage", false.ToString(), xData5);
                        AddAttribute("GuiVisible", true.ToString(), xData5);

                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "TopForm", xPar);
                        AddAttribute("Text", dictionary.Text("ben_sId_80"), xPar);
                        // A cap type not listed here leaves the form text empty.
                        string s = "";
                        // The same seven cap types map to the same dictionary keys in all four
                        // form switches, for the top and bottom of lying and conical tanks. A
                        // changed mapping has to be edited in all four places to stay consistent.
                        switch (tly.top.Bodentyp)
                        {
                            case TankEnd.CapType.Rounded:
                                s = dictionary.Text("ben_sId_70");
                                break;
                            case TankEnd.CapType.Rounded_C:
                                s = dictionary.Text("ben_sId_71");
                                break;
                            case TankEnd.CapType.Rounded_KB:
                                s = dictionary.Text("ben_sId_72");
                                break;
                            case TankEnd.CapType.Flat:
                                s = dictionary.Text("102050000");
                                break;
                            case TankEnd.CapType.Spherical:
                                s = dictionary.Text("106550000");
                                break;
                            case TankEnd.CapType.Cone:
                                s = dictionary.Text("ben_sId_67");
                                break;
                            case TankEnd.CapType.ConvexCone:
                                s = dictionary.Text("max_sId_243");
                                break;
                        }
                        // The form parameter is added whatever the cap type, with an empty value
                        // when the type is not listed in the switch above.
                        AddAttribute("Value", s, xPar);
                        AddAttribute("Visible", true.ToString(), xPar);
                        xData5.AddElement(xPar);

                        // For lying tanks only rounded and flat caps add dimensions. Cone, convex
                        // cone and spherical caps show just the form text.
                        switch (tly.top.Bodentyp)
                        {
                            case TankEnd.CapType.Rounded:
                            case TankEnd.CapType.Rounded_C:
                            case TankEnd.CapType.Rounded_KB:
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "TopThick", xPar);
                                AddAttribute("Text", dictionary.Text("101250000"), xPar);
                                // Only the three rounded cap types reach this cast to
                                // TankEndRounded.
                                AddAttribute("Value", ((TankEndRounded)tly.top).WallThk.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData5.AddElement(xPar);
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "TopLength", xPar);
                                AddAttribute("Text", dictionary.Text("ben_sId_92") + " (h1)", xPar);
                                // The rounded cap shows its wall thickness first and then its
                                // length H1, labelled with the "(h1)" suffix.
                                AddAttribute("Value", ((TankEndRounded)tly.top).H1.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData5.AddElement(xPar);
                                break;
                            case TankEnd.CapType.Flat:
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "TopHeight", xPar);
                                // A flat cap's Height value is shown here under the label "D".
                                AddAttribute("Text", "D", xPar);
                                // The flat cap's Height is formatted with up to six decimals and
                                // the unit, like the other lengths.
                                AddAttribute("Value", tly.top.Height.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData5.AddElement(xPar);
                                break;
                            // Spherical is listed with an empty body. Cone and ConvexCone are not
                            // listed at all, so for lying tanks none of these three adds a
                            // parameter.
                            case TankEnd.CapType.Spherical:
                                break;
                        }

                        // The top page is attached after the centre page and before the bottom
                        // page.
                        xData.AddElement(xData5);


                        // The bottom page mirrors the top page, with the same labels and parameter
                        // names that use a Bottom prefix instead of Top.
                        SXmlElement xData6 = new SXmlElement("Page");
                        AddAttribute("Label", dictionary.Text("ben_sId_76"), xData6);
                        AddAttribute("PageName", "BottomPart", xData6);
                        AddAttribute("GenericPage", false.ToString(), xData6);
                        AddAttribute("GuiVisible", true.ToString(), xData6);

                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "BottomForm", xPar);
                        AddAttribute("Text", dictionary.Text("ben_sId_80"), xPar);
                        // s is reset so that a bottom cap type not listed in the switch gets an
                        // empty form text instead of the top cap's text.
                        s = "";
                        switch (tly.bottom.Bodentyp)
                        {
                            case TankEnd.CapType.Rounded:
                                s = dictionary.Text("ben_sId_70");
                                break;
                            case TankEnd.CapType.Rounded_C:
                                s = dictionary.Text("ben_sId_71");
                                break;
                            case TankEnd.CapType.Rounded_KB:
                                s = dictionary.Text("ben_sId_72");
                                break;
                            case TankEnd.CapType.Flat:
                                s = dictionary.Text("102050000");
                                break;
                            case TankEnd.CapType.Spherical:
                                s = dictionary.Text("106550000");
                                break;
                            case TankEnd.CapType.Cone:
                                s = dictionary.Text("ben_sId_67");
                                break;
                            case TankEnd.CapType.ConvexCone:
                                s = dictionary.Text("max_sId_243");
                                break;
                        }
                        AddAttribute("Value", s, xPar);
                        AddAttribute("Visible", true.ToString(), xPar);
                        xData6.AddElement(xPar);

                        // Like the top switch, only rounded and flat bottom caps add dimension
                        // parameters here. A rounded cap is cast to TankEndRounded, so its class
                        // must match the type.
                        switch (tly.bottom.Bodentyp)
                        {
                            case TankEnd.CapType.Rounded:
                            case TankEnd.CapType.Rounded_C:
                            case TankEnd.CapType.Rounded_KB:
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "BottomThick", xPar);
                                AddAttribute("Text", dictionary.Text("101250000"), xPar);
                                AddAttribute("Value", ((TankEndRounded)tly.bottom).WallThk.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData6.AddElement(xPar);
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "BottomLength", xPar);
                                AddAttribute("Text", dictionary.Text("ben_sId_92") + " (h1)", xPar);
                                AddAttribute("Value", ((TankEndRounded)tly.bottom).H1.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData6.AddElement(xPar);
                                break;
                            case TankEnd.CapType.Flat:
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "BottomHeight", xPar);
                                AddAttribute("Text", "D", xPar);
                                AddAttribute("Value", tly.bottom.Height.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData6.AddElement(xPar);
                                break;
                            case TankEnd.CapType.Spherical:
                                break;
                        }

                        // The bottom page is the last shape page for lying tanks. The
                        // linearization page, if requested, follows after it.
                        xData.AddElement(xData6);
                    }
                    else if ((tbase.TankType == TankDefinitionBase.TankTypes.TankCylSt))
                    {
                        // The conical branch casts to TankDefinitionSt. Its caps are reached
                        // through the same top and bottom members as in the lying branch.
                        TankDefinitionSt tst = (TankDefinitionSt)tbase;

                        // For conical tanks the top page is built and attached first, before the
                        // centre page.
                        SXmlElement xData5 = new SXmlElement("Page");
                        AddAttribute("Label", dictionary.Text("ben_sId_75"), xData5);
                        AddAttribute("PageName", "TopPart", xData5);
                        AddAttribute("GenericPage", false.ToString(), xData5);
                        AddAttribute("GuiVisible", true.ToString(), xData5);

                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "TopForm", xPar);
                        AddAttribute("Text", dictionary.Text("ben_sId_80"), xPar);
                        // s is declared again here because each branch of the if/else chain is its
                        // own scope.
                        string s = "";
                        switch (tst.top.Bodentyp)
                        {
                            case TankEnd.CapType.Rounded:
                                s = dictionary.Text("ben_sId_70");
                                break;
                            case TankEnd.CapType.Rounded_C:
                                s = dictionary.Text("ben_sId_71");
                                break;
                            case TankEnd.CapType.Rounded_KB:
                                s = dictionary.Text("ben_sId_72");
                                break;
                            case TankEnd.CapType.Flat:
                                s = dictionary.Text("102050000");
                                break;
                            case TankEnd.CapType.Spherical:
                                s = dictionary.Text("106550000");
                                break;
                            case TankEnd.CapType.Cone:
                                s = dictionary.Text("ben_sId_67");
                                break;
                            case TankEnd.CapType.ConvexCone:
                                s = dictionary.Text("max_sId_243");
                                break;
                        }
                        AddAttribute("Value", s, xPar);
                        AddAttribute("Visible", true.ToString(), xPar);
                        xData5.AddElement(xPar);

                        // For conical tanks the top cap shows dimensions for rounded, flat and
                        // cone types. A convex cone top shows only its form text, while the bottom
                        // switch further down adds a height for it.
                        switch (tst.top.Bodentyp)
                        {
                            case TankEnd.CapType.Rounded:
                            case TankEnd.CapType.Rounded_C:
                            case TankEnd.CapType.Rounded_KB:
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "TopThick", xPar);
                                AddAttribute("Text", dictionary.Text("101250000"), xPar);
                                AddAttribute("Value", ((TankEndRounded)tst.top).WallThk.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData5.AddElement(xPar);
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "TopLength", xPar);
                                AddAttribute("Text", dictionary.Text("ben_sId_92") + " (h1)", xPar);
                                AddAttribute("Value", ((TankEndRounded)tst.top).H1.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData5.AddElement(xPar);
                                break;
                            case TankEnd.CapType.Flat:
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "TopHeight", xPar);
                                AddAttribute("Text", "D", xPar);
                                AddAttribute("Value", tst.top.Height.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData5.AddElement(xPar);
                                break;
                            // A cone cap shows its end diameter as "D" and its height as "L" under
                            // two separate parameters.
                            case TankEnd.CapType.Cone:
                                // A cone top gets two parameters, TopDia with the end diameter and
                                // TopHeight with the height, in that order.
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "TopDia", xPar);
                                AddAttribute("Text", "D", xPar);
                                AddAttribute("Value", ((TankEndCone)tst.top).EndDia.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData5.AddElement(xPar);

                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "TopHeight", xPar);
                                AddAttribute("Text", "L", xPar);
                                // The name TopHeight is shared by the flat and cone cases. Only
                                // the displayed text differs, "D" for flat caps and "L" for cone
                                // caps.
                                AddAttribute("Value", tst.top.Height.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData5.AddElement(xPar);
                                break;
                            case TankEnd.CapType.Spherical:
                                break;
                        }

                        // Attaching the top page here, before the centre page is built, gives
                        // conical tanks the order top, centre, bottom.
                        xData.AddElement(xData5);


                        // The conical centre page uses a different label key from the lying one
                        // and has no angle parameter. It holds only the diameter and the length.
                        SXmlElement xData4 = new SXmlElement("Page");
                        AddAttribute("Label", dictionary.Text("ben_sId_73"), xData4);
                        AddAttribute("PageName", "CenterPart", xData4);
                        AddAttribute("GenericPage", false.ToString(), xData4);
                        AddAttribute("GuiVisible", true.ToString(), xData4);

                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "CentralDiameter", xPar);
                        AddAttribute("Text", dictionary.Text("ben_sId_81") + " (D)", xPar);
                        AddAttribute("Value", tst.InnerDia.ToString("0.######") + " " + tbase.Unit, xPar);
                        AddAttribute("Visible", true.ToString(), xPar);
                        xData4.AddElement(xPar);

                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "CentralLength", xPar);
                        AddAttribute("Text", dictionary.Text("ben_sId_83") + " (L)", xPar);
                        AddAttribute("Value", tst.CentralHeight.ToString("0.######") + " " + tbase.Unit, xPar);
                        AddAttribute("Visible", true.ToString(), xPar);
                        xData4.AddElement(xPar);

                        // The centre page sits between the top and bottom pages for conical tanks.
                        xData.AddElement(xData4);

                        SXmlElement xData6 = new SXmlElement("Page");
                        AddAttribute("Label", dictionary.Text("ben_sId_76"), xData6);
                        AddAttribute("PageName", "BottomPart", xData6);
                        AddAttribute("GenericPage", false.ToString(), xData6);
                        AddAttribute("GuiVisible", true.ToString(), xData6);

                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "BottomForm", xPar);
                        AddAttribute("Text", dictionary.Text("ben_sId_80"), xPar);
                        // The reset keeps the top cap's text from carrying over when the bottom
                        // cap type is not listed.
                        s = "";
                        switch (tst.bottom.Bodentyp)
                        {
                            case TankEnd.CapType.Rounded:
                                s = dictionary.Text("ben_sId_70");
                                break;
                            case TankEnd.CapType.Rounded_C:
                                s = dictionary.Text("ben_sId_71");
                                break;
                            case TankEnd.CapType.Rounded_KB:
                                s = dictionary.Text("ben_sId_72");
                                break;
                            case TankEnd.CapType.Flat:
                                s = dictionary.Text("102050000");
                                break;
                            case TankEnd.CapType.Spherical:
                                s = dictionary.Text("106550000");
                                break;
                            case TankEnd.CapType.Cone:
                                s = dictionary.Text("ben_sId_67");
                                break;
                            case TankEnd.CapType.ConvexCone:
                                s = dictionary.Text("max_sId_243");
                                break;
                        }
                        AddAttribute("Value", s, xPar);
                        AddAttribute("Visible", true.ToString(), xPar);
                        xData6.AddElement(xPar);

                        // The bottom switch handles the rounded, flat, cone and convex cone types,
                        // so its cases go beyond the top switch above.
                        switch (tst.bottom.Bodentyp)
                        {
                            case TankEnd.CapType.Rounded:
                            case TankEnd.CapType.Rounded_C:
                            case TankEnd.CapType.Rounded_KB:
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "BottomThick", xPar);
                                AddAttribute("Text", dictionary.Text("101250000"), xPar);
                                AddAttribute("Value", ((TankEndRounded)tst.bottom).WallThk.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData6.AddElement(xPar);
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "BottomLength", xPar);
                                AddAttribute("Text", dictionary.Text("ben_sId_92") + " (h1)", xPar);
                                AddAttribute("Value", ((TankEndRounded)tst.bottom).H1.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData6.AddElement(xPar);
                                break;
                            case TankEnd.CapType.Flat:
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "BottomHeight", xPar);
                                AddAttribute("Text", "D", xPar);
                                AddAttribute("Value", tst.bottom.Height.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData6.AddElement(xPar);
                                break;
                            // A cone bottom writes BottomDia before BottomHeight, mirroring the
                            // TopDia and TopHeight order of the cone top.
                            case TankEnd.CapType.Cone:
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "BottomDia", xPar);
                                AddAttribute("Text", "D", xPar);
                                AddAttribute("Value", ((TankEndCone)tst.bottom).EndDia.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData6.AddElement(xPar);

                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "BottomHeight", xPar);
                                AddAttribute("Text", "L", xPar);
                                AddAttribute("Value", tst.bottom.Height.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData6.AddElement(xPar);
                                break;
                            // Only the bottom cap of a conical tank shows a height for the convex
                            // cone type.
                            case TankEnd.CapType.ConvexCone:
                                // The convex cone bottom reuses the BottomHeight name and the "L"
                                // text of the cone case but adds no diameter.
                                xPar = new SXmlElement("Parameter");
                                AddAttribute("Name", "BottomHeight", xPar);
                                AddAttribute("Text", "L", xPar);
                                AddAttribute("Value", tst.bottom.Height.ToString("0.######") + " " + tbase.Unit, xPar);
                                AddAttribute("Visible", true.ToString(), xPar);
                                xData6.AddElement(xPar);
                                break;
                            case TankEnd.CapType.Spherical:
                                break;
                        }

                        // The bottom page is the last shape page for conical tanks.
                        xData.AddElement(xData6);
                    }

                // The table does not depend on the tank type; every TankDefinitionBase gets it
                // when requested.
                if (bWithLinearizationTable)
                {
                    // The table page is the last child of the outer page whenever it is built. It
                    // holds the total volume, a flag-only parameter and the table itself.
                    SXmlElement xData7 = new SXmlElement("Page");
                    AddAttribute("Label", dictionary.Text("4204"), xData7);
                    AddAttribute("PageName", "LinTablePage", xData7);
                    AddAttribute("GenericPage", false.ToString(), xData7);
                    AddAttribute("GuiVisible", true.ToString(), xData7);

                    SXmlElement xData8;
                    xData8 = new SXmlElement("Parameter");
                    AddAttribute("Name", "LinVolumn", xData8);
                    AddAttribute("Text", dictionary.Text("ben_sId_84"), xData8);
                    // The total shown is (Vol_100 - Vol_0) * dVolFactor. For example, Vol_100 =
                    // 1000, Vol_0 = 50 and factor 0.001 give 0.95, formatted with sVolFormat and
                    // followed by the unit.
                    AddAttribute("Value", ((tank.Vol_100 - tank.Vol_0) * dVolFactor).ToString(sVolFormat) + " " + sVolUnit, xData8);
                    AddAttribute("Visible", true.ToString(), xData8);
                    xData7.AddElement(xData8);

                    // TankDefLinearization carries only the Visible and Synchronized flags, with
                    // no Text, Value or child element.
                    xData8 = new SXmlElement("Parameter");
                    AddAttribute("Name", "TankDefLinearization", xData8);
                    AddAttribute("Visible", true.ToString(), xData8);
                    AddAttribute("Synchronized", true.ToString(), xData8);
                    xData7.AddElement(xData8);

                    // LinTable is the parameter that wraps the table element. The table joins it
                    // only after all columns are complete.
                    xData8 = new SXmlElement("Parameter");
                    AddAttribute("Name", "LinTable", xData8);
                    AddAttribute("Visible", true.ToString(), xData8);
                    AddAttribute("Synchronized", true.ToString(), xData8);
                    // The table is stored column by column. Each Column element holds one
                    // Parameter per point, so every column must get exactly Np entries in the same
                    // order or the rows no longer line up.
                    SXmlElement xData9 = new SXmlElement("Table");
                    AddAttribute("Name", "LinTableArray", xData9);
                    AddAttribute("Visible", true.ToString(), xData9);

                    // All four columns are created before the loop and filled in together, one
                    // Parameter per column and point.
                    SXmlElement xData10 = new SXmlElement("Column");
                    AddAttribute("Name", "LinTableId", xData10);
                    AddAttribute("Text", dictionary.Text("15"), xData10);

                    SXmlElement xData11 = new SXmlElement("Column");
                    AddAttribute("Name", "LinTablePercent", xData11);
                    AddAttribute("Text", dictionary.Text("4331") + " [%]", xData11);

                    SXmlElement xData12 = new SXmlElement("Column");
                    AddAttribute("Name", "LinTableLinPercent", xData12);
                    AddAttribute("Text", dictionary.Text("3114") + " [Lin %]", xData12);

                    SXmlElement xData13 = new SXmlElement("Column");
                    AddAttribute("Name", "LinTableVol", xData13);
                    // The volume header puts the caller's unit in brackets, e.g. unit "m3" gives
                    // the dictionary text followed by " [m3]".
                    AddAttribute("Text", dictionary.Text("2610") + " [" + sVolUnit + "]", xData13);

                    // Xp and Yp are read at indices 0 to Np - 1, so both must hold at least Np
                    // entries; a shorter array throws IndexOutOfRangeException partway through.
                    // When Np is 0, the columns are added empty.
                    for (int i = 0; i < tank.Np; i++)
                    {
                        // Each row's cells share the index suffix i in their names, so cells of
                        // the same row can be matched across columns.
                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "LinTableId_" + i.ToString(), xPar);
                        // The displayed id is 1-based while the name suffix stays 0-based, so row
                        // i = 0 is named "LinTableId_0" and shows "1".
                        AddAttribute("Value", (i + 1).ToString(), xPar);
                        xData10.AddElement(xPar);
                        
                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "LinTablePercent_" + i.ToString(), xPar);
                        // The "0.000" format always prints three decimals, e.g. 12.5 becomes
                        // "12.500", using the current culture's decimal separator.
                        AddAttribute("Value", String.Format("{0:0.000}", tank.Xp[i]), xPar);
                        xData11.AddElement(xPar);
                        
                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "LinTableLinPercent_" + i.ToString(), xPar);
                        // The linearized percent column uses the same three-decimal format as the
                        // level percent column, read from Yp instead of Xp.
                        AddAttribute("Value", String.Format("{0:0.000}", tank.Yp[i]), xPar);
                        xData12.AddElement(xPar);


                        // get volumn from the definition volumn in percent
                        xPar = new SXmlElement("Parameter");
                        AddAttribute("Name", "LinTableLinPercent_" + i.ToString(), xPar);
                        // Each volume cell is built as ((Vol_100 - Vol_0) * Yp[i] / 100) *
                        // dVolFactor, formatted with sVolFormat. For example, Vol_100 = 1000,
                        // Vol_0 = 50, Yp = 25 and factor 1 give 950 * 0.25 = 237.5.
                        AddAttribute("Value", (((tank.Vol_100 - tank.Vol_0) * tank.Yp[i] / 100d) * dVolFactor).ToString(sVolFormat), xPar);

                        // The volume cell goes into the volume column even when that column is
                        // later left out of the table.
                        xData13.AddElement(xPar);
                    }

                    // The order of adding sets the column order: id, level percent, linearized
                    // percent, then volume.
                    xData9.AddElement(xData10);
                    // Level percent is attached right after the id column, then linearized percent
                    // follows.
                    xData9.AddElement(xData11);
                    xData9.AddElement(xData12);
                    // The volume column only joins the table when a volume unit is given. Its
                    // cells are still built in the loop above either way.
                    if (sVolUnit != "")
                        xData9.AddElement(xData13);
                    // The table joins the LinTable parameter only after its columns are attached,
                    // and that parameter then joins the table page.
                    xData8.AddElement(xData9);

                    xData7.AddElement(xData8);
                    // Attaching the table page last places it after every shape page.
                    xData.AddElement(xData7);
                }
                }

            // The same element is returned in every case, with or without children, so callers
            // always get a "Page" element and never null.
            return xData;
        }
    }
}
