/*
 * Works with the Civil 3D roadway COM document that belongs to a session. ExportLandXML and
 * ImportLandXML send the LandXML out and in commands to that document, with the file name quoted.
 * Export goes ahead only when the document has at least one corridor. DumpCorridors writes a
 * line-per-value text listing of each corridor's baselines: alignment entities, profile entities,
 * regions, applied assemblies and their calculated points. Failures are passed to Trace.Message
 * instead of being thrown.
 */
using System;
using System.IO;

using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.AECC.Interop.Roadway;
using Autodesk.AECC.Interop.UiRoadway;

namespace SelvaRel
{
public class Exchange
{
    /// <summary>
    /// sFileName only decides whether the call proceeds; the listing is written to the fixed path
    /// set below.
    /// </summary>
    public static void DumpCorridors(int hSession, string sFileName)
    {
        // Only the empty string returns here; a null name passes this test.
        if (sFileName == string.Empty)
        {
            return;
        }

        bool isExportingCivil = false;
        SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

        {
            // Any exception during this probe, such as a missing roadway application or a document
            // of another type, leaves isExportingCivil false, and the method returns without
            // output.
            try
            {
                Autodesk.AECC.Interop.UiRoadway.AeccRoadwayDocument roadDoc = (Autodesk.AECC.Interop.UiRoadway.AeccRoadwayDocument)session.CurrentRoadApplication.ActiveDocument;
                AeccCorridors corridors = roadDoc.Corridors;
                if (!isExportingCivil && corridors != null && corridors.Count > 0)
                {
                    isExportingCivil = true;
                }
            }
            catch (System.Exception)
            {
            }
        }

        if (!isExportingCivil)
        {
            return;
        }

        try
        {
            Autodesk.AECC.Interop.UiRoadway.AeccRoadwayDocument roadDoc = (Autodesk.AECC.Interop.UiRoadway.AeccRoadwayDocument)session.CurrentRoadApplication.ActiveDocument;
            AeccCorridors corridors = roadDoc.Corridors;
            if (corridors != null)
            {
                string fname = "d:\\roadway.txt";
                // The writer opens in append mode, so each call adds to the end of the same file.
                StreamWriter w = new StreamWriter(fname, true);

                foreach (AeccCorridor corridor in corridors)
                {
                    w.WriteLine("corridor:" + corridor.Name);
                    AeccBaselines baselines = corridor.Baselines;
                    w.WriteLine("baselines count:" + baselines.Count.ToString());
                    // Each baseline produces three groups in turn: horizontal alignment entities,
                    // profile entities and regions.
                    foreach (AeccBaseline baseline in baselines)
                    {
                        Autodesk.AECC.Interop.Land.AeccAlignment alignment = baseline.Alignment;
                        Autodesk.AECC.Interop.Land.AeccAlignmentEntities entities = alignment.Entities;
                        foreach (Autodesk.AECC.Interop.Land.AeccAlignmentEntity entity in entities)
                        {
                            // Only tangents, arcs and spirals are written, each as a tag line
                            // followed by start station, end station and length. Other entity
                            // types produce no lines.
                            switch (entity.Type)
                            {
                            case Autodesk.AECC.Interop.Land.AeccAlignmentEntityType.aeccTangent:
                                {
                                    Autodesk.AECC.Interop.Land.AeccAlignmentTangent tangent = entity as Autodesk.AECC.Interop.Land.AeccAlignmentTangent;
                                    w.WriteLine("tangent");
                                    w.WriteLine(tangent.StartingStation);
                                    w.WriteLine(tangent.EndingStation);
                                    w.WriteLine(tangent.Length);
                                }
                                break;
                            case Autodesk.AECC.Interop.Land.AeccAlignmentEntityType.aeccArc:
                                {
                                    Autodesk.AECC.Interop.Land.AeccAlignmentArc arc = entity as Autodesk.AECC.Interop.Land.AeccAlignmentArc;
                                    w.WriteLine("arc");
                                    w.WriteLine(arc.StartingStation);
                                    w.WriteLine(arc.EndingStation);
                                    w.WriteLine(arc.Length);
                                }
                                break;
                            case Autodesk.AECC.Interop.Land.AeccAlignmentEntityType.aeccSpiral:
                                {
                                    Autodesk.AECC.Interop.Land.AeccAlignmentSpiral spiral = entity as Autodesk.AECC.Interop.Land.AeccAlignmentSpiral;
                                    w.WriteLine("spiral");
                                    w.WriteLine(spiral.StartingStation);
                                    w.WriteLine(spiral.EndingStation);
                                    w.WriteLine(spiral.Length);
                                }
                                break;
                            }
                        }


                        Autodesk.AECC.Interop.Land.AeccProfile profile = baseline.Profile;
                        Autodesk.AECC.Interop.Land.AeccProfileEntities pentities = profile.Entities;
                        // Profile tangents are tagged vtangent and symmetric parabolas vparabola.
                        // Other profile entity types are skipped.
                        foreach (Autodesk.AECC.Interop.Land.IAeccProfileEntity pentity in pentities)
                        {
                            switch (pentity.Type)
                            {
                            case Autodesk.AECC.Interop.Land.AeccProfileEntityType.aeccProfileEntityTangent:
                                {
                                    Autodesk.AECC.Interop.Land.IAeccProfileTangent tangent = pentity as Autodesk.AECC.Interop.Land.IAeccProfileTangent;
                                    w.WriteLine("vtangent");
                                    w.WriteLine(tangent.StartStation);
                                    w.WriteLine(tangent.EndStation);
                                    w.WriteLine(tangent.Length);
                                }
                                break;
                            case Autodesk.AECC.Interop.Land.AeccProfileEntityType.aeccProfileEntityCurveSymmetricParabola:
                                {
                                    Autodesk.AECC.Interop.Land.IAeccProfileCurveParabolic parabola = pentity as Autodesk.AECC.Interop.Land.IAeccProfileCurveParabolic;
                                    w.WriteLine("vparabola");
                                    w.WriteLine(parabola.StartStation);
                                    w.WriteLine(parabola.EndStation);
                                    w.WriteLine(parabola.Length);
                                }
                                break;
                            }
                        }

                        AeccBaselineRegions regions = baseline.BaselineRegions;
                        foreach (AeccBaselineRegion region in regions)
                        {
                            w.WriteLine("region");
                            w.WriteLine(region.StartStation);
                            w.WriteLine(region.EndStation);

                            AeccAppliedAssemblies assemblies = region.AppliedAssemblies;
                            // The i-th entry of Stations is read as the station of the i-th
                            // applied assembly.
                            for (int i = 0; i < assemblies.Count; ++i)
                            {
                                AeccAppliedAssembly assembly = assemblies.Item(i);
                                double station = assemblies.Stations[i];
                                w.WriteLine("applied assembly");
                                w.WriteLine("station = " + station);
                                AeccCalculatedPoints points = assembly.GetPoints();
                                foreach (AeccCalculatedPoint point in points)
                                {
                                    // Every element of the array is written on an "offset=" line,
                                    // whatever it represents. If the cast fails, the exception
                                    // ends the whole dump.
                                    double[] coordinates = (double[])point.StationOffsetElevationToSubassembly;
                                    w.WriteLine("point");
                                    foreach (double d in coordinates)
                                    {
                                        w.WriteLine("offset=" + d);
                                    }
                                    AeccCorridorCodes codes = point.CorridorCodes;
                                    foreach (string code in codes)
                                    {
                                        w.WriteLine("code=" + code);
                                    }
                                }
                            }
                        }
                    }
                }
                // A "---" line followed by a line of spaces closes this dump and sets it apart
                // from the next appended one.
                w.WriteLine("---");
                w.WriteLine("   ");
                w.Close();
            }
        }
        catch (System.Exception ex)
        {
            AlnoTro.Trace.Message("ExportLandXML failed: " + ex.Message);
        }
    }

    /// <summary>
    /// Only an empty name returns early. A null name passes that test and becomes an empty file
    /// name below.
    /// </summary>
    public static void ExportLandXML(int hSession, string sFileName)
    {
        if (sFileName == string.Empty)
        {
            return;
        }

        bool isExportingCivil = false;
        SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

        {
            try
            {
                Autodesk.AECC.Interop.UiRoadway.AeccRoadwayDocument roadDoc = (Autodesk.AECC.Interop.UiRoadway.AeccRoadwayDocument)session.CurrentRoadApplication.ActiveDocument;
                AeccCorridors corridors = roadDoc.Corridors;
                if (!isExportingCivil && corridors != null && corridors.Count > 0)
                {
                    isExportingCivil = true;
                }
            }
            catch (System.Exception)
            {
            }
        }

        if (!isExportingCivil)
        {
            return;
        }

        try
        {
            Autodesk.AECC.Interop.UiRoadway.AeccRoadwayDocument roadDoc = (Autodesk.AECC.Interop.UiRoadway.AeccRoadwayDocument)session.CurrentRoadApplication.ActiveDocument;
            if (roadDoc != null)
            {
                // Quotes, carriage returns and line feeds are removed so the name cannot close the
                // quoted argument or submit the command early. For example, a"b, then a line
                // break, then c becomes abc.
                string fileName = (sFileName ?? string.Empty).Replace("\"", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
                // The leading underscore and dot select the global, non-redefined command, and the
                // hyphen selects its command-line form. The trailing newline submits the line.
                roadDoc.SendCommand("_.-landxmlout \"" + fileName + "\" \n");
            }
        }
        catch (System.Exception ex)
        {
            AlnoTro.Trace.Message("ExportLandXML failed: " + ex.Message);
        }
    }

    /// <summary>
    /// Sends the import command to the same document as the export, without the corridor check:
    /// importing is what brings corridors.
    /// </summary>
    public static void ImportLandXML(int hSession, string sFileName)
    {
        if (sFileName == string.Empty)
        {
            return;
        }

        // No corridor check is made here, so any roadway document receives the command.
        SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

        try
        {
            Autodesk.AECC.Interop.UiRoadway.AeccRoadwayDocument roadDoc = (Autodesk.AECC.Interop.UiRoadway.AeccRoadwayDocument)session.CurrentRoadApplication.ActiveDocument;
            if (roadDoc != null)
            {
                // Cleaned as for the export, since the name is embedded in the same kind of
                // quoted command line.
                string fileName = (sFileName ?? string.Empty).Replace("\"", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
                roadDoc.SendCommand("_.-landxmlin \"" + fileName + "\" \n");
            }
        }
        catch (System.Exception ex)
        {
            // The exception is reported and not rethrown, so COM callers get no error from a
            // failed import.
            AlnoTro.Trace.Message("ImportLandXML failed: " + ex.Message);
        }
    }
}
}
