using System;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
	/// <summary>
	/// Question data for the mole mini-game; the Level field decides hit counts and colours when
	/// questions are added.
	/// </summary>
	public class DataMoleOption
	{
		public class QuesionWord
		{
			public bool isDisplayWord;				//await 상태이면 단어가 있다.
			public string questionWord;				//단어
			public ColorType colorType;				//문제,정답은?		색상 타입
			public int maxHitPoint;					//최대 때려야 하는 횟수
			public int currentHitPoint;				//현재 까지 때린 횟수
		}
		
		public class Quesion
		{
			public List<QuesionWord> questionWordList = new List<QuesionWord>();					//두더지에게 보이는 영문리스트, 정답을 포함한 DisplayWordCount 만큼 보이게 된다.
			public List<QuesionWord> presentQuestionWordList = new List<QuesionWord>();				//문제 및 힌트
			public List<string> wrongWordList = new List<string>();								//문제,정답은?	보이지 않지만 오답처리 되어야 하는 문제 리스트
			public string korean;																	//문제 영문 정답을 골라야됨
			public bool isSetColorCurrentQuestion;													//문제의 글씨색을 정했는지 여부

			/// <summary>
			/// Picks up to two words that are hidden and not fully hit. If fewer qualify, it pads
			/// from the start of the list regardless of state, so a word can appear twice. Example:
			/// three words with only the third eligible gives [third, first]. An empty list stays
			/// empty.
			/// </summary>
			public void BuildPresentQuestionWordList()
			{
				presentQuestionWordList.Clear();
				int presentQuestionCount = 2;

				for (int i = 0; i < questionWordList.Count; i++)
				{
					QuesionWord questionWord = questionWordList[i];
					if (questionWord.isDisplayWord == false && questionWord.currentHitPoint < questionWord.maxHitPoint)
					{
						presentQuestionWordList.Add(questionWord);
						if (presentQuestionWordList.Count >= presentQuestionCount)
						{
							break;
						}
					}
				}
				if (presentQuestionWordList.Count < presentQuestionCount)
				{
					for (int j = 0; j < questionWordList.Count; j++)
					{
						presentQuestionWordList.Add(questionWordList[j]);
						if (presentQuestionWordList.Count >= presentQuestionCount)
						{
							break;
						}
					}
				}
			}

			public void ClearPresentQuestionWordList() { presentQuestionWordList.Clear(); }
		}
		
		public enum ColorType
		{
			Blue = 0,
			Red,
			Yellow,
			Purple,
			Count
		}
		
		public const int MAX_LEVEL = 6;
		public const int MIN_SHOW_MOLE_DIFFERENT_COLOR_LEVEL = 3;
		public const int MIN_SHOW_NUMBER_LEVEL = 5;
		public int Level = 1;																//1 ~ 6
		public bool IsAutoLevel;															//레벨 자동 유무
		public float PlayTime;																//게임 플레이 시간
		public float CurrentPlaySpeed;														//게임 플레이 진행 속도
		public bool IsAutoChangeSpeed;														//게임 플레이 진행 속도 자동 유무
		public int StartUnitIndex;															//게임 플레이 시작 유닛 인덱스
		public int StartLessonIndex;														//게임 플레이 시작 레슨 인덱스
		public int EndUnitIndex;															//게임 플로이 종료 유닛 인덱스
		public int EndLessonIndex;															//게임 플레이 종료 레슨 인덱스
		public int SelectedLevelIndex;														//난이도 인덱스
		public int SelectedPlayTimeIndex;													//플레이 타임 인덱스
		public int SelectedPlaySpeedIndex;													//진행 속도 인덱스
		public float[] PlaySpeedArray = { 1f, 1.2f, 1.5f, 1.7f, 2f };						//진행 속도 종류
		public bool GameOrderRandom;														//게임 문제 순서 무작위 유무

		public List<Quesion> QuestionList { get { return _questionList; } }					//선접시된 문제들
		
		public bool IsPlayCategoriesV = true;												//V 그룹을 플레이 할지 유무
		public bool IsPlayCategoriesP = true;												//P 그룹을 플레이 할지 유무
		public bool IsPlayCategoriesC = true;												//C 그룹을 플레이 할지 유무
		public bool IsPlayCategoriesR = true;												//R 그룹을 플레이 할지 유무

		public int OldTopScore;
		public int TopScore;
		public int TotalClingCoin;

		private List<Quesion> _questionList = new List<Quesion>();
		
		public void Create() 
		{
			// Replaces the list, so a list reference taken earlier from QuestionList keeps
			// pointing at the old list.
			_questionList = new List<Quesion>();
		}

		public void Delete()
		{
			ClearQuesionList();
		}

		public void AddQuestion(string korean, List<QuesionWord> questionWordList, List<string> wrongWordList, bool isSetColorCurrentQuestion)
		{
			Quesion quesion = new Quesion();
			quesion.korean = korean;
			quesion.isSetColorCurrentQuestion = isSetColorCurrentQuestion;
			// AddRange copies references, so the hit points and colours set below change the same
			// word objects the caller passed in.
			quesion.questionWordList.AddRange(questionWordList);
			quesion.wrongWordList.AddRange(wrongWordList);

			// Below level 5 every word falls after one hit.
			if (Level < MIN_SHOW_NUMBER_LEVEL)
			{
				foreach (QuesionWord word in questionWordList)
				{
					word.maxHitPoint = 1;
					word.currentHitPoint = 0;
				}
			}
			else
			{
				foreach (QuesionWord word in questionWordList)
				{
					// Integer Range excludes the upper bound, so this gives 1 to 3 hits.
					word.maxHitPoint = UnityEngine.Random.Range(1, 4);
					word.currentHitPoint = 0;
				}
			}

			foreach (QuesionWord word in questionWordList)
       		{
				if (Level < MIN_SHOW_MOLE_DIFFERENT_COLOR_LEVEL)
				{
					word.colorType = ColorType.Blue;
				}
				else
				{

					// The upper bound is exclusive, so only Blue, Red or Yellow are chosen here.
					word.colorType = ( ColorType ) UnityEngine.Random.Range(0, (int) ColorType.Purple);
				}
			}

			_questionList.Add(quesion);
		}

		public void ClearQuesionList() { _questionList.Clear(); }

		/// <summary>
		/// Clears progress only; maxHitPoint and colours stay, so a replay keeps the same
		/// difficulty.
		/// </summary>
		public void ResetData()
		{
			foreach (Quesion quesion in _questionList)
			{
				foreach (QuesionWord word in quesion.questionWordList)
				{
					word.currentHitPoint = 0;
				}
				quesion.presentQuestionWordList.Clear();
			}
		}
	}
}
