/*
 * Deserializes a JSON message whose body holds one user's profile and academy memberships, and
 * writes the result into the shared App.Inst.dataMgr.userInfo object instead of returning it. The
 * nested classes mirror the JSON keys field for field. Parse copies the scalar fields, takes the
 * academy id and name from the first academy only, and flattens every academy's classes into one
 * new list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Phonics
{
    public class Parse_INIT_MYINFO
    {
        private class MsgPackMyInfo_t
        {
            public BodyMyInfo_t body = new BodyMyInfo_t();
        }

        [System.Serializable]
        class BodyMyInfo_t
        {
            public int     user_sn    = 0  ;
            public string  user_name  = "" ;
            public string  user_type  = "" ;
            public string  age        = "" ;
            public string  is_male    = "" ;
            public List<BodyMyAcademyInfo_t>  arr_academy = new List<BodyMyAcademyInfo_t>();
        }
        
        [System.Serializable]
        class BodyMyAcademyInfo_t
        {
            public int     academy_id   = 0  ;
            public string  academy_name = "" ;
            public List<BodyMyInfoStudyClss_t>  studyclass = new  List<BodyMyInfoStudyClss_t>();
        }

        [System.Serializable]
        class BodyMyInfoStudyClss_t
        {
            public string  class_id      = ""     ;
            public string  class_name    = ""     ;
            public string  teacher_id    = ""     ;
            public string  teacher_name  = ""     ;
        }
        

        public Parse_INIT_MYINFO() {}

        public static void Parse( string s_msg )
        {
            // 입력 변수 준비
            UserInfo        t_userInfo = App.Inst.dataMgr.userInfo         ;

            // 파싱 준비
            MsgPackMyInfo_t t_myInfo  = new MsgPackMyInfo_t()            ;
            t_myInfo = JsonConvert.DeserializeObject<MsgPackMyInfo_t>(s_msg) ;


            t_userInfo.userSn   = t_myInfo.body.user_sn   ;
            t_userInfo.userName = Util.StringUtil.ReplaceFromCode(t_myInfo.body.user_name) ;
            t_userInfo.userType = Util.StringUtil.ReplaceFromCode(t_myInfo.body.user_type) ;
            // Only text equal to T after upper-casing, such as t or T, gives true; F, an empty
            // string or any other text gives false.
            t_userInfo.isMale   = t_myInfo.body.is_male.ToUpper().Equals("T") ? true :false;
            // TryParse sets age to 0 when the text is not an integer without throwing, so "7"
            // gives 7 while "" gives 0.
            int.TryParse( t_myInfo.body.age, out t_userInfo.age )    ;

            // With no academies, academyId and academyNm keep their earlier values; with several,
            // only the first one is used here.
            if( t_myInfo.body.arr_academy.Count > 0 ) {
                t_userInfo.academyId = t_myInfo.body.arr_academy[0].academy_id.ToString();
                t_userInfo.academyNm = Util.StringUtil.ReplaceFromCode(t_myInfo.body.arr_academy[0].academy_name);
            }

            t_userInfo.arrStdClss = new List<Studyclass>();
            UnityEngine.Debug.Log("Parse_INIT_MYINFO.Parse.0  user_name: "+t_myInfo.body.user_name +
                                "  arr_academy count: " + t_myInfo.body.arr_academy.Count.ToString() +
                                "  academyId: " + t_userInfo.academyId +
                                "  academyNm: " + t_userInfo.academyNm
                );
            // Classes from all academies go into one flat list in academy order: two academies
            // with 3 and 2 classes give 5 entries, and no entry records which academy it came
            // from.
            for( int m = 0; m < t_myInfo.body.arr_academy.Count;++m )
            {
                for( int k = 0; k < t_myInfo.body.arr_academy[m].studyclass.Count;++k )
                {
                    Studyclass t_studyclass = new Studyclass();

                    t_studyclass.studyClssId        = t_myInfo.body.arr_academy[m].studyclass[k].class_id ;
                    t_studyclass.studyClssNm        = Util.StringUtil.ReplaceFromCode(t_myInfo.body.arr_academy[m].studyclass[k].class_name) ;
                    // teacher_id goes through ReplaceFromCode, while class_id above is copied as
                    // it is.
                    t_studyclass.studyClssTeacherId = Util.StringUtil.ReplaceFromCode(t_myInfo.body.arr_academy[m].studyclass[k].teacher_id) ;
                    t_studyclass.studyClssTeacherNm = Util.StringUtil.ReplaceFromCode(t_myInfo.body.arr_academy[m].studyclass[k].teacher_name) ;

                    t_userInfo.arrStdClss.Add(t_studyclass);
                    UnityEngine.Debug.Log("Parse_INIT_MYINFO.Parse.3  m: "+m.ToString()
                                                    + "  studyClssTeacherNm: "+t_studyclass.studyClssTeacherNm
                        );
                }
            }
        }

    }
}
