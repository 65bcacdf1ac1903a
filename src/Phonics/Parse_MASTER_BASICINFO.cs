/*
 * Rebuilds master lookup tables from a basic info JSON message: category names, per-step settings,
 * a derived step lookup and content types. Each section first unloads its table in
 * App.Inst.tableMgr and then adds one row per JSON entry, so after a successful call the tables
 * hold only this message's data. The sections run in the order categories, steps, content types.
 * An exception in a later section leaves the earlier tables already rebuilt and the failing table
 * partly filled.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Phonics
{
    public class Parse_MASTER_BASICINFO
    {
        private class MsgPackBasicInfo_t
        {
            public CtgrStepMngr_t body = new CtgrStepMngr_t();
        }

        [System.Serializable]
        class CtgrInfo_t
        {
            /// <summary>
            /// ctgr_code has no default, so a missing key leaves it null and int.Parse in Parse
            /// throws an ArgumentNullException.
            /// </summary>
            public string ctgr_code  ;
            public string ctgr_name  = "";
            public string ctgr_nick  = "";
        }
    
        [System.Serializable]
        class CtgrStepInfo_t
        {
            public int    step_seq   = 0  ;
            public string cntttp_id  = "" ;
            public string ctgr_code         ;
            public int    step_no    = 0  ;
            public int    stepsub_no = 0  ;
            public int    score_tp   = 0  ;
            public int    limit_time = 0  ;
            public int    trial_cnt  = 0  ;
            public string hintfor_cndtn  = ""   ;
            /// <summary>
            /// hintfor_time and hintfor_wrongcnt keep 10 and 2 when the JSON omits them, because
            /// the deserializer leaves absent fields at their initial values.
            /// </summary>
            public float  hintfor_time   = 10f  ;
            public int    hintfor_wrongcnt = 2  ;
            public string option1 = ""  ;
            public string option2 = ""  ;
        }
    
        [System.Serializable]
        class CtgrStepMngr_t
        {
            public string  speech_api_key = ""  ;
            public List<CtgrInfo_t>      arrCtgrInfo     = new List<CtgrInfo_t>();
            /// <summary>
            /// Content types are read directly into CnttTpData, but Parse copies only tp_id and
            /// tp_name into the new rows.
            /// </summary>
            public List<CnttTpData>       arrCnttTpInfo  = new List<CnttTpData>();
            public List<CtgrStepInfo_t>  arrCtgrStepInfo = new List<CtgrStepInfo_t>();
        }

        public Parse_MASTER_BASICINFO() {}

        public static void Parse( string s_msg )
        {
            // 파싱 준비
            CtgrStepMngr_t       t_CtgrMngr  = new CtgrStepMngr_t();
            MsgPackBasicInfo_t   t_jsonMngr      = new MsgPackBasicInfo_t() ;

            //-- "body"를 탐색하여, 아래쪽으로 경로를 설정해 주기 --/
            t_jsonMngr = JsonConvert.DeserializeObject<MsgPackBasicInfo_t>(s_msg) ;
            t_CtgrMngr = t_jsonMngr.body;

            UnityEngine.Debug.Log("Parse_MASTER_BASICINFO.Parse.0  arrCtgrInfo.Count: "+t_jsonMngr.body.arrCtgrInfo.Count.ToString() );


            // <<< Infomation 
            App.Inst.tableMgr.Find<CtgrInfoDataTable>().Unload();
            for( int i = 0; i < t_CtgrMngr.arrCtgrInfo.Count;++i)
            {
                CtgrInfoData t_data = new CtgrInfoData();

                // The category number is stored as an integer parsed from the code text, so a code
                // of 03 becomes 3.
                t_data.ctgrNo   = int.Parse(t_CtgrMngr.arrCtgrInfo[i].ctgr_code) ;
                t_data.ctgrName = t_CtgrMngr.arrCtgrInfo[i].ctgr_name;
                t_data.ctgrNick = t_CtgrMngr.arrCtgrInfo[i].ctgr_nick;

                App.Inst.tableMgr.Find<CtgrInfoDataTable>().Add( t_data );
            }


            // <<< Level
            App.Inst.tableMgr.Find<CtgrStepDataTable>().Unload();
            // StepDataTable is unloaded together with CtgrStepDataTable because each step entry
            // adds one row to each of them.
            App.Inst.tableMgr.Find<StepDataTable>().Unload();
            for( int i = 0; i < t_CtgrMngr.arrCtgrStepInfo.Count;++i)
            {
                CtgrStepData t_data = new CtgrStepData();

                t_data.step_seq    = t_CtgrMngr.arrCtgrStepInfo[i].step_seq;
                t_data.cntttp_id   = t_CtgrMngr.arrCtgrStepInfo[i].cntttp_id;
                t_data.ctgrNo      = int.Parse(t_CtgrMngr.arrCtgrStepInfo[i].ctgr_code);
                t_data.step_no     = t_CtgrMngr.arrCtgrStepInfo[i].step_no;
                t_data.stepsub_no  = t_CtgrMngr.arrCtgrStepInfo[i].stepsub_no;
                t_data.score_tp    = t_CtgrMngr.arrCtgrStepInfo[i].score_tp;
                t_data.limit_time  = t_CtgrMngr.arrCtgrStepInfo[i].limit_time;
                t_data.trial_cnt   = t_CtgrMngr.arrCtgrStepInfo[i].trial_cnt;
                t_data.hintfor_cndtn     = t_CtgrMngr.arrCtgrStepInfo[i].hintfor_cndtn;
                t_data.hintfor_time      = t_CtgrMngr.arrCtgrStepInfo[i].hintfor_time;
                t_data.hintfor_wrongcnt  = t_CtgrMngr.arrCtgrStepInfo[i].hintfor_wrongcnt;
                t_data.option1     = t_CtgrMngr.arrCtgrStepInfo[i].option1;
                t_data.option2     = t_CtgrMngr.arrCtgrStepInfo[i].option2;
                
                App.Inst.tableMgr.Find<CtgrStepDataTable>().Add( t_data );

                StepData t_stepData = new StepData();
                t_stepData.step_seq   = t_data.step_seq;
                // stepvalue joins the three numbers as decimal text with no separator: category 3,
                // step 12 and sub-step 1 give 3121.
                t_stepData.stepvalue  = t_data.ctgrNo.ToString()+t_data.step_no.ToString()+t_data.stepsub_no.ToString();

                App.Inst.tableMgr.Find<StepDataTable>().Add( t_stepData );
            }


            // <<< Content Type
            App.Inst.tableMgr.Find<CnttTpDataTable>().Unload();
            for( int i = 0; i < t_CtgrMngr.arrCnttTpInfo.Count;++i)
            {
                CnttTpData t_data = new CnttTpData();

                t_data.tp_id    = t_CtgrMngr.arrCnttTpInfo[i].tp_id;
                t_data.tp_name  = t_CtgrMngr.arrCnttTpInfo[i].tp_name;

                App.Inst.tableMgr.Find<CnttTpDataTable>().Add( t_data );
            }
        }

    }
}
