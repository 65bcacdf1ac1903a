/*
 * Builds the master configuration addresses and picks app server addresses from the loaded master
 * config. The remote and local URIs share the same prefix, middle tag and version suffix and
 * differ only in their base.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public static class ServerConfigure
    {
        // MasterConfigURI
        private static string MASTERCONFIG_URI = "http://config-server.example/masterconfig/";
        private static string PREFIX_TAG = "cfg_2022_gmate_";

        private static string VERSION_TAG = "_20230822";

        public static string GetMasterConfigURI()
        {
            return MASTERCONFIG_URI + PREFIX_TAG + "hb" + VERSION_TAG + ".txt";
        }

        public static string GetLocalMasterConfigURI()
        {
            return "dummy_api/" + PREFIX_TAG + "hb" + VERSION_TAG + ".txt";
        }

        /// <summary>
        /// Chooses by DataMgr.Config.IsRealService; both values come from masterConfig, so the
        /// master config must be loaded first.
        /// </summary>
        public static string GetCurrentAppServerIP()
        {
            if (DataMgr.Config.IsRealService)
            {
                return App.Inst.dataMgr.masterConfig.realserver_ip;
            }
            else
            {
                return App.Inst.dataMgr.masterConfig.dummyserver_ip;
            }
        }

        public static string GetSaveMetaInfoServerIP()
        {
            return App.Inst.dataMgr.masterConfig.api_speech_save_path;
        }
    }
}
