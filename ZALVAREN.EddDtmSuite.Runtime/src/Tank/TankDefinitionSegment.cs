/*
 * Describes a vessel stacked from box, cylinder, cone and pyramid segments and computes its
 * level-to-volume linearization table. Initialize, after a successful Validate, gives each segment
 * its base height Habs, with the last list entry at 0. Calculate relies on those Habs values: it
 * clips each segment to the range between the offsets, shares free table points among cone and
 * pyramid segments, and accumulates volume upward. InsertSegment can size a new segment from its
 * neighbours, and the two docu methods must agree on one byte layout.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;



namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
  public class TankDefinitionSegment : TankDefinitionBase
  {
    /// <summary>
    /// Listing the four segment types lets XmlSerializer keep each item's concrete type in the
    /// array.
    /// </summary>
    [XmlArrayItem(typeof(TankSegmentBox))]
    [XmlArrayItem(typeof(TankSegmentPyramid))]
    [XmlArrayItem(typeof(TankSegmentCylinder))]
    [XmlArrayItem(typeof(TankSegmentCone))]
    public TankSegmentCollection Items;

    public TankDefinitionSegment ()
    {
      Items = new TankSegmentCollection();
      tankType = TankTypes.TankUserDef;
    }

    public override void Initialize()
    {


      Validate();
      if (valid)
      {
        double habs = 0.0;
        double wabs = 0.0;

        // Walks from the last item, so that item sits at Habs 0 and index 0 is the top. Heights
        // 200, 300 and 500 for indices 0 to 2 give Habs 800, 500 and 0, and hTotal 1000.
        for (int i = Items.Count - 1; i >= 0; i--)
        {
          Items[i].Habs = habs;
          habs += Items[i].Height;
          if (Items[i].MaxWidth() > wabs)
            wabs = Items[i].MaxWidth();
        }
        hTotal = habs;
        wTotal = wabs;
      }
    }
    

    public override bool Calculate()
    {
      // Needs a non-empty list with Habs already set by Initialize; the top of item 0 is the
      // overall tank height.
      double abglHeSpan = Items[0].Habs + Items[0].Height;
      int maxPoints = 33;
      int dynamicSegmentCount = 0;

      for (int i = 0; i < Items.Count; i++)
      {
        Items[i].InRange = true;

        // H0 and H100 clip the segment to the range from abglHe_0 to abglHeSpan - abglHe_100,
        // measured from the segment's base. With a 1000 tank and offsets 100 and 150, a segment
        // from 800 to 1000 gets H0 0 and H100 50.
        if (Items[i].Habs < abglHe_0)
        {
          if (Items[i].Habs + Items[i].Height < abglHe_0)
          {
            Items[i].InRange = false;
          }
          else
          {
            Items[i].H0 = abglHe_0 - Items[i].Habs;
          }
        }
        else
        {
          Items[i].H0 = 0.0;
        }

        if (Items[i].Habs + Items[i].Height > abglHeSpan - abglHe_100)
        {
          if (Items[i].Habs > abglHeSpan - abglHe_100)
          {
            Items[i].InRange = false;
          }
          else
          {
            Items[i].H100 = abglHeSpan - abglHe_100 - Items[i].Habs;
          }
        }
        else
        {
          Items[i].H100 = Items[i].Height;
        }

        if (Items[i].H0 > Items[i].H100)
        {
          Items[i].InRange = false;
        }

        if (Items[i].InRange)
        {
          // Each segment in range reserves one table point; what remains of the 33 goes to cone
          // and pyramid segments.
          maxPoints -= 1;
          if ((Items[i] is TankSegmentCone) || (Items[i] is TankSegmentPyramid))
          {
            dynamicSegmentCount++;
          }
        }
      }

      //each dynamic segment should have the same points
      if (dynamicSegmentCount > 0)
      {
        // Integer division: 30 free points over 4 dynamic segments gives 7 each.
        int epsPoints = maxPoints / dynamicSegmentCount;

        for (int i = 0; i < Items.Count; i++ )
        {
          if ((Items[i] is TankSegmentCone) || (Items[i] is TankSegmentPyramid))
          {
            Items[i].Npts = epsPoints;
          }
        }
      }

     

      //calcualte tank volume and linearisation curve at the same time
      double sumVolume = 0.0;
      double abglSpan = 0.0;//abstand zwischen abglhe0, zwischen den segmente 
      double circegFlaeche = 0.0;


      int indexPoint = 1;
      // Starts at the last item, which Initialize placed at Habs 0, so abglSpan and sumVolume grow
      // upward point by point.
      for (int i = Items.Count - 1; i >= 0; i--) //from top to bottom
      {

        if (Items[i].InRange == true)
        {
          double tankVolume = 0.0;
          double sumCircle = 0.0;
          double swap = 0.0;

          double segmentHeight = Items[i].H100 - Items[i].H0;

          if ((Items[i] is TankSegmentBox) || (Items[i] is TankSegmentCylinder))
          {
            if (Items[i] is TankSegmentCylinder)
            {
              tankVolume = Math.PI * ((Items[i] as TankSegmentCylinder).Diameter) *
                                     ((Items[i] as TankSegmentCylinder).Diameter) / 4 * segmentHeight;
            }
            else
            {
              tankVolume = (Items[i] as TankSegmentBox).XWidth * (Items[i] as TankSegmentBox).YWidth * segmentHeight;
            }


            sumVolume += tankVolume;
            abglSpan += segmentHeight;

            yp[indexPoint] = sumVolume;
            xp[indexPoint] = abglSpan;

            indexPoint++;
          }
          else //segments with many points
          {

            // Cone and pyramid volumes are computed from the segment base; the value at H0 (j = 0)
            // is kept in swap, so each point counts only the volume above the clip.
            double deltaSegmentHeight = segmentHeight / Items[i].Npts;


            for (int j = 0; j <= Items[i].Npts; j++)
            {
              double tankHeight = j * deltaSegmentHeight + Items[i].H0; //tankHeight

              if (Items[i] is TankSegmentCone)
              {
                TankSegmentCone item = Items[i] as TankSegmentCone;
                // The diameter is interpolated linearly and halved to a radius; π/3·t·(rb² + r² +
                // rb·r) is the frustum volume up to t. Equal diameters of 2 reduce it to π·t.
                double Diameter = item.DiameterBottom + (item.DiameterTop - item.DiameterBottom) * tankHeight / item.Height;
                Diameter = Diameter / 2;
                circegFlaeche = item.DiameterBottom * item.DiameterBottom / 4 + Diameter * Diameter + item.DiameterBottom / 2 * Diameter;
                tankVolume = Math.PI / 3 * tankHeight * circegFlaeche;
              }
              else
              {
                TankSegmentPyramid item = Items[i] as TankSegmentPyramid;
                double XDiameter = (item.XWidthBottom + (item.XWidthTop - item.XWidthBottom) * tankHeight / item.Height) / 2;
                double YDiameter = (item.YWidthBottom + (item.YWidthTop - item.YWidthBottom) * tankHeight / item.Height) / 2;

                // Volume of a linearly tapering rectangular section with half-widths XDiameter and
                // YDiameter; constant widths 2 by 3 make the bracket 18 and the volume 6·t.
                circegFlaeche = (item.XWidthBottom * item.YWidthBottom + 4 * XDiameter * YDiameter
                                                  + item.XWidthBottom * YDiameter + item.YWidthBottom * XDiameter);

                tankVolume = circegFlaeche / 3 * tankHeight;

              }

              if (j == 0) 
              {
                swap = tankVolume; 
              }
              else
              {
                yp[indexPoint] = sumVolume + (tankVolume - swap);
                xp[indexPoint] = abglSpan + j * deltaSegmentHeight;
                indexPoint++;

              }
            }

            abglSpan += Items[i].H100 - Items[i].H0;
            sumVolume += (tankVolume - swap);


          }
        }
      }

      np = indexPoint;

      // Converts both axes to percent of total span and volume and pins the final array slot to
      // 100; skipped when sumVolume is not positive.
      if (sumVolume > 0)
      {
        for (int i = 0; i < xp.Length; i++ )
        {
          yp[i] = (yp[i] / (sumVolume / 100));
          xp[i] = (xp[i] / (abglSpan / 100));
        }
        xp[xp.Length - 1] = 100.0;
        yp[xp.Length - 1] = 100.0;
      }
   

      vol_0 = 0.0;
      vol_100 = sumVolume;    

      return true;
    }

    /// <summary>
    /// Each failing segment adds one message keyed by its index; an empty list validates as true.
    /// </summary>
    public override bool Validate()
    {
      bool rc = true;
      validationResult.Clear();

      for (int i = 0; i < Items.Count; i++)
      {
        if (!Items[i].Validate())
        {
          ErrorMessage msg = new ErrorMessage("Segment " + i.ToString(), "klara_sId_238");
          validationResult.Add(msg);
          rc = false;
        }
      }



      valid = rc;

      return (rc);
    } //Validate

    /// <summary>
    /// An index at or past the end appends. With autoInitialize the height comes from the next
    /// segment if there is one, otherwise from the previous one, and stays 0 with neither.
    /// </summary>
    public void InsertSegment (TankSegment newSeg, int index, bool autoInitialize)
    {
      if (index >= Items.Count)
      {
        Items.Add(newSeg);
        index = Items.IndexOf(newSeg);
      }
      else
      {
        Items.Insert(index, newSeg);
      }

      if (autoInitialize)
      {
        int predIndex;
        int succIndex;
        double xDim = 0.0;
        double yDim = 0.0;
        double xDimPrev = 0.0;
        double yDimPrev = 0.0;
        double height = 0.0;

        predIndex = index - 1;
        succIndex = index + 1;

        if (predIndex >= 0)
        {
          TankSegment prev = Items[predIndex];
          height = prev.Height;
          // The previous segment's bottom dimensions fill both pairs, so with no successor the new
          // segment has the same size at top and bottom.
          prev.GetBottomDimensions(ref xDim, ref yDim);
          xDimPrev = xDim;
          yDimPrev = yDim;
        }

        if (succIndex < Items.Count)
        {
          TankSegment next = Items[succIndex];
          height = next.Height;
          // The next segment's top dimensions replace only the Prev pair, which sets the new
          // segment's bottom; xDim and yDim take them only while still 0.
          next.GetTopDimensions(ref xDimPrev, ref yDimPrev);
          if (xDim == 0.0)
            xDim = xDimPrev;
          if (yDim == 0.0)
            yDim = yDimPrev;
        }

        newSeg.Height = height;

        if (newSeg is TankSegmentBox)
        {
          (newSeg as TankSegmentBox).XWidth = xDim;
          (newSeg as TankSegmentBox).YWidth = yDim;
        }
        
        if (newSeg is TankSegmentCone)
        {
          (newSeg as TankSegmentCone).DiameterBottom = xDimPrev;
          (newSeg as TankSegmentCone).DiameterTop = xDim;
        }

        if (newSeg is TankSegmentCylinder)
        {
          (newSeg as TankSegmentCylinder).Diameter = xDim;
        }

        if (newSeg is TankSegmentPyramid)
        {
          (newSeg as TankSegmentPyramid).XWidthBottom = xDimPrev;
          (newSeg as TankSegmentPyramid).YWidthBottom = yDimPrev;
          (newSeg as TankSegmentPyramid).XWidthTop = xDim;
          (newSeg as TankSegmentPyramid).YWidthTop = yDim;
        }
      }
    }

    public override void ChangeValues (double dFactor)
    {
      foreach (TankSegment seg in Items)
      {
        seg.ChangeValues(dFactor);
      }
    }
   
    /// <summary>
    /// Header is 3 bytes (type 5, a 1, the unit code), then three floats and a one-byte segment
    /// count, which keeps only the low 8 bits above 255; each segment then appends its block
    /// through Store.
    /// </summary>
    public override ArrayList GetBytesForLinearizationDocu(DtmMethodArgument arg, float fadingOutH1, float fadingOutH2, int unitCode, float sensorPosition)
    {
      ArrayList docuBytes = new ArrayList();
      docuBytes.Add((byte)5);   // Container type 5: Geometry with segments documentation
      docuBytes.Add((byte)1);
      docuBytes.Add((byte)unitCode);

      ByteArray.FloatToBytesVVO3((float)fadingOutH1, docuBytes);
      ByteArray.FloatToBytesVVO3((float)fadingOutH2, docuBytes);

      ByteArray.FloatToBytesVVO3((float)sensorPosition, docuBytes);

      docuBytes.Add((byte)Items.Count);

      for (int i = 0; i < Items.Count; i ++)
      {
        Items[i].Store(docuBytes);
      }

      return docuBytes;
    }

    /// <summary>
    /// Starts after the 3 header bytes and reads each segment as one type byte plus five floats, 21
    /// bytes; an unknown type code consumes its block but adds no segment.
    /// </summary>
    public static void ReadFromLinearizationDocu(DtmMethodArgument arg, byte[] bytes)
    {
      int n;
      byte segmentType;

      n = 3;

      // Tank geometry: Segments

      arg.Variables.GetVariable("LinAssist_VesselType").ValueInt = 4;

      // Fading out range
      arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;

      // Socket correction
      arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = ByteArray.BytesToFloatVVO3(bytes, n);
      n += 4;
      arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;

      // Segmented geometry

      byte segCount = bytes[n];
      n++;

      TankDefinitionSegment tds = new TankDefinitionSegment();
      for (byte i = 0; i < segCount; i ++)
      {
        segmentType = bytes[n];
        n++;

        float h = ByteArray.BytesToFloatVVO3(bytes, n);
        n += 4;

        float width1 = ByteArray.BytesToFloatVVO3(bytes, n);
        n += 4;

        float lengthY1 = ByteArray.BytesToFloatVVO3(bytes, n);
        n += 4;

        float width2 = ByteArray.BytesToFloatVVO3(bytes, n);
        n += 4;

        float lengthY2 = ByteArray.BytesToFloatVVO3(bytes, n);
        n += 4;

        switch (segmentType)
        {
          case 0: //Box
          {
            TankSegmentBox newSeg = new TankSegmentBox();
            newSeg.XWidth = width1;
            newSeg.YWidth = lengthY1;
            newSeg.Height = h;
            tds.Items.Add(newSeg);
          } break;
          case 1: //Pyramid
          {
            TankSegmentPyramid newSeg = new TankSegmentPyramid();
            // For pyramids and cones the first width pair is the top and the second the bottom;
            // boxes and cylinders leave the extra fields unused.
            newSeg.XWidthTop = width1;
            newSeg.YWidthTop = lengthY1;
            newSeg.XWidthBottom = width2;
            newSeg.YWidthBottom = lengthY2;
            newSeg.Height = h;
            tds.Items.Add(newSeg);
          } break;
          case 2: //Cylinder
          {
            TankSegmentCylinder newSeg = new TankSegmentCylinder();
            newSeg.Diameter = width1;
            newSeg.Height = h;
            tds.Items.Add(newSeg);
          } break;
          case 3: //Cone
          {
            TankSegmentCone newSeg = new TankSegmentCone();
            newSeg.DiameterTop = width1;
            newSeg.DiameterBottom = width2;
            newSeg.Height = h;
            tds.Items.Add(newSeg);
          } break;
        }
      }

      arg.Variables.GetVariable("LinAssist_Segments").ValueStr = tds.Serialize();
    }
  }
}
