using System;
using Newtonsoft.Json;

namespace Phonics
{
    public class Parse_MASTER_CONFIG
    {
        private class MsgPackConfig_t
        {
            public DataMgr.MasterConfig body = new DataMgr.MasterConfig();
        }

        public Parse_MASTER_CONFIG() {}

        public static DataMgr.MasterConfig Parse( string s_msg )
        {
            UnityEngine.Debug.Log("DataMgr.MasterConfig.Parse.0");

            DataMgr.MasterConfig      t_config   = new DataMgr.MasterConfig();
                                   
            MsgPackConfig_t t_mngrConfig = new MsgPackConfig_t() ;

            //-- "body"를 탐색하여, 아래쪽으로 경로를 설정해 주기 --/
            t_mngrConfig = JsonConvert.DeserializeObject<MsgPackConfig_t>(s_msg) ;
            t_config = t_mngrConfig.body;

            UnityEngine.Debug.Log("DataMgr.MasterConfig.Parse.1");
            t_config.last_version_pc_dsc = Util.StringUtil.ReplaceFromCode(t_config.last_version_pc_dsc);
            t_config.last_version_android_dsc = Util.StringUtil.ReplaceFromCode(t_config.last_version_android_dsc);
            t_config.last_version_ios_dsc = Util.StringUtil.ReplaceFromCode(t_config.last_version_ios_dsc);

            t_config.masterconfig_retry_url = Util.StringUtil.ReplaceFromCode(t_config.masterconfig_retry_url);

            t_config.api_speech_save_path = Util.StringUtil.ReplaceFromCode(t_config.api_speech_save_path);
            t_config.realserver_ip = Util.StringUtil.ReplaceFromCode(t_config.realserver_ip);
            t_config.dummyserver_ip = Util.StringUtil.ReplaceFromCode(t_config.dummyserver_ip.Replace("FRANCHISE", "hb"));
            t_config.api_service_path = Util.StringUtil.ReplaceFromCode(t_config.api_service_path);
            t_config.realfile_path = Util.StringUtil.ReplaceFromCode(t_config.realfile_path);
            t_config.dummyfile_path = Util.StringUtil.ReplaceFromCode(t_config.dummyfile_path.Replace("FRANCHISE", "hb"));
            t_config.localfile_path = Util.StringUtil.ReplaceFromCode(t_config.localfile_path);
            t_config.reallog_path = Util.StringUtil.ReplaceFromCode(t_config.reallog_path);
            t_config.dummylog_path = Util.StringUtil.ReplaceFromCode(t_config.dummylog_path);

            
            t_config.fetch_pc_real_32 = Util.StringUtil.ReplaceFromCode(t_config.fetch_pc_real_32);
            t_config.fetch_pc_real_64 = Util.StringUtil.ReplaceFromCode( t_config.fetch_pc_real_64 ) ;
            t_config.fetch_android = Util.StringUtil.ReplaceFromCode(t_config.fetch_android);
            t_config.fetch_ios = Util.StringUtil.ReplaceFromCode(t_config.fetch_ios);

            t_config.last_version      = t_config.last_version_pc       ;
            t_config.last_version_dsc  = t_config.last_version_pc_dsc    ;

            if( DataMgr.Config.IsRealService )
            {
                #if UNITY_32
                    t_config.fetch = t_config.fetch_pc_real_32 ;
                #else
                    t_config.fetch = t_config.fetch_pc_real_64 ;
                #endif
            }
            else
            {
                t_config.fetch = t_config.fetch_pc_test ;
            }

            UnityEngine.Debug.Log("Parse_MASTER_CONFIG.Parse.1  dummyserver_ip: "+t_config.dummyserver_ip+"  last_cntt_version."
                                  +t_config.last_version+"  pc_dsc:"+t_config.last_version_dsc);
            UnityEngine.Debug.Log("Parse_MASTER_CONFIG.Parse.0  last_version_pc: "+t_config.last_version_pc );
            UnityEngine.Debug.Log("Parse_MASTER_CONFIG.Parse.1   realserver_ip: "+t_config.realserver_ip );
            UnityEngine.Debug.Log("Parse_MASTER_CONFIG.Parse.2   reallog_path: "+t_config.reallog_path );
            UnityEngine.Debug.Log("Parse_MASTER_CONFIG.Parse.3   dummylog_path: "+t_config.dummylog_path );

            UnityEngine.Debug.Log("Parse_MASTER_CONFIG.Parse.4   masterconfig_retry_url: "+t_config.masterconfig_retry_url );

            UnityEngine.Debug.Log("Parse_MASTER_CONFIG.Parse.5   is_registerrlog: "+t_config.is_registerrlog );

            return t_config ;
        } //-- End Parse --//
    }
}
