/*
 * Builds the JSON body for an error report from a message text and a timestamp.
 */
using Newtonsoft.Json;

namespace Phonics
{
    public class Parse_REGIST_ERRORREPORT
    {
        // 파싱용 구조체
        [System.Serializable]
        private class MsgPackStudyDailyMngr_t
        {
            public DebugLog_t body = new DebugLog_t();
        }

        [System.Serializable]
        class DebugLog_t
        {
            public string config_seed = "" ;
            public string err_report  = "" ;
            public string err_date    = "" ;
        }
        

        //--------------------------------------------------------------------------------------------------
        public Parse_REGIST_ERRORREPORT() {}

        public static void Parse( string s_msg )
        {
        } //-- End Parse--//

        public static string MakeJsonString( string s_msg , string s_datetime )
        {
            DebugLog_t t_debugLog  = new DebugLog_t()      ;
            // Reads masterConfig, so the master config must already be loaded before a report can
            // be built.
            t_debugLog.config_seed = App.Inst.dataMgr.masterConfig.config_seed ;
            // Only err_report is encoded with ReplaceToCode; err_date is sent exactly as given.
            t_debugLog.err_report  = Util.StringUtil.ReplaceToCode(s_msg) ;
            t_debugLog.err_date    = s_datetime    ;

            return JsonConvert.SerializeObject( t_debugLog );

        } //-- End MakeJsonString --//
    }
}
