/*
 * Creates Civil 3D COGO points in a session's active document and reads points back for a caller
 * that works with 64-bit ids. Create and the setters use database handles: Create returns the new
 * point's handle, and FindPoint turns that handle back into the point. GetObjectIdCollection fills
 * the session's InternalCollection with snapshots of the points in model space and in blocks
 * inserted there, and hands out their list indices. Get reads those snapshots by index, so it must
 * follow a GetObjectIdCollection call, and its ids are not handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Geometry;
using WelneNix;
using SelvaRel;
using Trace = AlnoTro.Trace;
using AeccLandPoint = Autodesk.AECC.Interop.Land.AeccPoint;

namespace AlnoTro
{
	public static class AeccPoint
	{
		public static Int64 Create(Int32 hSession, string name, string layer_name, string description, Double n, Double e, Double h)
		{
			Civil3DSession session = Civil3DSessions.GetSession(hSession);
			AeccApplication app = session.CurrentAeccApplication;
			IAeccDocument oDocument = (IAeccDocument)app.ActiveDocument;
			AeccPoints points = oDocument.Points;
			// The array is easting, northing, height, so n and e swap places here; Get undoes this
			// by reading Y as northing.
			AeccLandPoint point = points.Add(new double[3] { e, n, h });
			point.Name = name;
			point.Description = description;
			AcadLayers layers = oDocument.Layers;
			AcadLayer layer = null;
			// If Item throws, layer stays null and the layer is added below, so the layer named by
			// layer_name exists before point.Layer is set.
			try
			{
				layer = layers.Item(layer_name);
			}
			catch
			{
			}

			if (layer == null)
			{
				layers.Add(layer_name);

			}

			point.Layer = layer_name;

			return AeccDatabaseServices.ObjectIdToHandle(point.ObjectID);
		}
		/// <summary>
		/// Same steps as the first overload, then sets the point style from the style number and
		/// the label style held on the session.
		/// </summary>
		public static Int64 Create(Int32 hSession, string name, string layer_name, string description, Double n, Double e, Double h, Int32 color, Int32 style)
		{
			Civil3DSession session = Civil3DSessions.GetSession(hSession);
			AeccApplication app = session.CurrentAeccApplication;
			IAeccDocument oDocument = (IAeccDocument)app.ActiveDocument;
			AeccPoints points = oDocument.Points;
			AeccLandPoint point = points.Add(new double[3] { e, n, h });
			point.Name = name;
			point.Description = description;
			AcadLayers layers = oDocument.Layers;
			AcadLayer layer = null;
			try
			{
				layer = layers.Item(layer_name);
			}
			catch
			{
			}

			if (layer == null)
			{
				layers.Add(layer_name);

			}

			point.Layer = layer_name;

			point.Style = PointStyle.GetAeccPointStyle(hSession, style);
			point.LabelStyle = session.AeccPointLabelStyle;

			return AeccDatabaseServices.ObjectIdToHandle(point.ObjectID);
		}
		//color
		public static void SetColor(Int32 hSession, Int64 id, Int32 color)
		{
			AeccLandPoint point = FindPoint(hSession, id);

			// A set ByLayer flag gives ByLayer; otherwise the value is a Win32 colour.
			AcadAcCmColor trueColor = point.TrueColor;
			if ((color & Utility.GetByLayerFlag32()) == 0)
			{
				System.Drawing.Color rgb = Conversions.ConvertFromWin32Color(color);
				trueColor.SetRGB(rgb.R, rgb.G, rgb.B);
			}
			else
			{
				trueColor.ColorMethod = AcColorMethod.acColorMethodByLayer;
			}
			point.TrueColor = trueColor;
		}
		//style
		public static void SetStyle(Int32 hSession, Int64 id, Int32 style)
		{
			AeccLandPoint point = FindPoint(hSession, id);
			point.Style = PointStyle.GetAeccPointStyle(hSession, style);
		}

		/// <summary>
		/// The point whose handle Create returned, looked up in the active Civil document's database.
		/// </summary>
		private static AeccLandPoint FindPoint(Int32 hSession, Int64 id)
		{
			AeccApplication app = Civil3DSessions.GetSession(hSession).CurrentAeccApplication;
			IAeccDatabase database = (IAeccDatabase)app.ActiveDocument.Database;
			return (AeccLandPoint)database.ObjectIdToObject(AeccDatabaseServices.HandleToObjectId(id));
		}

		public static string GetPointNumberAsString(Int32 hSession, Int64 point_id)
		{
			// Turns the handle returned by Create back into the point of the current database.
			return FindPoint(hSession, point_id).Number.ToString();
		}

		/// <summary>
		/// Each call clears the session's cached snapshots, so indices from an earlier call no
		/// longer mean the same point for Get. The enumerator yields the indices as boxed Int64
		/// values in the order they were added: model-space points first, then block points.
		/// </summary>
		public static void GetObjectIdCollection(Int32 hSession, out IEnumerator enumerator)
		{
			Civil3DSession session = Civil3DSessions.GetSession(hSession);
			ArrayList ids = new ArrayList();
			session.AeccPoints.Clear();

			// A failure in this pass is swallowed; indices added before it stay in the list, and
			// the block pass still runs.
			try
			{
				AeccApplication acad_app = session.CurrentAeccApplication;
				AeccDocument doc = (AeccDocument)acad_app.ActiveDocument;
				AeccPoints aecc_pts = doc.Points;
				if (aecc_pts != null)
				{
					foreach (AeccLandPoint pt in aecc_pts)
					{
						Int64 id = session.AeccPoints.Add(pt, Matrix3d.Identity);
						ids.Add(id);
					}
				}
			}
			catch { }

			try
			{
				AeccApplication acad_app = session.CurrentAeccApplication;
				AeccDocument doc = (AeccDocument)acad_app.ActiveDocument;
				AcadBlocks acad_blocks = doc.Blocks;
				AcadModelSpace modelspace = doc.ModelSpace;
				foreach (AcadEntity ent in modelspace)
				{
					if (ent is AcadBlockReference)
					{
						AcadBlockReference block_ref = ent as AcadBlockReference;
						AcadBlock block = acad_blocks.Item(block_ref.Name);
						// A block inserted twice yields its points twice, each with the matrix of
						// its own reference.
						foreach (object ent_ in block)
						{
							if (ent_ is AeccLandPoint)
							{
								AeccLandPoint aecc_pt = ent_ as AeccLandPoint;
								// Maps block coordinates into model space for this reference, so
								// the snapshot stores drawing positions.
								Matrix3d matrix = AeccDatabaseServices.GetTransformMatrix(block_ref, block);
								Int64 id = session.AeccPoints.Add(aecc_pt, matrix);
								ids.Add(id);
							}
						}
					}
				}
			}
			catch { }

			enumerator = ids.GetEnumerator();
		}

		public static void Get(Int32 hSession, Int64 id, out string name, out string layer_name, out Double n, out Double e, out Double h, out string raw_description)
		{
			Civil3DSession session = Civil3DSessions.GetSession(hSession);
			InternalRepresentation internalRepresentation = session.AeccPoints.Get(id);
			name = internalRepresentation.Name;
			layer_name = internalRepresentation.LayerName;
			// X carries easting and Y northing, the order Create takes.
			n = internalRepresentation.Position.Y;
			e = internalRepresentation.Position.X;
			h = internalRepresentation.Position.Z;
			raw_description = internalRepresentation.RawDescription;
		}

		internal class InternalRepresentation
		{
			public InternalRepresentation(AeccLandPoint pt, Matrix3d transform)
			{
				Name = pt.Name;
				// An unnamed point is shown by its number; for example, number 17 gives the name
				// "17".
				if (Name == string.Empty) Name = pt.Number.ToString();
				LayerName = pt.Layer;
				Point3d ptNew = new Point3d(pt.Easting, pt.Northing, pt.Elevation);
				// For model-space points the identity matrix leaves easting, northing and
				// elevation unchanged.
				Position = new CoordPoint(ptNew.TransformBy(transform));
				RawDescription = pt.RawDescription;
			}
			public string Name { get; private set; }				//name
			public string LayerName { get; private set; }			//layer_name
			public CoordPoint Position { get; private set; }		//x y z
			public string RawDescription { get; private set; }		//RawDescription
		}

		/// <summary>
		/// Session-owned list of point snapshots, where each id is the snapshot's position in the
		/// list.
		/// </summary>
		internal class InternalCollection
		{
			private List<InternalRepresentation> m_Container;

			public InternalCollection()
			{
				m_Container = new List<InternalRepresentation>();
			}
			public void Clear()
			{
				m_Container.Clear();
			}
			public Int64 Add(AeccLandPoint pt, Matrix3d transform)
			{
				InternalRepresentation internalRepresentation = new InternalRepresentation(pt, transform);
				// The index is the count before adding, so the first point gets 0 and the next one
				// 1.
				Int64 index = m_Container.Count;
				m_Container.Add(internalRepresentation);
				return index;
			}
			public InternalRepresentation Get(Int64 index)
			{
				// The id is narrowed to int; an id outside the list makes the List indexer throw
				// ArgumentOutOfRangeException.
				return m_Container[(int)index];
			}
		}
	}
}
