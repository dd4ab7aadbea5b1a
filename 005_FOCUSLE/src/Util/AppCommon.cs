/*
 * Provides the application's display name and reads its installed version from the Windows
 * uninstall registry entries each time AppVersion is read.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;

namespace FOCUSLE.Util
{
    public static class AppCommon
    {
        public static string AppName { get { return "FOCUS LE"; } }

        public static string AppVersion
        {
            get
            {
                // Both the native and the 32-bit-on-64-bit uninstall branches of
                // HKEY_LOCAL_MACHINE are searched, native first.
                string[] uninstall_reg_paths = new string[]
                {
                    @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
                    @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
                };
                foreach (string upath in uninstall_reg_paths)
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(upath))
                    {
                        if (key != null)
                        {
                            string[] sub_keys = key.GetSubKeyNames();
                            foreach (string sub_key in sub_keys)
                            {
                                using (RegistryKey result_key = key.OpenSubKey(sub_key))
                                {
                                    string display_name = (string)result_key.GetValue("DisplayName");
                                    string display_version = (string)result_key.GetValue("DisplayVersion");
                                    string publisher = (string)result_key.GetValue("Publisher");
                                    // An entry matches only if DisplayName equals AppName,
                                    // Publisher equals the fixed publisher string (both compared
                                    // ordinally and case-sensitively) and DisplayVersion is
                                    // non-empty; the first match wins.
                                    if (!String.IsNullOrEmpty(display_name) && display_name.Equals(AppName))
                                    {
                                        if (!String.IsNullOrEmpty(publisher) && publisher.Equals("VALVIRIA Co., Ltd."))
                                        {
                                            if (!String.IsNullOrEmpty(display_version))
                                            {
                                                // A fourth component is appended, so 1.2.3 becomes
                                                // 1.2.3.0.
                                                return display_version + ".0";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Returned when no entry matches, including when neither uninstall key can be
                // opened.
                return "999.999.999.999";
            }
        }
    }
}
