/*
 * Builds the display name of a project item from its type, protocol, app and configuration
 * strings, shaped by the protocol selected in MainWindow. ToString picks GetAppName, GetConfName
 * or a plain join based on Type. It then turns spaces into underscores, lowercases the name for
 * some protocols, and lets FilterDuplicates drop repeated segments. The result reads the static
 * MainWindow.ProtocolName at call time, so the same item can print differently after that value
 * changes.
 */
using System;

namespace ProjectExporter
{
    public class ComboItem
    {
        public ComboItem() : this("", "", "", "")
        {
        }
        public string Type = "";
        public string Protocol = "";
        public string App = "";
        public string Conf = "";
        /// <summary>
        /// Neither constructor sets this; assign it afterwards to get the extra suffix and the
        /// special-name stripping in the KW01/KW40Z branches.
        /// </summary>
        public string SpecialName = "";
        public ComboItem(string type, string protocol, string app, string conf)
        {
            Type = type;
            Protocol = protocol;
            App = app;
            Conf = conf;
        }

        public override string ToString()
        {
            string ret = "";
            // Type matches "app" in any case but "conf" only in lower case. Any other type joins
            // protocol and app with "_" and appends Conf with no separator.
            if (Type.ToLower() == "app")
            {
                ret = GetAppName();
            }
            else if (Type == "conf")
            {
                ret = GetConfName();
            }
            else
            {
                ret = Protocol + "_" + App + Conf;
            }
            
            ret = ret.Replace(" ", "_");

            // The Kinetis Thread, KW01 and KW40Z paths get lowercase names, and the BeeStack match
            // keeps the case as it is.
            if (MainWindow.ProtocolName.ToLower() == MainWindow.KINETIS_THREAD_1_0_0.ToLower())
            {
                ret = ret.ToLower();
            }
            else if (MainWindow.ProtocolName.ToLower() == MainWindow.BEESTACK_DIR_5_0_0.ToLower())
            {
                
            }
            else if (MainWindow.ProtocolName.ToLower() == MainWindow.KW01_KSDK13_FWK513_PATH.ToLower()
                || MainWindow.ProtocolName.ToLower() == MainWindow.KW40Z_KSDK13_FWK513_PATH.ToLower())
            {
                ret = ret.ToLower();
            }
            // This runs last, so repeats created by joining the parts above are collapsed too.
            ret = FilterDuplicates(ret, "_");

            return ret;
        }
        public string GetAppName()
        { 
            if (MainWindow.ProtocolName.ToLower() == MainWindow.KINETIS_THREAD_1_0_0.ToLower())
            {
                return Protocol;
            }
            if (MainWindow.ProtocolName.ToLower() == MainWindow.KINETIS_THREAD_1_0_0.ToLower())
            {
                return Protocol;
            }
            // Every "app_" substring is removed, so Protocol "ble" with App "app_hrs" gives
            // "ble_app_hrs", which becomes "ble_hrs".
            if (MainWindow.ProtocolName.ToLower() == MainWindow.KW01_KSDK13_FWK513_PATH.ToLower()
                || MainWindow.ProtocolName.ToLower() == MainWindow.KW40Z_KSDK13_FWK513_PATH.ToLower())
            {
                if (SpecialName != null && SpecialName != "")
                {
                    return (Protocol + "_" + App + "_" + SpecialName).Replace("app_", "");
                }
                return (Protocol + "_" + App).Replace("app_", "");

            }
            return Protocol + "_" + App;
        }
        public string GetConfName()
        {
            if (MainWindow.ProtocolName.ToLower() == MainWindow.KINETIS_THREAD_1_0_0.ToLower())
            {
                // Strips "App_" and then "Protocol_" anywhere in Conf. For example, Conf
                // "light_zigbee_cfg1" with App "light" and Protocol "zigbee" becomes "zigbee_cfg1"
                // and then "cfg1".
                return Conf.Replace(App + "_", "").Replace(Protocol + "_", "");
            }
            if (MainWindow.ProtocolName.ToLower() == MainWindow.BEESTACK_DIR_5_0_0.ToLower())
            {
                return Conf.Replace(App + "_", "").Replace(Protocol + "_", "");
            }
            if (MainWindow.ProtocolName.ToLower() == MainWindow.KW01_KSDK13_FWK513_PATH.ToLower()
                || MainWindow.ProtocolName.ToLower() == MainWindow.KW40Z_KSDK13_FWK513_PATH.ToLower())
            {
                if (SpecialName != null && SpecialName != "")
                {
                    string res = Conf.Replace(App + "_", "").Replace(Protocol + "_", "");
                    // With a special name set, each known special app name followed by "_" is also
                    // stripped, autodetected names first.
                    foreach (string s in MainWindow.SpecialAppNamesAutodetected)
                    {
                        res = res.Replace(s + "_", "");
                    }
                    foreach (string s in MainWindow.SpecialAppNames)
                    {
                        res = res.Replace(s + "_", "");
                    }
                    
                    return res;
                }
                return Conf.Replace(App + "_", "").Replace(Protocol + "_", "");

            }
            // Other protocols strip only the app prefix and keep the protocol in the name.
            return Conf.Replace(App + "_", "");
        }
        /// <summary>
        /// Keeps the first occurrence of each segment, comparing case-insensitively but keeping
        /// that first spelling. It always rejoins with "_" whatever split was passed. The pairwise
        /// scan grows quadratically with the number of segments.
        /// </summary>
        public string FilterDuplicates(string text, string split)
        {
            string[] result = Utils.Split(text, split);
            System.Collections.Generic.List<string> unique = new System.Collections.Generic.List<string>();
            foreach (string r in result)
            {
                bool exist = false;
                foreach (string u in unique)
                {
                    if (u.ToLower() == r.ToLower())
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    unique.Add(r);
                }
            }
            string s_ret = String.Join("_", unique.ToArray());
            return s_ret;
        }
    }
}
