/*
 * Gives session-based callers access to drawing layers. Each method resolves hSession to a session
 * and takes that session's current database and transaction. Layers are exchanged as long handles
 * rather than ObjectIds, so a handle returned by Create or listed by GetObjectIdCollection can be
 * passed back to Get. Layer records are opened through the session's current transaction, so one
 * has to be active when these methods run.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

using WelneNix;

namespace AlnoTro
{
  public class Layer
  {
    #region Layer Methods

    public static long Create(int hSession, string name)
    {
      SelvaRel.Civil3DSession session =
        SelvaRel.Civil3DSessions.GetSession(hSession);

      Database db = session.CurrentDatabase;
      Transaction trans = session.CurrentTransaction;

      ObjectId lay_id = DatabaseServices.CreateOrReturnLayer(name, db, trans);

      // The ObjectId is converted to a handle because callers outside this class identify layers
      // by long values.
      return DatabaseServices.ObjectIdToHandle(lay_id);
    }

    public static long Create(int hSession, string name, int color, int line_style,
      int line_width, int point_symbol, int area_fill_style, int area_transparency)
    {
      SelvaRel.Civil3DSession session =
        SelvaRel.Civil3DSessions.GetSession(hSession);

      Database db = session.CurrentDatabase;
      Transaction trans = session.CurrentTransaction;

      ObjectId lay_id = DatabaseServices.CreateOrReturnLayer(name, db, trans);
      LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(lay_id, OpenMode.ForWrite);

      // The incoming color is a Win32 color integer, and it is converted to a system color before
      // the AutoCAD color is built from it.
      ltr.Color = Color.FromColor(Conversions.ConvertFromWin32Color(color));
      LinetypeTable lt = (LinetypeTable)(db.TransactionManager.GetObject(
        db.LinetypeTableId, OpenMode.ForWrite, false));

      // The style number is mapped to a linetype name. If the table already holds that name its
      // record is reused, and otherwise Polyline.CreateStandardLineStyle adds one. Both branches
      // assign a linetype to the layer.
      String lsstr = Polyline.LineTypeToString(line_style);
      if (lt.Has(lsstr))
      {
        ObjectId lt_id = lt[lsstr];
        ltr.LinetypeObjectId = lt_id;
      }
      else
      {
        ObjectId lt_id = Polyline.CreateStandardLineStyle(line_style, lt, trans);
        ltr.LinetypeObjectId = lt_id;
      }

      // The width arrives in pixels and is converted to an AutoCAD line weight.
      ltr.LineWeight = Conversions.LineWeightFromPixels(line_width);

      return DatabaseServices.ObjectIdToHandle(lay_id);
    }

    public static void GetObjectIdCollection(int hSession, out IEnumerator enumerator)
    {
      SelvaRel.Civil3DSession session =
        SelvaRel.Civil3DSessions.GetSession(hSession);

      Database db = session.CurrentDatabase;
      Transaction trans = session.CurrentTransaction;

      // Each handle is stored as a boxed long in an untyped ArrayList, so callers must unbox the
      // enumerator's items as long.
      ArrayList oic = new ArrayList();

      ObjectId LayerTableId = db.LayerTableId;
      LayerTable LayTab = (LayerTable)(trans.GetObject(LayerTableId, OpenMode.ForRead));
      foreach (ObjectId ltrId in LayTab)
      {
        LayerTableRecord layer =
          trans.GetObject(ltrId, OpenMode.ForRead) as LayerTableRecord;
        // The as-cast with a null check skips any table entry that does not open as a
        // LayerTableRecord.
        if (layer != null)
        {
          long l_id = DatabaseServices.ObjectIdToHandle(ltrId);
          oic.Add(l_id);
        }
      }

      // The enumerator runs over a finished local list, so it reflects the layer table only as it
      // was during this call.
      enumerator = oic.GetEnumerator();
    }

    public static void Get(int hSession, long handle,
      out string name, out int color, out int line_style,
      out int line_width, out int point_symbol,
      out int area_fill_style, out int area_transparency,
      out bool is_hidden)
    {
      // Out parameters must be assigned before the method returns. These zero defaults are what
      // the caller gets for line style, width, point symbol, fill style and transparency, because
      // the code below reads only name, hidden flag and color.
      name = string.Empty;
      color = 0;
      line_style = 0;
      line_width = 0;
      point_symbol = 0;
      area_fill_style = 0;
      area_transparency = 0;
      is_hidden = false;

      SelvaRel.Civil3DSession session =
        SelvaRel.Civil3DSessions.GetSession(hSession);

      Database db = session.CurrentDatabase;
      Transaction trans = session.CurrentTransaction;

      ObjectId lay_id =
        DatabaseServices.HandleToObjectId(handle, db);

      LayerTableRecord record =
        trans.GetObject(lay_id, OpenMode.ForRead) as LayerTableRecord;

      name = record.Name;
      is_hidden = record.IsHidden;
      // This is the reverse of Create's conversion: the layer's color value is turned back into a
      // plain integer through ConvertFromSystemColor.
      color = Conversions.ConvertFromSystemColor(record.Color.ColorValue);
    }

    #endregion
  }
}
