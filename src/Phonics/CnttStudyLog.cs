/*
 * Tracks per-quiz results for one content session as a QzLog per quiz, looked up by its no, along
 * with session totals for time, wrong answers and score. Init must run first to build the log list
 * from the quiz list. UpdateLog then records one answer and recomputes the totals from every
 * solved quiz. The count and average methods all read that same list. ClearScore resets both the
 * entries and the totals but keeps the entries themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AI;
using Util;

namespace Phonics
{
    public class CnttStudyLog
    {
        public string logDatetime = "";
        public float ttlSpendTm;
        public int ttlWrongCnt;
        public float logScore;
        public List<QzLog> arrQzLog = new List<QzLog>();

        public void Init(List<Quiz> s_arrQz)
        {
            // Replaces any previous logs with one entry per quiz in list order, copying only its
            // qz_seq and no; every later lookup by number depends on these copied values.
            arrQzLog = new List<QzLog>();

            int i = 0;
            for (i = 0; i < s_arrQz.Count; i++)
            {
                var qzLog = new QzLog();
                qzLog.qz_seq = s_arrQz[i].qz_seq;
                qzLog.no = s_arrQz[i].no;

                arrQzLog.Add(qzLog);
            }
        }

        public void InitScore(int s_idx)
        {
            // A null list, or an index outside 0 to Count-1, is ignored instead of throwing.
            if (arrQzLog != null && arrQzLog.Count > s_idx && s_idx >= 0)
            {
                arrQzLog[s_idx].InitScore();
            }
        }

        public void ClearScore()
        {
            int i = 0;
            for (i = 0; i < arrQzLog.Count; i++)
            {
                arrQzLog[i].InitScore();
            }

            // The totals are cleared along with each entry, so a retry starts from zero, while
            // each entry keeps its qz_seq and no.
            ttlSpendTm = 0f;
            ttlWrongCnt = 0;
            logScore = 0f;
            logDatetime = "";
        }

        // 퀴즈 완료된 시점에 애드민 라벨 데이터를 저장한다. (서버로 보낼 용도)
        public void InitAdminLabel(int s_no, string s_lbl)
        {
            // GetLog returns null for an unknown number, so s_no must belong to a quiz passed to
            // Init. The label is passed through StringUtil.Shorten with a limit of 30.
            GetLog(s_no).qz_admin_lbl = StringUtil.Shorten(s_lbl, 30);
        }

        public QzLog GetLog(int s_no)
        {
            // The first entry with a matching no wins; null is returned when nothing matches.
            int i = 0;
            for (i = 0; i < arrQzLog.Count; i++)
            {
                if (arrQzLog[i].no == s_no)
                {
                    return arrQzLog[i];
                }
            }
            return null;
        }
        public int GetSolvedCount()
        {
            int t_cnt = 0;
            for (int i = 0; i < arrQzLog.Count; i++)
            {
                if (arrQzLog[i].isSolved)
                {
                    t_cnt++;
                }
            }

            return t_cnt;
        }

        public int GetDoneCount()
        {
            int t_cnt = 0;
            for (int i = 0; i < arrQzLog.Count; i++)
            {
                if (arrQzLog[i].isDone)
                {
                    t_cnt++;
                }
            }
            return t_cnt;
        }

        public int GetWrongCount()
        {
            int t_cnt = 0;
            for (int i = 0; i < arrQzLog.Count; i++)
            {
                t_cnt += arrQzLog[i].GetWrongCount();
            }
            return t_cnt;
        }

        public int GetWrongOfMaxTried()
        {
            int t_cnt = 0;
            for (int i = 0; i < arrQzLog.Count; i++)
            {
                t_cnt += arrQzLog[i].GetWrongOfMaxTried();
            }
            return t_cnt;
        }

        public int GetTriedCount()
        {
            int t_cnt = 0;
            for (int i = 0; i < arrQzLog.Count; i++)
            {
                t_cnt += arrQzLog[i].GetTriedCount();
            }
            return t_cnt;
        }

        public bool IsAllQuizDone()
        {
            // With no entries, the done count 0 is at least the count 0, so an empty log reports
            // every quiz as done.
            if (GetDoneCount() >= arrQzLog.Count)
            {
                return true;
            }
            return false;
        }

        public void UpdateLog(int s_no, float s_spendTm, bool s_isSolved, bool s_isDone, string s_value, VoiceLog s_voiceLog = null)
        {
            // s_no must name an entry created by Init, because the looked-up log is used directly.
            var log = GetLog(s_no);

            log.UpdateLog(s_spendTm, s_isSolved, s_isDone, s_value, s_voiceLog);

            // The totals are rebuilt from scratch on every call, not accumulated. Only quizzes
            // solved at this moment add time and wrong counts, so an unsolved quiz's time is left
            // out.
            ttlSpendTm = 0f;
            ttlWrongCnt = 0;

            int t_cntSlvQz = 0;
            float t_sumAccuracy = 0f;
            float t_sumScore = 0f;

            int t_voiceCnt = 0;

            int i = 0;
            for (i = 0; i < arrQzLog.Count; i++)
            {
                if (arrQzLog[i].isSolved)
                {
                    t_cntSlvQz++;
                    ttlSpendTm += arrQzLog[i].spendTm;
                    ttlWrongCnt += arrQzLog[i].wrongCnt;

                    t_sumScore += arrQzLog[i].score;
                }
            }

            if (t_cntSlvQz > 0)
            {
                // logScore is the mean score of the solved quizzes, passed through
                // NumberUtil.FloorPosition with 2. For example, solved scores 80 and 95 give 175 /
                // 2 = 87.5 before flooring. With nothing solved it is set to 0, which also avoids
                // dividing by zero.
                logScore = NumberUtil.FloorPosition(t_sumScore / t_cntSlvQz, 2);
            }
            else
            {
                logScore = 0f;
            }

            Debug.Log("CnttStudyLog.UpdateLog.3   s_no: " + s_no + "  isSolved: " + log.isSolved + "  arrQzLog.Count: " + arrQzLog.Count + "  logScore: " + logScore + "  ttlWrongCnt: " + ttlWrongCnt +
                      "  t_sumAccuracy: " + t_sumAccuracy + "  t_voiceCnt: " + t_voiceCnt);
        }

        public string GetDataToJson()
        {
            return "";
        }

        // 점수 유형별 평균 점수
        public float GetAverageScoreOfType(int s_scoreTp)
        {
            // Maps a score type to the matching average; the board type and any value not listed
            // give 0.
            float t_score = 0;
            switch (s_scoreTp)
            {
                case (int)SCORE_TYPE.SCORE_TYPE_QUIZ:
                    t_score = GetQuizAverageScore();
                    break;
                case (int)SCORE_TYPE.SCORE_TYPE_VOICE:
                    t_score = GetVoiceAverageScore();
                    break;
                case (int)SCORE_TYPE.SCORE_TYPE_BOARD:
                    t_score = 0;
                    break;
            }

            return t_score;
        }

        public float GetQuizAverageScore()
        {
            int cnt = 0;
            float ttl = 0;
            float ret = 0;
            for (int i = 0; i < arrQzLog.Count; i++)
            {
                if (arrQzLog[i].isSolved)
                {
                    Debug.Log("CnttStudyLog.GetQuizAverageScore.1.for   m: " + i.ToString() + "  score: " + arrQzLog[i].score);
                    ttl += arrQzLog[i].score;
                    cnt++;
                }
            }

            // Mean score of the solved quizzes, or 0 when none is solved.
            if (cnt > 0)
            {
                ret = ttl / cnt;
            }
            else
            {
                ret = 0;
            }

            // Takes the higher of this fresh mean and logScore, the mean stored by the last
            // UpdateLog, so the result never drops below that stored value. After ClearScore,
            // logScore is 0 and the fresh mean stands.
            ret = Mathf.Max(ret, logScore);

            ret = NumberUtil.FloorPosition(ret, 2);  // 원단위 미만 버림

            return ret;
        }

        public float GetVoiceAverageScore()
        {
            int t_triedVoiceQzCnt = 0;
            float t_sumVoiceScore = 0;
            float t_avrgVoiceScore = 0;

            for (int i = 0; i < arrQzLog.Count; i++)
            {
                // Every solved quiz counts toward the divisor, but only those with a voice log
                // whose accuracy is above 0 add to the sum. Solved quizzes without a recording
                // therefore pull the average down. For example, three solved quizzes with
                // accuracies 90, 60 and no log give 150 / 3 = 50.
                if (arrQzLog[i].isSolved)
                {
                    t_triedVoiceQzCnt++;
 
                    if(arrQzLog[i].voiceLog != null && arrQzLog[i].voiceLog.accuracy > 0)
                    {
                        Debug.Log("CnttStudyLog.GetVoiceAverageScore.1.for   m: " + i.ToString() +  "  arrQzLog[m].voiceLog.accuracy: " + arrQzLog[i].voiceLog.accuracy);

                        t_sumVoiceScore += arrQzLog[i].voiceLog.accuracy;
                    }
                }
            }

            // Returns 0 when no quiz is solved, before any division takes place.
            if (t_triedVoiceQzCnt == 0)
            {
                return 0;
            }

            t_avrgVoiceScore = t_sumVoiceScore / t_triedVoiceQzCnt;

            t_avrgVoiceScore = NumberUtil.FloorPosition(t_avrgVoiceScore, 2);  // 원단위 미만 버림

            return t_avrgVoiceScore;
        }

        public int GetVoiceRecordCount()
        {
            int t_voiceRcrdCnt = 0;

            for (int i = 0; i < arrQzLog.Count; i++)
            {
                // Counts entries with a non-zero accuracy whether or not the quiz is solved. The
                // result can therefore differ from the set GetVoiceAverageScore averages, which
                // needs a solved quiz and an accuracy above 0.
                if (arrQzLog[i].voiceLog != null && arrQzLog[i].voiceLog.accuracy != 0)
                {
                    t_voiceRcrdCnt++;
                }
            }

            return t_voiceRcrdCnt;
        }
    }
}
