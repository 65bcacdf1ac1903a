/*
 * Keeps a learner's quiz and assignment progress in memory. QzLog records one quiz: time spent,
 * each answer given, whether it was solved, and a score out of 100, taken either from a
 * wrong-answer formula or from a speech result's accuracy. StudyWorkMngr keeps one StudyWorkInfo
 * per due date plus a separate free-practice StudyWorkInfo. Each StudyWorkInfo holds StudyInfo
 * entries keyed by book, unit, lesson, category, step and sub-step. Each StudyInfo stores its
 * target counts and one log list per work type. Most lookups find a matching entry or create and
 * append one, so reading a count can also add an empty entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;


namespace Phonics
{
	/// <summary>
	/// 퀴즈 별 기록파일
	/// </summary>
	public class QzLog
	{
		public string qz_admin_lbl = "...";
		public int	qz_seq;
		public int no;
		public int enableTrialCnt = 1;	// 각 퀴즈별 1회 시도 허용 가능 횟수 - Unit - 1, Category - 2
		public bool isSolved;
        public bool isDone;
		public float spendTm;
		public float score;
		public int wrongCnt;
		/// <summary>
		/// Gets one entry per UpdateLog call, including the call that solves the quiz;
		/// GetTriedCount depends on this.
		/// </summary>
		public List<string> arrTryValue = new List<string>();
		public AI.VoiceLog voiceLog;

		/// <summary>
		/// Resets only the attempt state and sets enableTrialCnt back to 1; qz_admin_lbl, qz_seq
		/// and no are kept.
		/// </summary>
		public void InitScore()
		{
			this.isSolved = false;
            this.isDone = false;
            this.spendTm = 0;
			this.score = 0;
			this.wrongCnt = 0;
			this.enableTrialCnt = 1;
			this.arrTryValue = new List<string>();
			this.voiceLog = null;
		}

		/// <summary>
		/// 학생 답변 기록
        /// [voice_value: null, rslt_crct: 0] : wrong
		/// [voice_value: null, rslt_crct: 1] : retry
		/// [voice_value: 0.67, rslt_crct: 0] : solved (75>0.7 = 67)
		/// [voice_value: 0.85, rslt_crct: 1] : solved (75<=0.9 = 85)
		/// </summary>
		/// <param name="s_spendTm">해당 게임 수행 시간</param>
		/// <param name="s_isSolved">문제 해결 여부</param>
        /// <param name="s_isDone">문제 끝까지 진행 완료 여부</param>
		/// <param name="s_value">성공일 경우 true, 실패일 경우 delta 값</param>
		/// <param name="s_voiceLog">스피치 퀴즈일 경우 VoiceLog 값</param>
		public void UpdateLog(float s_spendTm, bool s_isSolved, bool s_isDone, string s_value, AI.VoiceLog s_voiceLog = null)
		{
			// Time adds up across calls, while isSolved and isDone are overwritten by each call.
			this.spendTm += s_spendTm;
			this.isSolved = s_isSolved;
            this.isDone = s_isDone;
            this.arrTryValue.Add(s_value);

            // An unsolved call only records time and the answer, leaving score and voiceLog as
            // they were. UpdateLog reads wrongCnt but never changes it, so wrongCnt must already
            // be set before the solving call.
            if (s_isSolved)
            {
                this.voiceLog = s_voiceLog;
                if (this.voiceLog == null)	// 일반 퀴즈 결과 처리 // 발음체크가 아닐 경우
                {
                    // wrongCnt / enableTrialCnt is integer division, so Floor has nothing left to
                    // round; enableTrialCnt is expected to be above zero.
                    float t_failCnt = Mathf.Floor(this.wrongCnt / this.enableTrialCnt);
                    // Each full round of allowed tries divides 100 by a larger factor, and
                    // leftover wrong tries subtract up to 30. With enableTrialCnt 1: 0 wrong gives
                    // 100, 1 gives 40, 2 gives 25. With enableTrialCnt 2 and wrongCnt 3: failCnt 1
                    // gives 100/2.5 = 40, minus 1*30/2 = 15, for 25. Max keeps the score at 0 or
                    // above.
                    this.score = (float)System.Math.Max(0, 100 / (1 + t_failCnt * 1.5) - (this.wrongCnt % this.enableTrialCnt) * 30f / this.enableTrialCnt);
                    Debug.Log("QzLog.UpdateLog.if   enableTrialCnt: " + this.enableTrialCnt + "  arrTryValue.Count: " + this.arrTryValue.Count + "  wrongCnt: " + this.wrongCnt + "  t_failCnt: " + t_failCnt + "  score: " + this.score);
                }
                else
                {
                    // A speech quiz takes its accuracy as the score and ignores wrongCnt.
                    this.score = GetVoiceScore(this.voiceLog);
                    Debug.Log("QzLog.UpdateLog.if.else  voiceLog is not null   voiceLog.accuracy: " + voiceLog.accuracy + "  voiceLog.audioClip: " + voiceLog.audioClip);
                }
            }
		}


		/// <summary>
		/// Counts failed tries by leaving out the solving entry. For example, 3 recorded answers on
		/// a solved quiz give 2. Max stops the count from going below zero when the list is empty.
		/// </summary>
		public int GetTriedCount()
		{
			int totCnt = arrTryValue.Count;

			if (isSolved)
			{
				totCnt = System.Math.Max(0, totCnt - 1);
			}

			return totCnt;
		}

		public int GetWrongCount()
		{
			return wrongCnt;
		}

		/// <summary>
		/// Gives the number of full rounds of allowed tries that were used up; integer division
		/// gives 5 / 2 = 2.
		/// </summary>
		public int GetWrongOfMaxTried()
		{
			return wrongCnt / enableTrialCnt;
		}


		/// <summary>
		/// A null log scores 0; otherwise the score is the accuracy value as is.
		/// </summary>
		public static float GetVoiceScore( AI.VoiceLog s_voiceLog )
		{
			float score = 0;

			if(s_voiceLog != null)
			{
				score = s_voiceLog.accuracy;
			}

			return score;
		}
	}

	/// <summary>
	/// 퀴즈 별 Tag
	/// </summary>
	public class QzTag
	{
		public int no; //몇번째 문제출제에서 이유형을 사용했나.
		public bool isUsed; //그 일이 있었는지.
	}

	//수강중인 수업
	public class Studyclass
	{
		public string studyClssId = "";
		public string studyClssNm = "";
        public string studyClssTeacherId = "";
        public string studyClssTeacherNm = "";
    }

	/// <summary>
	/// Holds the targets and the logs done for one book/unit/lesson/category/step/sub-step
	/// combination.
	/// </summary>
	public class StudyInfo
	{
		/// <summary>
		/// These have the same values as the WORKTYPE_ constants below; the switches in this class
		/// use the WORKTYPE_ names.
		/// </summary>
		public const int STUDYWORKTYPE_CLASSMISSION = 1;
		public const int STUDYWORKTYPE_MISSIONWORK = 2;
		public const int STUDYWORKTYPE_FREESTUDY = 3;

		/// <summary>
		/// 수업과제
		/// </summary>
		public const int WORKTYPE_CLASSWORK = 1;
		/// <summary>
		/// 시험과제
		/// </summary>
		public const int WORKTYPE_MISSIONWORK = 2;
		/// <summary>
		/// 자유훈련
		/// </summary>
		public const int WORKTYPE_FREEWORK = 3;

		public int bookSeq;
		public int unitNo;
		public int lessonNo;

		public int ctgrNo; //현재 유형이
		public int stepNo; //현재 스텝.
		public int stepSubNo; //유형서브번호

		// 지정량
		public int clssWrkCnt;		//수업 과제 지정량
		public int mssnWrkCnt;  	//시험 과제 지정량
		public int freeWrkDoneCnt;		//자유 실천 지정량

		public List<CnttStudyLog> arrClssWrkLog = new List<CnttStudyLog>();  //수업 과제 수행 로그
		public List<CnttStudyLog> arrMssnWrkLog = new List<CnttStudyLog>();  //시험 과제 수행 로그
		public List<CnttStudyLog> arrFreeWrkLog = new List<CnttStudyLog>();  //자유 실천 수행 로그

		public int GetClassWorkLogCount()
		{
			return arrClssWrkLog.Count;
		}

		/// <summary>
		/// This goes negative when more logs have been recorded than the target; callers check for
		/// a value above 0.
		/// </summary>
		public int GetRemainClassWorkCount()
		{
			return clssWrkCnt - arrClssWrkLog.Count;
		}

		public int GetMissionWorkLogCount()
		{
			return arrMssnWrkLog.Count;
		}

		public int GetRemainMissionWorkCount()
		{
			return mssnWrkCnt - arrMssnWrkLog.Count;
		}

		/// <summary>
		/// Returns the log with the largest numeric logDatetime from the list for the given work
		/// type. It returns null for an unknown type or an empty list.
		/// </summary>
		public CnttStudyLog GetStudyLogOfWorkType(int s_workTp)
		{
			List<CnttStudyLog> arrStdLog = null;
			string t_maxDateTime = "0";
			int t_maxIdx = -1;
			switch (s_workTp)
			{
				case WORKTYPE_CLASSWORK:
					arrStdLog = arrClssWrkLog;
					break;
				case WORKTYPE_MISSIONWORK:
					arrStdLog = arrMssnWrkLog;
					break;
				case WORKTYPE_FREEWORK:
					arrStdLog = arrFreeWrkLog;
					break;
			}
			
			if(arrStdLog != null)
			{
				App.Inst.tableMgr.Find<CtgrStepDataTable>().Find(ctgrNo, stepNo, stepSubNo);

				for (int i = 0; i < arrStdLog.Count; ++i)
				{
					// A log with an empty timestamp is picked only while nothing has been picked
					// yet, so any dated log that comes after it replaces it.
					if (arrStdLog[i].logDatetime != "")
					{
						// Timestamps are compared as long values, so each one must be digits only
						// or long.Parse throws. Because the test is >=, the later of two equal
						// timestamps wins; for timestamps "", "20", "20", index 2 is returned.
						if (long.Parse(arrStdLog[i].logDatetime) >= long.Parse(t_maxDateTime))
						{
							t_maxDateTime = arrStdLog[i].logDatetime;
							t_maxIdx = i;
						}
					}
					else if (t_maxIdx < 0)
					{
						t_maxIdx = i;
					}
				}

				if (t_maxIdx >= 0)
				{
					return arrStdLog[t_maxIdx];
				}
			}
			return null;
		}

		/// <summary>
		/// A work type other than 1, 2 or 3 is silently dropped.
		/// </summary>
		public void AddStudyLog(CnttStudyLog s_stdLog, int s_workTp)
		{
			switch (s_workTp)
			{
				case WORKTYPE_CLASSWORK:
					this.arrClssWrkLog.Add(s_stdLog);
					break;
				case WORKTYPE_MISSIONWORK:
					this.arrMssnWrkLog.Add(s_stdLog);
					break;
				case WORKTYPE_FREEWORK:
					this.arrFreeWrkLog.Add(s_stdLog);
					break;
			}
		}
	}

	/// <summary>
	/// Groups the StudyInfo entries for one due date; the free-practice instance keeps dueDate
	/// empty.
	/// </summary>
	public class StudyWorkInfo
	{
		public string dueDate = "";
		public List<StudyInfo> arrStdInfo = new List<StudyInfo>();

		public void Init()
		{
			arrStdInfo = new List<StudyInfo>();
		}

		/// <summary>
		/// Looks for an entry matching all six keys and returns the first match. If none matches,
		/// it appends a new entry with zero targets, so later calls with the same keys get that
		/// same object.
		/// </summary>
		public StudyInfo GetStudyInfo(int s_bookSeq, int s_unitNo, int s_lssnNo, int s_ctgrNo, int s_stepNo, int s_stepSubNo)
		{
			StudyInfo t_stdInfo = null;
			int i = 0;
			for (i = 0; i < arrStdInfo.Count; ++i)
			{
				if (arrStdInfo[i].bookSeq == s_bookSeq
					&& arrStdInfo[i].unitNo == s_unitNo
					&& arrStdInfo[i].lessonNo == s_lssnNo
					&& arrStdInfo[i].ctgrNo == s_ctgrNo
					&& arrStdInfo[i].stepNo == s_stepNo
					&& arrStdInfo[i].stepSubNo == s_stepSubNo)
				{
					t_stdInfo = arrStdInfo[i];

					return t_stdInfo;
				}
			}

			t_stdInfo = new StudyInfo();
			t_stdInfo.bookSeq = s_bookSeq;
			t_stdInfo.unitNo = s_unitNo;
			t_stdInfo.lessonNo = s_lssnNo;
			t_stdInfo.ctgrNo = s_ctgrNo;
			t_stdInfo.stepNo = s_stepNo;
			t_stdInfo.stepSubNo = s_stepSubNo;
			arrStdInfo.Add(t_stdInfo);

			return t_stdInfo;
		}

		/// <summary>
		/// Builds a new filtered list and swaps it in instead of removing items in place, so any
		/// reference to the old list keeps its removed entries.
		/// </summary>
		public void DelStudyInfoOfBook(int s_bookSeq)
		{
			List<StudyInfo> arrStdInfoNew = new List<StudyInfo>();
			int i = 0;
			Debug.Log("StudyWorkInfo.DelStudyInfoOfBook.before  arrStdInfo.count: " + arrStdInfo.Count);
			for (i = 0; i < arrStdInfo.Count; ++i)
			{
				if (arrStdInfo[i].bookSeq != s_bookSeq)
				{
					arrStdInfoNew.Add(arrStdInfo[i]);
				}
			}

			this.arrStdInfo = arrStdInfoNew;
			Debug.Log("StudyWorkInfo.DelStudyInfoOfBook.after  arrStdInfo.count: " + arrStdInfo.Count);
		}
	}

	/// <summary>
	/// Date-based work and free practice are kept apart: the date list is searched by dueDate,
	/// while free practice always uses freeWorkInfo.
	/// </summary>
	public class StudyWorkMngr
	{
		/// <summary>
		/// 학생 학습 순서
		/// 1. 해당 일자 기준 빌리지에 상시 세팅되어 있으면, 
		/// 완료할 수업과제 / 해야할수업과제량 = 0이면 넘어감
		/// 2. 시험과제완료 /할시험과제량 = 0이면 넘어감
		/// 3. 자유훈련완료 / 할자유훈련량 = 0이면 넘어감
		/// 다가짐
		/// </summary>
		public List<StudyWorkInfo> arrStudyWorkInfo = new List<StudyWorkInfo>();
		public StudyWorkInfo freeWorkInfo = new StudyWorkInfo();

		public StudyWorkMngr()
        {
			Init();
        }

		public void Init()
        {
			arrStudyWorkInfo = new List<StudyWorkInfo>();
			InitFreeWorkInfo();
		}

		/// <summary>
		/// Replaces the first entry with the same dueDate, which drops that entry's existing
		/// StudyInfo data, or appends if no date matches.
		/// </summary>
		public void AddStudyWorkInfo(StudyWorkInfo s_stdDailyInfo)
		{
			for (int i = 0; i < arrStudyWorkInfo.Count; ++i)
			{
				if (arrStudyWorkInfo[i].dueDate == s_stdDailyInfo.dueDate)
				{
					arrStudyWorkInfo[i] = s_stdDailyInfo;
					return;
				}
			}
			arrStudyWorkInfo.Add(s_stdDailyInfo);
		}

		/// <summary>
		/// Stores the caller's list itself, so later changes through this manager show up in that
		/// list.
		/// </summary>
		public void SetStudyWorkInfoList(List<StudyWorkInfo> s_arr)
		{
			arrStudyWorkInfo = s_arr;
		}

		public List<StudyWorkInfo> GetStudyWorkInfoList()
		{
			return arrStudyWorkInfo;
		}

		/// <summary>
		/// Finds the entry for a date, or creates and appends an empty one.
		/// </summary>
		public StudyWorkInfo GetDueDateStudyWorkInfo(string s_dueDate)
		{
			for (int i = 0; i < arrStudyWorkInfo.Count; ++i)
			{
				if (arrStudyWorkInfo[i].dueDate == s_dueDate)
				{
					return arrStudyWorkInfo[i];
				}
			}

			StudyWorkInfo t_stdWorkInfo = new StudyWorkInfo();
			t_stdWorkInfo.dueDate = s_dueDate;
			arrStudyWorkInfo.Add(t_stdWorkInfo);

			return t_stdWorkInfo;
		}

		public void AddStudyInfo(StudyInfo s_stdInfo, int s_workType)
		{
		}

		/// <summary>
		/// Type 1 looks in the date list and type 3 uses freeWorkInfo; both then do a
		/// find-or-create StudyInfo lookup on the six keys.
		/// </summary>
		public StudyInfo GetStudyWorkInfo(int s_stdWorkTp, string s_dueDate, int s_bookSeq, int s_unitNo, int s_lssnNo, int s_ctgrNo, int s_stepNo, int s_stepSubNo)
		{
			StudyWorkInfo t_stdWorkInfo = null;

			switch (s_stdWorkTp)
            {
				case 1: // 과제_수업 과제 체크
                    {
						for (int i = 0; i < arrStudyWorkInfo.Count; ++i)
                        {
							Debug.Log("StudyWorkMngr.GetStudyInfo.1.0.for   s_dueDate: " + s_dueDate);
							// The loop has no break, so if two entries share a date, the last one
							// is used.
							if (arrStudyWorkInfo[i].dueDate.Equals(s_dueDate))
							{
								t_stdWorkInfo = arrStudyWorkInfo[i];
							}
						}

						if (t_stdWorkInfo == null)
						{
							t_stdWorkInfo = new StudyWorkInfo();
							t_stdWorkInfo.dueDate = s_dueDate;
							arrStudyWorkInfo.Add(t_stdWorkInfo);
						}
					}break;
				case 3: // 자유실천 과제 체크
					{
						t_stdWorkInfo = freeWorkInfo;
						
					}break;
            }
			return t_stdWorkInfo.GetStudyInfo(s_bookSeq, s_unitNo, s_lssnNo, s_ctgrNo, s_stepNo, s_stepSubNo);
		}

		public int GetClassWorkLogCount(string s_dueDate, int s_bookSeq, int s_unitNo, int s_lssnNo, int s_ctgrNo, int s_stepNo, int s_stepSubNo)
		{
			return GetStudyWorkInfo(1, s_dueDate, s_bookSeq, s_unitNo, s_lssnNo, s_ctgrNo, s_stepNo, s_stepSubNo).GetClassWorkLogCount();
		}

		public int GetRemainClassWorkCount(string s_dueDate, int s_bookSeq, int s_unitNo, int s_lssnNo, int s_ctgrNo, int s_stepNo, int s_stepSubNo)
		{
			return GetStudyWorkInfo(1, s_dueDate, s_bookSeq, s_unitNo, s_lssnNo, s_ctgrNo, s_stepNo, s_stepSubNo).GetRemainClassWorkCount();
		}

		/// <summary>
		/// The date lookup creates an entry when none exists, so this check can add an empty date
		/// entry.
		/// </summary>
		public bool IsRemainClassWorkOfBook(string s_dueDate, int s_bookSeq)
		{
			StudyWorkInfo t_stdWorkInfo = GetDueDateStudyWorkInfo(s_dueDate);

			if (t_stdWorkInfo == null)
			{
				return false;
			}

			for (int i = 0; i < t_stdWorkInfo.arrStdInfo.Count; ++i)
            {
				if (t_stdWorkInfo.arrStdInfo[i].bookSeq == s_bookSeq && t_stdWorkInfo.arrStdInfo[i].GetRemainClassWorkCount() > 0)
                {
					return true;
                }
            }

			return false;
		}

		public bool IsRemainMissionWorkOfBook(string s_dueDate, int s_bookSeq)
		{
			StudyWorkInfo t_stdWorkInfo = GetDueDateStudyWorkInfo(s_dueDate);

			if (t_stdWorkInfo == null)
			{
				return false;
			}

			for (int i = 0; i < t_stdWorkInfo.arrStdInfo.Count; ++i)
			{
				if (t_stdWorkInfo.arrStdInfo[i].bookSeq == s_bookSeq && t_stdWorkInfo.arrStdInfo[i].GetRemainMissionWorkCount() > 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Mission counts also go through type 1, so class and mission logs for the same keys and
		/// date are kept in one StudyInfo.
		/// </summary>
		public int GetMissionWorkLogCount(string s_dueDate, int s_bookSeq, int s_unitNo, int s_lssnNo, int s_ctgrNo, int s_stepNo, int s_stepSubNo)
		{
			return GetStudyWorkInfo(1, s_dueDate, s_bookSeq, s_unitNo, s_lssnNo, s_ctgrNo, s_stepNo, s_stepSubNo).GetMissionWorkLogCount();
		}

		public int GetRemainMissionWorkCount(string s_dueDate, int s_bookSeq, int s_unitNo, int s_lssnNo, int s_ctgrNo, int s_stepNo, int s_stepSubNo)
		{
			return GetStudyWorkInfo(1, s_dueDate, s_bookSeq, s_unitNo, s_lssnNo, s_ctgrNo, s_stepNo, s_stepSubNo).GetRemainMissionWorkCount();
		}

		/// <summary>
		/// 홀 -> 게임 시스템 스태틱 -> 강제
		/// </summary>
		public void AddDailyWorkStudyLog(string s_dueDate, int s_bookSeq, int s_unitNo, int s_lssnNo, int s_ctgrNo, int s_stepNo, int s_stepSubNo, int s_workTp, CnttStudyLog s_stdLog)
		{
			Debug.Log("StudyWorkMngr.AddDailyWorkStudyLog.0   s_dueDate: " + s_dueDate + "  s_bookSeq: " + s_bookSeq + "  s_unitNo: " + s_unitNo + "  s_lssnNo: " + s_lssnNo + "  s_ctgrNo: " + s_ctgrNo + "  s_stepNo: " + s_stepNo + "  s_stepSubNo: " + s_stepSubNo);
			// The StudyInfo is always looked up through the date list; s_workTp only decides which
			// of its three log lists receives the log.
			GetStudyWorkInfo(1, s_dueDate, s_bookSeq, s_unitNo, s_lssnNo, s_ctgrNo, s_stepNo, s_stepSubNo).AddStudyLog(s_stdLog, s_workTp);
		}

		public void InitFreeWorkInfo()
		{
			freeWorkInfo = new StudyWorkInfo();
		}

		public StudyWorkInfo GetFreeWorkInfo()
		{
			return freeWorkInfo;
		}

		public StudyInfo GetFreeWorkStudyInfo(int s_bookSeq, int s_unitNo, int s_lssnNo, int s_ctgrNo, int s_stepNo, int s_stepSubNo)
		{
			return freeWorkInfo.GetStudyInfo(s_bookSeq, s_unitNo, s_lssnNo, s_ctgrNo, s_stepNo, s_stepSubNo);
		}

		/// <summary>
		/// 홀 -> 게임 시스템 스태틱 -> 자유훈련
		/// </summary>
		public void AddFreeWorkStudyLog(int s_bookSeq, int s_unitNo, int s_lssnNo, int s_ctgrNo, int s_stepNo, int s_stepSubNo, CnttStudyLog s_stdLog)
		{
			Debug.Log("StudyWorkMngr.AddFreeWorkStudyLog.0   s_bookSeq: " + s_bookSeq + "  s_unitNo: " + s_unitNo + "  s_lssnNo: " + s_lssnNo + "  s_ctgrNo: " + s_ctgrNo + "  s_stepNo: " + s_stepNo + "  s_stepSubNo: " + s_stepSubNo);
			// Free-practice logs always go into the free-work list of the StudyInfo found under
			// freeWorkInfo.
			freeWorkInfo.GetStudyInfo(s_bookSeq, s_unitNo, s_lssnNo, s_ctgrNo, s_stepNo, s_stepSubNo).AddStudyLog(s_stdLog, 3);
		}

		public void DelFreeWorkStudyInfoOfBook(int s_bookSeq)
		{
			freeWorkInfo.DelStudyInfoOfBook(s_bookSeq);
		}
	}

	public class Talker
	{
		public string name;
		public bool isMale;
		public int age;
	}

	/// <summary>
	/// Holds the signed-in user's profile and the classes they attend, with crntClassIdx choosing
	/// the current class.
	/// </summary>
	[System.Serializable]
	public class UserInfo
	{
		public string userId = "_";
		public int userSn = -1;//Ai / 성인 학습자 Table.sn
		public string userPwd = "";
		public string userName = "";
		public int age;
		public bool isMale;
		public string userType = "";
		public string imgURL = "";
		public string academyId = "";
		public string academyNm = "";
		public int crntClassIdx = 0;
		public List<Studyclass> arrStdClss = new List<Studyclass>();

		/// <summary>
		/// With no classes this returns a new empty Studyclass instead of null. Otherwise
		/// crntClassIdx must be a valid index into arrStdClss.
		/// </summary>
		public Studyclass GetCrntStudyClass()
        {
			if (arrStdClss.Count > 0)
            {
				return arrStdClss[crntClassIdx];
			}
            else
            {
				return new Studyclass();
            }
        }

	}

}
