/*
 * Describes the layers used for point annotation. Each InfoLayer holds a base layer name, an ACI
 * color index, and an attribute name and tag, and it can prefix the name or the tag with a code
 * name. InfoLayers defines four fixed instances and turns one of them into a drawing layer inside
 * the caller's transaction, setting that layer's color.
 */
using System;

using Autodesk.AutoCAD.DatabaseServices;
using Color = Autodesk.AutoCAD.Colors.Color;

using WelneNix;

namespace AlnoTro
{
  public class InfoLayer
  {
    public InfoLayer(string layer_name, short layer_color,
      string attr_name, string attr_tag)
    {
      LayerName = layer_name;
      LayerColor = layer_color;
      AttrName = attr_name;
      AttrTag = attr_tag;
      // Index is taken from a static counter shared by every instance, so it records construction
      // order. The four InfoLayers fields get 0 to 3 in declaration order only if no other
      // InfoLayer was built first.
      Index = InfoLayerIndex++;
    }

    public string LayerName { get; private set; }
    public short LayerColor { get; private set; }
    public string AttrName { get; private set; }
    public string AttrTag { get; private set; }
    public int Index { get; private set; }

    /// <summary>
    /// For an empty code name the base LayerName comes back unchanged, and "K" gives "K_pntno". A
    /// null code name is not equal to String.Empty, so it gives "_pntno".
    /// </summary>
    public string GenerateLayerName(string code_name)
    {
      if (code_name != String.Empty)
      {
        return (code_name + "_" + LayerName);
      }
      else
      {
        return LayerName;
      }
    }

    /// <summary>
    /// This works like GenerateLayerName but on AttrTag: "K" with ElevationLayer gives "K_ELEV2".
    /// </summary>
    public string GenerateAttributeTag(string code_name)
    {
      if (code_name != String.Empty)
      {
        return (code_name + "_" + AttrTag);
      }
      else
      {
        return AttrTag;
      }
    }

    private static int InfoLayerIndex = 0;
  }

  public static class InfoLayers
  {
    public static InfoLayer NameLayer = new InfoLayer("pntno", 3,
      "POINT NUMBER", "PT#");

    public static InfoLayer ElevationLayer = new InfoLayer("pntelev", 2,
      "ELEVATION:", "ELEV2");

    public static InfoLayer CodeStyleLayer = new InfoLayer("pntdesc", 1,
      "DESCRIPTION:", "DESC2");

    public static InfoLayer AttributesLayer = new InfoLayer("pntattrs", 6,
      "ATTRIBUTES:", "P_ATTRS");

    public static ObjectId CreateOrReturnInfoLayer(InfoLayer il, string code_name, Database db, Transaction trans)
    {
      string layer_name = il.GenerateLayerName(code_name);
      ObjectId lay_id = DatabaseServices.CreateOrReturnLayer(layer_name, db, trans);
      LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(lay_id, OpenMode.ForWrite);
      // The color is written on every call, so a layer that already exists has its color reset to
      // the InfoLayer's index.
      ltr.Color = Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, il.LayerColor);
      return lay_id;
    }
  }
}
