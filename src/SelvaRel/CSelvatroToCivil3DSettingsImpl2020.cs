/*
 * Exposes per-session unit and text-size settings to COM clients. Setters and getters forward to
 * Settings, except the text size, which is written directly onto the session's
 * CurrentGlobalSettings. Every call traps exceptions and reports them to AlnoTro.Trace.Message
 * instead of rethrowing.
 */
using System;
using System.EnterpriseServices;
using System.Runtime.InteropServices;

namespace SelvaRel
{
    [Guid("E9EEBFF8-6032-41E7-85D9-116096C55122")]
    [ProgId("ZallaNor.CSelvatroToCivil3DSettingsImpl2020")]
    [ComVisible(true)]   
    public class CSelvatroToCivil3DSettingsImpl2020 : ServicedComponent, ISelvatroToCivil3DSettings
    {
        public void Settings_SetDistanceUnits(int hSession, int units)
        {
            try {
                Settings.SetDistanceUnits(hSession, units);
            }
            catch (Exception e) {
                AlnoTro.Trace.Message(e);
            }
        }

        public void Settings_SetAngleUnits(int hSession, int units)
        {
            try {
                Settings.SetAngleUnits(hSession, units);
            }
            catch (Exception e) {
                AlnoTro.Trace.Message(e);
            }
        }

        public void GlobalSettings_SetTextSize(int hSession, double text_size)
        {
            try {
                // The session is looked up by handle on each call, and any exception from the
                // lookup or from setting the property is caught below and only traced.
                Civil3DSessions.GetSession(hSession).CurrentGlobalSettings.TextSize = text_size;
            } catch (Exception e) {
                AlnoTro.Trace.Message(e);  
            }
        }

        public void Settings_GetDistanceUnits(int hSession, out int units)
        {
            // Assigned before the call because an out argument aliases the caller's variable, so a
            // caller still reads 0 if Settings.GetDistanceUnits throws before assigning units.
            units = 0;
            try {
                Settings.GetDistanceUnits(hSession, out units);
            }
            catch (Exception e) {
                AlnoTro.Trace.Message(e);
            }
        }
        
        public void Settings_GetAngleUnits(int hSession, out int units)
        {
            units = 0;
            try {
                Settings.GetAngleUnits(hSession, out units);
            }
            catch (Exception e) {
                AlnoTro.Trace.Message(e);
            }
        }
   }
}
