/*
 * Reads older settings from the current user's registry: up to ten recent files, the last document
 * and a dialog rectangle turned into a placement string. Settings.LoadSetting uses it when
 * Setting.xml cannot be read.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;

namespace Rankings
{
    public class RankingReg
    {
        public List<string> vMRUList { get; private set; } = new List<string>();
        public string Document { get; private set; } = string.Empty;
        public string WindowPlacement { get; private set; } = string.Empty;

        public bool LoadRegistry()
        {
            try
            {
                using (RegistryKey rKey = Registry.CurrentUser.OpenSubKey("Software\\MelvoLia\\Rankings\\1.00\\Recent File List"))
                {
                    // Values File1 to File10 are read in order and the first empty or absent one
                    // ends the list, so a blank File3 drops File4 onward; a missing key makes rKey
                    // null and ends it at File1.
                    for (int i = 1; i <= 10; i++)
                    {
                        string strVal = (string)rKey?.GetValue("File" + i, "");
                        if (string.IsNullOrEmpty(strVal)) break;
                        vMRUList.Add(strVal);
                    }
                }
                using (RegistryKey rKey = Registry.CurrentUser.OpenSubKey("Software\\MelvoLia\\Rankings\\1.00\\Settings"))
                {
                    // Unlike the first key, rKey here is used without a null check, so a missing
                    // Settings key ends in the catch below.
                    Document = (string)rKey.GetValue("Document");
                    byte[] val_d = (byte[])rKey.GetValue("RankDlg", null);
                    // Only a 16-byte value, four 32-bit integers x, y, cx, cy, becomes a
                    // placement; any other length, or no value, leaves it empty.
                    if (16 == val_d?.Length)
                    {
                        int x = BitConverter.ToInt32(val_d, 0);
                        int y = BitConverter.ToInt32(val_d, 4);
                        int cx = BitConverter.ToInt32(val_d, 8);
                        int cy = BitConverter.ToInt32(val_d, 12);
                        // With x=10, y=20, cx=800, cy=600 this yields
                        // "44,0,1,-1,-1,-1,-1,10,20,800,600".
                        WindowPlacement = string.Format("44,0,1,-1,-1,-1,-1,{0},{1},{2},{3}", x, y, cx, cy);
                    }
                }
            }
            catch
            {
                // Recent files already added before a failure stay in vMRUList, but the caller
                // ignores them when false is returned.
                return false;
            }
            return true;
        }
    }
}
