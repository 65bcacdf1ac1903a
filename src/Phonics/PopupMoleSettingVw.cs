/*
 * Builds and runs a settings popup for a mole-style word game, where the player picks a start and
 * end unit and lesson of the current book, a level, a play time, a speed, an order and which of
 * four categories to include. OnCreate finds and wires the controls once. InitUI waits for the
 * book data to load, fills every dropdown from it and restores the choices kept in the shared mole
 * option data. The unit dropdown handlers rebuild the matching lesson lists and keep the end unit
 * at or after the start unit. Start walks every lesson in the chosen range, turns its quiz
 * sentences into question entries, stores them and the chosen options in the shared option data
 * and sends a start request. The scene change or reset happens only when the start-done event
 * arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using CL.CLIENT;
using DG.Tweening;

using UnityEngine.SceneManagement;

using static Util.MotionEffect;

namespace Phonics
{
	/// <summary>
	/// Reports to its owner through outterEvent: 0 when closed from the back button or the dim
	/// area, and 1 once the game start is confirmed.
	/// </summary>
	public class PopupMoleSettingVw : ModePopBase
	{
		/// <summary>
		/// One playable question built from a quiz sentence: the tokens the player must hit (hidden
		/// ones to find, shown ones as context), the distractor words, and whether the
		/// combined-question colouring is wanted.
		/// </summary>
		private class MoleQuizUnit
		{
			public int unitNo;
			public int lessonNo;
			public int ctgrNo;
			public string mainSentence;
			public string mainSentenceDesc;
			public List<DataMoleOption.QuesionWord> questionWordList;
			public List<string> wrongWordList;
			public bool isSetColorCurrentQuestion;

			public MoleQuizUnit()
			{
				
			}

			/// <summary>
			/// Copy constructor used when merging single-word questions. It clones both lists so
			/// that appending to the merged copy does not change the first source item, which is
			/// already in the output list. isSetColorCurrentQuestion is not copied and starts
			/// false.
			/// </summary>
			public MoleQuizUnit(MoleQuizUnit data)
			{
				this.unitNo = data.unitNo;
				this.lessonNo = data.lessonNo;
				this.ctgrNo = data.ctgrNo;
				this.mainSentence = data.mainSentence;
				this.mainSentenceDesc = data.mainSentenceDesc;
				this.questionWordList = new List<DataMoleOption.QuesionWord>();
				this.questionWordList.AddRange(data.questionWordList);
				this.wrongWordList = new List<string>();
				this.wrongWordList.AddRange(data.wrongWordList);
			}
		}

		/// <summary>
		/// These option subclasses carry the source object or value next to the label. Handlers
		/// recover it by casting dropdown.options[value] instead of parsing the caption text.
		/// </summary>
		private class UnitDropdownOptionData : Dropdown.OptionData
		{
			public int unitIdx;
			public Unit unit;
		}

		private class LessonDropdownOptionData : Dropdown.OptionData
		{
			public int lessonIdx;
			public Lesson lesson;
		}

		private class PlayLevelDropdownOptionData : Dropdown.OptionData
		{
			public int playLevel;
		}

		private class PlayTimeDropdownOptionData : Dropdown.OptionData
		{
			public int playTime;
		}

		private class PlaySpeedDropdownOptionData : Dropdown.OptionData
		{
			public float playSpeed;
		}

		/// <summary>
		/// Made non-interactable while book data loads in Loading.
		/// </summary>
		private CanvasGroup _canvasGroup;
		private Button _backPanelButton;
		private Button _backButton;
		
		// Start Unit Lesson
		private Dropdown _startUnitDropdown;
		private Dropdown _startLessonDropdown;
		
		// End Unit Lesson
		private Dropdown _endUnitDropdown;
		private Dropdown _endLessonDropdown;
		
		// Play Option
		private Dropdown _levelDropdown;
		private Dropdown _timeDropdown;
		private Dropdown _speedDropdown;
		
		// Order
		private ToggleWithText _gameOrderOrderToggle;
		private ToggleWithText _gameOrderRandomToggle;
		
		// Select Category
		private ToggleWithText _gameSelectVToggle;
		private ToggleWithText _gameSelectPToggle;
		private ToggleWithText _gameSelectCToggle;
		private ToggleWithText _gameSelectRToggle;
		
		private Button _startButton;

		/// <summary>
		/// Looks up every control by fixed child names and replaces its listeners, so running it
		/// again does not stack handlers. A missing child makes Find return null, and the following
		/// gameObject access throws.
		/// </summary>
		public override void OnCreate()
		{
			base.OnCreate();

			// Renders the popup in camera space on the first entry of Camera.allCameras instead of
			// as a screen overlay.
			popupVw.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			popupVw.GetComponent<Canvas>().worldCamera = Camera.allCameras[0];
			
			_canvasGroup = popupVw.GetComponent<CanvasGroup>();
			
			GameObject obj = popupVw.transform.Find("Dim").gameObject;
			_backPanelButton = obj.GetComponent<Button>();
			_backPanelButton.onClick.RemoveAllListeners();
			// The dim background and the back button run the same close coroutine.
			_backPanelButton.onClick.AddListener(() =>
			{
				this.StartCoroutine(OnClickBackButton());
			});
			
			obj = this.panelTransform.Find("BackButton").gameObject;
			_backButton = obj.GetComponent<Button>();
			_backButton.onClick.RemoveAllListeners();
			_backButton.onClick.AddListener(() =>
			{
				this.StartCoroutine(OnClickBackButton());
			});

			var gameLessonLevelTransform = this.panelTransform.Find("GameLessonLevel");
			
			// Start Unit
			obj = gameLessonLevelTransform.Find("StartUnitDropdown").gameObject;
			_startUnitDropdown = obj.GetComponent<Dropdown>();
			_startUnitDropdown.onValueChanged.RemoveAllListeners();
			_startUnitDropdown.onValueChanged.AddListener(OnDropdownStartUnit);
			
			// Start Lesson
			obj = gameLessonLevelTransform.Find("StartLessonDropdown").gameObject;
			_startLessonDropdown = obj.GetComponent<Dropdown>();
			_startLessonDropdown.onValueChanged.RemoveAllListeners();
			_startLessonDropdown.onValueChanged.AddListener(OnDropdownStartLesson);
			
			// End Unit
			obj = gameLessonLevelTransform.Find("EndUnitDropdown").gameObject;
			_endUnitDropdown = obj.GetComponent<Dropdown>();
			_endUnitDropdown.onValueChanged.RemoveAllListeners();
			_endUnitDropdown.onValueChanged.AddListener(OnDropdownEndUnit);
			
			// End Lesson
			obj = gameLessonLevelTransform.Find("EndLessonDropdown").gameObject;
			_endLessonDropdown = obj.GetComponent<Dropdown>();
			_endLessonDropdown.onValueChanged.RemoveAllListeners();
			_endLessonDropdown.onValueChanged.AddListener(OnDropdownEndLesson);

			// Play Option
			var gameModuleLevelTransform = this.panelTransform.Find("GameModuleLevel");

			// Level
			obj = gameModuleLevelTransform.Find("LevelDropdown").gameObject;
			_levelDropdown = obj.GetComponent<Dropdown>();
			_levelDropdown.onValueChanged.RemoveAllListeners();
			_levelDropdown.onValueChanged.AddListener(OnDropdownLevel);
			
			// Time
			obj = gameModuleLevelTransform.Find("TimeDropdown").gameObject;
			_timeDropdown = obj.GetComponent<Dropdown>();
			_timeDropdown.onValueChanged.RemoveAllListeners();
			_timeDropdown.onValueChanged.AddListener(OnDropdownTime);
			
			// Speed
			obj = gameModuleLevelTransform.Find("SpeedDropdown").gameObject;
			_speedDropdown = obj.GetComponent<Dropdown>();
			_speedDropdown.onValueChanged.RemoveAllListeners();
			_speedDropdown.onValueChanged.AddListener(OnDropdownSpeed);
			
			// Order
			obj = this.panelTransform.Find("GameOrder").Find("OrderToggle").gameObject;
			_gameOrderOrderToggle = obj.GetComponent<ToggleWithText>();
			_gameOrderOrderToggle.onValueChanged.RemoveAllListeners();
			_gameOrderOrderToggle.onValueChanged.AddListener(OnChangedOrder);
			
			obj = this.panelTransform.Find("GameOrder").Find("RandomToggle").gameObject;
			_gameOrderRandomToggle = obj.GetComponent<ToggleWithText>();
			_gameOrderRandomToggle.onValueChanged.RemoveAllListeners();
			_gameOrderRandomToggle.onValueChanged.AddListener(OnChangedRandom);
			
			// Select
			var gameSelectTransform = this.panelTransform.Find("GameSelect");
			
			obj = gameSelectTransform.Find("VToggle").gameObject;
			_gameSelectVToggle = obj.GetComponent<ToggleWithText>();
			_gameSelectVToggle.onValueChanged.RemoveAllListeners();
			_gameSelectVToggle.onValueChanged.AddListener(OnChangedSelectV);
			
			obj = gameSelectTransform.Find("PToggle").gameObject;
			_gameSelectPToggle = obj.GetComponent<ToggleWithText>();
			_gameSelectPToggle.onValueChanged.RemoveAllListeners();
			_gameSelectPToggle.onValueChanged.AddListener(OnChangedSelectP);
			
			obj = gameSelectTransform.Find("CToggle").gameObject;
			_gameSelectCToggle = obj.GetComponent<ToggleWithText>();
			_gameSelectCToggle.onValueChanged.RemoveAllListeners();
			_gameSelectCToggle.onValueChanged.AddListener(OnChangedSelectC);
			
			obj = gameSelectTransform.Find("RToggle").gameObject;
			_gameSelectRToggle = obj.GetComponent<ToggleWithText>();
			_gameSelectRToggle.onValueChanged.RemoveAllListeners();
			_gameSelectRToggle.onValueChanged.AddListener(OnChangedSelectR);
			
			// Start Button
			obj = this.panelTransform.Find("StartButton").gameObject;
			_startButton = obj.GetComponent<Button>();
			_startButton.onClick.RemoveAllListeners();
			_startButton.onClick.AddListener(OnClickStartButton);
			
			// The dropdowns start empty; InitUI fills them once the book is loaded.
			_startUnitDropdown.ClearOptions();
			_startLessonDropdown.ClearOptions();
			_endUnitDropdown.ClearOptions();
			_endLessonDropdown.ClearOptions();
			_levelDropdown.ClearOptions();
			_timeDropdown.ClearOptions();
			_speedDropdown.ClearOptions();
			
			// Setting isOn here fires onValueChanged, but the attached handlers are empty, so only
			// the visual state changes. The random toggle and the saved values are applied later
			// in InitUI without notification.
			_gameOrderOrderToggle.isOn = true;
			
			_gameSelectVToggle.isOn = true;
			_gameSelectPToggle.isOn = true;
			_gameSelectCToggle.isOn = true;
			_gameSelectRToggle.isOn = true;
		}

		/// <summary>
		/// s_unitNo and s_lssnNo are unit and lesson numbers (the no field, not list indices), and
		/// they preselect both the start and the end pickers. Everything runs after Loading
		/// finishes. If the book, unit or lesson cannot be found, the popup closes itself instead
		/// of filling the controls.
		/// </summary>
		public void InitUI(bool isLobby, int s_unitNo, int s_lssnNo)
		{
			this.StartCoroutine(this.Loading(() =>
			{
				var dataSetting = App.Inst.dataMgr.dataMoleOption;
				
				// *************************
				//
				// Start Unit Lesson
				//
				// *************************
				
				// Current Book
				BookData book = App.Inst.dataMgr.GetCurrentBook();
				if (book == null)
				{
					this.StartCoroutine(this.OnClickBackButton());
					return;
				}
				
				// Start Unit List
				var t_unit = book.arrUnit.Find(_x => _x.no == s_unitNo);
				if (t_unit == null)
				{
					this.StartCoroutine(this.OnClickBackButton());
					return;
				}
				
				// Start Lesson List
				var t_lesson = t_unit.arrLssn.Find(_x => _x.no == s_lssnNo);
				if (t_lesson == null)
				{
					this.StartCoroutine(this.OnClickBackButton());
					return;
				}
				
				// The option index equals the index in book.arrUnit, and OnClickStartButton relies
				// on this when it reads currentBook.arrUnit[unitIdx].
				List<Dropdown.OptionData> optionDataList = new List<Dropdown.OptionData>();
				for (int i = 0; i < book.arrUnit.Count; i++)
				{
					optionDataList.Add(new UnitDropdownOptionData()
					{
						text = $"Unit {book.arrUnit[i].no}",
						unitIdx = i,
						unit = book.arrUnit[i]
					});
				}
				this.RefreshDropdownOptionList(_startUnitDropdown, optionDataList);

				var t_startUnitIndex = optionDataList.FindIndex(_x =>
				{
					var unitData = _x as UnitDropdownOptionData;
					if (unitData != null)
					{
						return unitData.unit == t_unit;
					}

					return false;
				});
				// SetValueWithoutNotify keeps OnDropdownStartUnit from firing, since that handler
				// would rebuild the lesson list and reset it to the first lesson. FindIndex finds
				// t_unit because the options were built from the same list.
				_startUnitDropdown.SetValueWithoutNotify(t_startUnitIndex);
				
				optionDataList = new List<Dropdown.OptionData>();
				for (int i = 0; i < t_unit.arrLssn.Count; i++)
				{
					optionDataList.Add(new LessonDropdownOptionData()
					{
						text = $"Lesson {t_unit.arrLssn[i].no}",
						lessonIdx = i,
						lesson = t_unit.arrLssn[i],
					});
				}
				this.RefreshDropdownOptionList(_startLessonDropdown, optionDataList);
				
				var t_startLessonIndex = optionDataList.FindIndex(_x =>
				{
					var lessonData = _x as LessonDropdownOptionData;
					if (lessonData != null)
					{
						return lessonData.lesson == t_lesson;
					}

					return false;
				});
				_startLessonDropdown.SetValueWithoutNotify(t_startLessonIndex);

				// *************************
				//
				// End Unit Lesson
				//
				// *************************
				
				optionDataList = new List<Dropdown.OptionData>();
				for (int i = 0; i < book.arrUnit.Count; i++)
				{
					optionDataList.Add(new UnitDropdownOptionData()
					{
						text = $"Unit {book.arrUnit[i].no}",
						unitIdx = i,
						unit = book.arrUnit[i]
					});
				}
				this.RefreshDropdownOptionList(_endUnitDropdown, optionDataList);
				
				var t_endUnitIndex = optionDataList.FindIndex(_x =>
				{
					var unitData = _x as UnitDropdownOptionData;
					if (unitData != null)
					{
						return unitData.unit == t_unit;
					}

					return false;
				});
				_endUnitDropdown.SetValueWithoutNotify(t_endUnitIndex);
				
				optionDataList = new List<Dropdown.OptionData>();
				for (int i = 0; i < t_unit.arrLssn.Count; i++)
				{
					optionDataList.Add(new LessonDropdownOptionData()
					{
						text = $"Lesson {t_unit.arrLssn[i].no}",
						lessonIdx = i,
						lesson = t_unit.arrLssn[i],
					});
				}
				this.RefreshDropdownOptionList(_endLessonDropdown, optionDataList);
				
				var t_endLessonIndex = optionDataList.FindIndex(_x =>
				{
					var lessonData = _x as LessonDropdownOptionData;
					if (lessonData != null)
					{
						return lessonData.lesson == t_lesson;
					}

					return false;
				});
				_endLessonDropdown.SetValueWithoutNotify(t_endLessonIndex);
				
				// *************************
				//
				// Level List
				//
				// *************************
				
				optionDataList = new List<Dropdown.OptionData>();
				// Levels 1 to MAX_LEVEL map to their own number, and the last entry, Auto, uses
				// -1. For example, with MAX_LEVEL 5, indices 0–4 are levels 1–5 and index 5 is
				// Auto, which OnClickStartButton turns into level 1 with the auto-level flag.
				for (int i = 1; i <= DataMoleOption.MAX_LEVEL; i++)
				{
					optionDataList.Add(new PlayLevelDropdownOptionData()
					{
						text = $"Level {i}",
						playLevel = i,
					});
				}
				optionDataList.Add(new PlayLevelDropdownOptionData()
				{
					text = $"Auto",
					playLevel = -1,
				});
				this.RefreshDropdownOptionList(_levelDropdown, optionDataList);
				
				// *************************
				//
				// Time List
				//
				// *************************
				
				optionDataList = new List<Dropdown.OptionData>();
				// playTime is in seconds, matching the labels: 30, 60, 120, 180 and 300.
				optionDataList.Add(new PlayTimeDropdownOptionData()
				{
					text = $"30 초",
					playTime = 30,
				});
				optionDataList.Add(new PlayTimeDropdownOptionData()
				{
					text = $"1 분",
					playTime = 60,
				});
				optionDataList.Add(new PlayTimeDropdownOptionData()
				{
					text = $"2 분",
					playTime = 120,
				});
				optionDataList.Add(new PlayTimeDropdownOptionData()
				{
					text = $"3 분",
					playTime = 180,
				});
				optionDataList.Add(new PlayTimeDropdownOptionData()
				{
					text = $"5 분",
					playTime = 300,
				});
				this.RefreshDropdownOptionList(_timeDropdown, optionDataList);
				
				// *************************
				//
				// Speed List
				//
				// *************************
				
				optionDataList = new List<Dropdown.OptionData>();
				// Adds one entry per value of PlaySpeedArray, then Auto as -1, which later starts
				// at PlaySpeedArray[0] with automatic speed change.
				foreach (float speed in App.Inst.dataMgr.dataMoleOption.PlaySpeedArray)
				{
					optionDataList.Add(new PlaySpeedDropdownOptionData()
					{
						text = $"{speed} 배속",
						playSpeed = speed,
					});
				}
				optionDataList.Add(new PlaySpeedDropdownOptionData()
				{
					text = $"Auto",
					playSpeed = -1,
				});
				this.RefreshDropdownOptionList(_speedDropdown, optionDataList);

				// Load Setting
				if (isLobby == false)
				{
					// Restores the saved range only when the popup was not opened from the lobby.
					// Order matters here: assigning a unit through value fires its handler when
					// the index changes, which rebuilds that unit's lesson list and resets the
					// lesson to 0, so each lesson index must be set after its unit. Setting the
					// start unit may also push the end unit forward, and the saved end indices
					// then overwrite that.
					_startUnitDropdown.value = dataSetting.StartUnitIndex;
					_startLessonDropdown.value = dataSetting.StartLessonIndex;
					_endUnitDropdown.value = dataSetting.EndUnitIndex;
					_endLessonDropdown.value = dataSetting.EndLessonIndex;
				}
				
				// The saved level, time and speed indices are applied on every entry. They assume
				// the option lists have the same lengths as when the indices were saved.
				_levelDropdown.value = dataSetting.SelectedLevelIndex;
				_timeDropdown.value = dataSetting.SelectedPlayTimeIndex;
				_speedDropdown.value = dataSetting.SelectedPlaySpeedIndex;
				
				// The two order toggles are set as a mirrored pair, and the saved flag holds the
				// random state.
				_gameOrderOrderToggle.SetIsOnWithoutNotify(!dataSetting.GameOrderRandom);
				_gameOrderRandomToggle.SetIsOnWithoutNotify(dataSetting.GameOrderRandom);
				
				_gameSelectVToggle.SetIsOnWithoutNotify(dataSetting.IsPlayCategoriesV);
				_gameSelectPToggle.SetIsOnWithoutNotify(dataSetting.IsPlayCategoriesP);
				_gameSelectCToggle.SetIsOnWithoutNotify(dataSetting.IsPlayCategoriesC);
				_gameSelectRToggle.SetIsOnWithoutNotify(dataSetting.IsPlayCategoriesR);
			}));
		}
		
		/// <summary>
		/// The start-done listener exists only while the popup is enabled, so OnMoleStartDone runs
		/// only if the popup is still active when the event arrives.
		/// </summary>
		public override void OnEnable()
		{
			base.OnEnable();

			EventMngr.StartListening(EventMngr.INIT_GAME_MOLE_START_DONE, this.OnMoleStartDone);
		}

		public override void OnDisable()
		{
			EventMngr.StopListening(EventMngr.INIT_GAME_MOLE_START_DONE, this.OnMoleStartDone);

			base.OnDisable();
		}

		/// <summary>
		/// Blocks input while waiting for book content. If the current book is not loaded, it sends
		/// a request carrying the class id and book sequence as JSON and polls IsLoaded each frame
		/// through WaitUntil. It then restores input and runs onFinished. The wait has no time
		/// limit, so input stays blocked until IsLoaded becomes true.
		/// </summary>
		private IEnumerator Loading(Action onFinished)
		{
			_canvasGroup.interactable = false;
			
			// Load Book Info
			if (App.Inst.dataMgr.GetCurrentBook().IsLoaded == false)
			{
				BookData book = App.Inst.dataMgr.GetCurrentBook();
				string dataVal = "{\"class_id\":\"" + App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId + 
				                 "\", \"book_seq\":" + book.bookSeq.ToString() + "}";
				CmdMngr.instance.SendCommand("020203", dataVal);
				
				yield return new WaitUntil(() =>
				{
					return App.Inst.dataMgr.GetCurrentBook().IsLoaded == true;
				});
			}
			
			_canvasGroup.interactable = true;
			
			Debug.Log($"{this.GetType()} : loading is completed.");
			
			if (onFinished != null)
			{
				onFinished();
			}
		}
		
		/// <summary>
		/// Replaces a dropdown's options; with null or empty input the dropdown is left empty.
		/// </summary>
		private void RefreshDropdownOptionList(Dropdown dropdown, List<Dropdown.OptionData> optionDataList)
		{
			dropdown.ClearOptions();
			if (optionDataList == null || optionDataList.Count == 0)
			{
				return;
			}

			dropdown.AddOptions(optionDataList);
		}
		
		/// <summary>
		/// Yields 52 one-letter strings, a to z then A to Z. ExtractQuestionList uses them as the
		/// wrong-letter list for spelled-out answers.
		/// </summary>
		public static IEnumerable<string> Alphabet()
		{
			for (char letter = 'a'; letter <= 'z'; letter++)
			{
				yield return letter.ToString();
			}
			
			for (char letter = 'A'; letter <= 'Z'; letter++)
			{
				yield return letter.ToString();
			}
		}
		
		/// <summary>
		/// Appends the questions for one lesson to moleQuizUnitList, reading the category toggles
		/// at call time. Each category keeps only certain step numbers, and the distinct answer
		/// words of each content item form a shared distractor pool. One question is built per quiz
		/// sentence, and in V-only mode single-word questions are also grouped into combined
		/// multi-sentence questions.
		/// </summary>
		private void ExtractQuestionList(Unit unit, Lesson lesson, ref List<MoleQuizUnit> moleQuizUnitList)
		{
			// True only when V is the sole selected category. It enables the single-answer filter
			// and the combined questions below.
			var isSoloCategoryMode = (_gameSelectVToggle.isOn == true && _gameSelectPToggle.isOn == false && 
			                          _gameSelectCToggle.isOn == false && _gameSelectRToggle.isOn == false);

			// True when any of P, C or R is on, regardless of V. In that case the spelled-letter
			// form below is dropped instead of built.
			var isAllCategoryMode = (_gameSelectPToggle.isOn == true ||
			                         _gameSelectCToggle.isOn == true || 
			                         _gameSelectRToggle.isOn == true);
			
			foreach (var ctgrItem in lesson.arrCtgr)
			{
				foreach (var cnttItem in ctgrItem.arrCntt)
				{
					// Inside this switch within a foreach, continue skips to the next content
					// item, while break leaves the switch and lets the item be processed. Allowed
					// steps are: category 1 steps 1 and 4, category 2 steps 2 and 4, category 3
					// steps 3 and 4, category 4 steps 2 and 3. Any other category number is
					// skipped.
					switch (ctgrItem.ctgrNo)
					{
						case 1: // V(Vocabulary)
						{
							if (_gameSelectVToggle.isOn == false)
							{
								continue;
							}

							// 1 : 문장듣기 2 : 문장 받아 말하기 3 : (V) 단어장 4 : 주제별 단어
							if (cnttItem.stepNo != 1 && cnttItem.stepNo != 4)
							{
								continue;
							}
						}
							break;
						case 2: // P(Phonics)
						{
							if (_gameSelectPToggle.isOn == false)
							{
								continue;
							}

							// 1 : (P) 파닉스 규칙2 : 파닉스 챈트 3 : (P) 파닉스 박스 4 : 스마트 파닉스
							if (cnttItem.stepNo != 2 && cnttItem.stepNo != 4)
							{
								continue;
							}
						}
							break;
						case 3: // C(Conversation)
						{
							if (_gameSelectCToggle.isOn == false)
							{
								continue;
							}

							// 1 : 문장듣고 선택하기 2 : 문장 받아 말하기 3 : (C) 의사소통 핵심표현 4 : 영상 통 문장 학습 5 : 제대로 영작 연습
							if (cnttItem.stepNo != 3 && cnttItem.stepNo != 4)
							{
								continue;
							}
						}
							break;
						case 4: // R(Reading)
						{
							if (_gameSelectRToggle.isOn == false)
							{
								continue;
							}

							// 1 : 저학년 2 고학년 3 : 고학년
							if (cnttItem.stepNo != 2 && cnttItem.stepNo != 3)
							{
								continue;
							}
						}
							break;
						default:
							continue;
					}
					

					// Word List
					var wordList = new List<string>();
					// Collects the distinct texts of every NORMAL, ACCENT or BLANK block across
					// all quizzes of this content item. The result becomes the base of each quiz's
					// wrong-word list, so sibling sentences supply distractors for each other.
					foreach (var qzItem in cnttItem.arrQz)
					{
						var t_questionList = Quiz.MakeQuestionList(qzItem.p1_mainSntnc);
						foreach (var t_qstnObj in t_questionList)
						{
							if (t_qstnObj.blkTp != QSTNBLOCK_TYPE.NORMAL && t_qstnObj.blkTp != QSTNBLOCK_TYPE.ACCENT &&
							    t_qstnObj.blkTp != QSTNBLOCK_TYPE.BLANK)
							{
								continue;
							}
							
							if (wordList.Contains(t_qstnObj.sntnc) == true)
							{
								continue;
							}
							
							wordList.Add(t_qstnObj.sntnc);
						}
					}

					// Holds single-word questions gathered for merging; it is filled only in
					// V-only mode.
					var t_moleQuizUnitList = new List<MoleQuizUnit>();
					
					foreach (var qzItem in cnttItem.arrQz)
					{
						var questionList = Quiz.MakeQuestionList(qzItem.p1_mainSntnc);
						
						// 문제 단어 갯수
						var t_questionWordCount = questionList.Where(_x => _x.blkTp == QSTNBLOCK_TYPE.BLANK).Count();
						
						// Answer blocks are NORMAL, ACCENT and BLANK. t_questionWordCount counts
						// BLANK alone and decides below whether shown context words exist.
						var t_answerWordCount =	questionList.Where(_x => 
							_x.blkTp == QSTNBLOCK_TYPE.NORMAL || _x.blkTp == QSTNBLOCK_TYPE.ACCENT || 
							_x.blkTp == QSTNBLOCK_TYPE.BLANK).Count();

						List<DataMoleOption.QuesionWord> questionWordList = new List<DataMoleOption.QuesionWord>();
						List<string> wrongWordList = new List<string>();
						
						// V-only mode keeps only single-answer sentences. With t_answerWordCount
						// 0, no question can be built in any mode.
						if (isSoloCategoryMode == true && t_answerWordCount > 1)
						{
							continue;
						}

						if (t_answerWordCount == 0)
						{
							continue;
						}
						
						// Range(0, 10000) gives 0–9999, and x / 9999 <= 0.5 holds for 0–4999, so a
						// single-answer sentence takes the spelled form exactly half the time.
						if (t_answerWordCount == 1 && UnityEngine.Random.Range(0, 10000) / 9999.0f <= 50 / 100.0f)
						{
							// With P, C or R selected, a sentence that wins the coin flip is left
							// out entirely. Single-answer sentences therefore appear about half as
							// often in those modes.
							if (isAllCategoryMode == true)
							{
								continue;
							}

							var t_answerItem = questionList.Where(_x => 
								_x.blkTp == QSTNBLOCK_TYPE.NORMAL || _x.blkTp == QSTNBLOCK_TYPE.ACCENT || 
								_x.blkTp == QSTNBLOCK_TYPE.BLANK).FirstOrDefault();

							if (t_answerItem == null)
							{
								continue;
							}
							
							// In the spelled form, each character of the trimmed answer becomes a
							// hidden token, so "dog" gives "d", "o" and "g", and the 52 letters
							// serve as distractors.
							var answerText = t_answerItem.sntnc.Trim();
							for (int i = 0; i < answerText.Length; ++i)
							{
								questionWordList.Add(new DataMoleOption.QuesionWord()
								{
									isDisplayWord = false,
									questionWord = answerText[i].ToString()
								});		
							}
							
							wrongWordList.AddRange(Alphabet());
						}
						else
						{
							// When BLANK blocks are present, NORMAL and ACCENT blocks are shown as
							// context and only the blanks are hidden. Without blanks, every answer
							// block is hidden.
							if (t_questionWordCount > 0)
							{
								foreach (var item in questionList)
								{
									if (item.blkTp == QSTNBLOCK_TYPE.NORMAL || item.blkTp == QSTNBLOCK_TYPE.ACCENT)
									{
										questionWordList.Add(new DataMoleOption.QuesionWord()
										{
											isDisplayWord = true, 
											questionWord = item.sntnc
										});
									}
									else if (item.blkTp == QSTNBLOCK_TYPE.BLANK)
									{
										questionWordList.Add(new DataMoleOption.QuesionWord()
										{
											isDisplayWord = false,
											questionWord = item.sntnc
										});
									}
								}
							}
							else
							{
								foreach (var item in questionList)
								{
									if (item.blkTp == QSTNBLOCK_TYPE.NORMAL || item.blkTp == QSTNBLOCK_TYPE.ACCENT || 
									    item.blkTp == QSTNBLOCK_TYPE.BLANK)
									{
										questionWordList.Add(new DataMoleOption.QuesionWord()
										{
											isDisplayWord = false, 
											questionWord = item.sntnc
										});
									}
								}
							}
							
							// 틀린 글자목록
							wrongWordList.AddRange(wordList);
							// The wrong words are, in order: the content item's word pool, then
							// the quiz's p9 entries split on "`/" and trimmed, then this quiz's
							// own answer tokens, each added once. The answer words therefore
							// appear in this list too, because the pool already contains them.
							foreach (var item in qzItem.p9.Split(new string[] {"`/"}, StringSplitOptions.RemoveEmptyEntries))
							{
								var item2 = item.Trim();
								if (wrongWordList.Contains(item2) == false)
								{
									wrongWordList.Add(item2);
								}
							}
							foreach (var item in questionWordList.Select(_x => _x.questionWord).ToList())
							{
								var item2 = item.Trim();
								if (wrongWordList.Contains(item2) == false)
								{
									wrongWordList.Add(item2);
								}
							}
						}
						
						// Normal Type
						var t_item1 = new MoleQuizUnit()
						{
							unitNo = unit.no,
							lessonNo = lesson.no,
							ctgrNo = ctgrItem.ctgrNo,
							mainSentence = qzItem.p1_mainSntnc,
							mainSentenceDesc =  qzItem.p3_mainSntncDsc,
							questionWordList = questionWordList,
							wrongWordList = wrongWordList,
						};
						// Every quiz that reaches this point is added as its own question; the
						// merged questions below are added as extras, not replacements.
						moleQuizUnitList.Add(t_item1);
						
						// Mole Type
						if (isSoloCategoryMode == true)
						{
							// 문장에 소속된 문제가 1개일때 리스트에 모으기
							if (questionWordList.Count == 1)
							{
								// This is the same object already in moleQuizUnitList, which is
								// why the merge works on a copy.
								t_moleQuizUnitList.Add(t_item1);
							}
						}
					}

					while (t_moleQuizUnitList.Count >= 3)
					{
						// 3 <= 점수 <= 5
						var t_sum = UnityEngine.Random.Range(3, 6);
						// The merge starts from a copy of the first item, so the source item keeps
						// its own lists.
						var t_item = new MoleQuizUnit(t_moleQuizUnitList[0]);
						for (int i = 1; i < t_moleQuizUnitList.Count; i++)
						{
							t_item.mainSentence = $"{t_item.mainSentence}*/*{t_moleQuizUnitList[i].mainSentence}";
							t_item.mainSentenceDesc = $"{t_item.mainSentenceDesc}*/*{t_moleQuizUnitList[i].mainSentenceDesc}";
							t_item.questionWordList.AddRange(t_moleQuizUnitList[i].questionWordList);
							t_item.wrongWordList.AddRange(t_moleQuizUnitList[i].wrongWordList);
							// Stops once t_sum items, indices 0 to t_sum-1, are joined; a shorter
							// list ends the loop with all its items joined. Because Range with int
							// bounds excludes the maximum, t_sum is 3, 4 or 5.
							if (i + 1 >= t_sum)
							{
								break;
							}
						}

						// Each collected item has exactly one question word, so the merged count
						// equals the number of items joined, which is at least 3 here.
						if (t_item.questionWordList.Count >= 3)
						{
							t_item.isSetColorCurrentQuestion = true;
							moleQuizUnitList.Add(t_item);
						}
							
						// Removes exactly the items just merged: t_sum of them, or the whole list
						// when it is shorter.
						var index = t_moleQuizUnitList.Count < t_sum ? t_moleQuizUnitList.Count : t_sum;
						t_moleQuizUnitList.RemoveRange(0, index);
					}
				}
			}
		}
		
		/// <summary>
		/// Plays the touch sound and the button motion before reporting 0 to the owner. The motion
		/// animates the back button even when the dim area was clicked.
		/// </summary>
		private IEnumerator OnClickBackButton()
		{
			SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);
			
			yield return base.StartCoroutine(MotionEffect_1(_backButton.gameObject, 1, 0.1f, 1.0f));
			
			if (this.outterEvent != null)
			{
				this.outterEvent.Invoke(0);
			}
		}
		
		// Unit
		private void OnDropdownStartUnit(int selectedIndex)
		{
			
			// Any failure while rebuilding, such as an index outside the option list, closes the
			// popup.
			try
			{
				// Rebuilds the start lesson list for the chosen unit and selects its first lesson.
				var selectedOption = _startUnitDropdown.options[selectedIndex] as UnitDropdownOptionData;
				if (selectedOption != null)
				{
					List<Dropdown.OptionData> optionDataList = new List<Dropdown.OptionData>();
					for (int i = 0; i < selectedOption.unit.arrLssn.Count; i++)
					{
						optionDataList.Add(new LessonDropdownOptionData()
						{
							text = $"Lesson {selectedOption.unit.arrLssn[i].no}",
							lessonIdx = i,
							lesson = selectedOption.unit.arrLssn[i]
						});
					}
					this.RefreshDropdownOptionList(_startLessonDropdown, optionDataList);
					
					_startLessonDropdown.value = 0;
				}

				// Keeps the end unit at or after the start unit. Assigning through value fires
				// OnDropdownEndUnit, which rebuilds the end lesson list and resets it to the first
				// lesson. Because the end index then equals selectedIndex, that handler's own
				// check leaves the start unit alone.
				if (_endUnitDropdown.value < selectedIndex)
				{
					_endUnitDropdown.value = selectedIndex;
				}
			}
			catch
			{
				this.StartCoroutine(this.OnClickBackButton());
			}
		}

		/// <summary>
		/// This handler and the level, time, speed, order and category handlers below have empty
		/// bodies. OnClickStartButton reads each dropdown and toggle when Start is pressed.
		/// </summary>
		private void OnDropdownStartLesson(int selectedIndex)
		{
			
		}

		/// <summary>
		/// Mirrors OnDropdownStartUnit for the end range: rebuilds the end lesson list and pulls
		/// the start unit back if it now lies after the end.
		/// </summary>
		private void OnDropdownEndUnit(int selectedIndex)
		{
			
			try
			{
				var selectedOption = _endUnitDropdown.options[selectedIndex] as UnitDropdownOptionData;
				if (selectedOption != null)
				{
					List<Dropdown.OptionData> optionDataList = new List<Dropdown.OptionData>();
					for (int i = 0; i < selectedOption.unit.arrLssn.Count; i++)
					{
						optionDataList.Add(new LessonDropdownOptionData()
						{
							text = $"Lesson {selectedOption.unit.arrLssn[i].no}",
							lessonIdx = i,
							lesson = selectedOption.unit.arrLssn[i]
						});
					}
					this.RefreshDropdownOptionList(_endLessonDropdown, optionDataList);
					
					_endLessonDropdown.value = 0;					
				}

				// Assigning the start unit fires OnDropdownStartUnit, which resets the start
				// lesson to the first lesson. Lesson order within one unit is not checked by
				// either handler.
				if (_startUnitDropdown.value > selectedIndex)
				{
					_startUnitDropdown.value = selectedIndex;		
				}
			}
			catch
			{
				this.StartCoroutine(this.OnClickBackButton());
			}
		}
		
		private void OnDropdownEndLesson(int selectedIndex)
		{
			
		}
		
		private void OnDropdownLevel(int selectedIndex)
		{
			
		}

		private void OnDropdownTime(int selectedIndex)
		{
			
		}
		
		private void OnDropdownSpeed(int selectedIndex)
		{
			
		}

		private void OnChangedOrder(bool isOn)
		{
			
		}
		
		private void OnChangedRandom(bool isOn)
		{
			
		}

		private void OnChangedSelectV(bool isOn)
		{
			
		}
		
		private void OnChangedSelectP(bool isOn)
		{
			
		}
		
		private void OnChangedSelectC(bool isOn)
		{
			
		}
		
		private void OnChangedSelectR(bool isOn)
		{
			
		}

		/// <summary>
		/// Builds the question set and settings from the current controls, then sends the start
		/// request. The question list is cleared first, so an exception or an empty result leaves
		/// it empty. Exceptions are only logged, and the popup stays open. Indices are saved only
		/// after the request is sent, so an empty result keeps the previous saved choices.
		/// </summary>
		private void OnClickStartButton()
		{
			SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);
			
			try
			{
				var dataMoleOption = App.Inst.dataMgr.dataMoleOption;
				
				// Clear Question List
				dataMoleOption.ClearQuesionList();
				
				var currentBook = App.Inst.dataMgr.GetCurrentBook();
				if (currentBook == null)
				{
					throw new Exception("failed find current book.");
				}

				// 레벨 값
				var levelValue = -1;
				// levelValue keeps the raw option for the request (-1 for Auto), while the option
				// data gets level 1 plus the auto flag in that case.
				if (_levelDropdown.options[_levelDropdown.value] is PlayLevelDropdownOptionData option0)
				{
					levelValue = option0.playLevel;
					if (option0.playLevel < 0)
					{
						dataMoleOption.Level = 1;
						dataMoleOption.IsAutoLevel = true;
					}
					else
					{
						dataMoleOption.Level = option0.playLevel;
						dataMoleOption.IsAutoLevel = false;
					}
				}
				else
				{
					throw new Exception("failed find play level drop option data");
				}
				
				// 시간 값
				if (_timeDropdown.options[_timeDropdown.value] is PlayTimeDropdownOptionData option1)
				{
					dataMoleOption.PlayTime = option1.playTime;
				}
				else
				{
					throw new Exception("failed find play time drop option data");
				}
				
				// 속도 값
				var speedValue = -1f;
				if (_speedDropdown.options[_speedDropdown.value] is PlaySpeedDropdownOptionData option2)
				{
					speedValue = option2.playSpeed;
					if (option2.playSpeed < 0)
					{
						// Auto speed starts at the first entry of PlaySpeedArray, while speedValue
						// still sends -1.
						dataMoleOption.CurrentPlaySpeed = App.Inst.dataMgr.dataMoleOption.PlaySpeedArray[0];
						dataMoleOption.IsAutoChangeSpeed = true;
					}
					else
					{
						dataMoleOption.CurrentPlaySpeed = speedValue;
						dataMoleOption.IsAutoChangeSpeed = false;
					}
				}
				else
				{
					throw new Exception("failed find play speed drop option data");
				}
				
				// 시작 유닛
				var startUnitData = _startUnitDropdown.options[_startUnitDropdown.value] as UnitDropdownOptionData;
				
				// 시작 레슨
				if(startUnitData != null && _startLessonDropdown.options[_startLessonDropdown.value] is LessonDropdownOptionData startLessonData)
				{
					// 종료 유닛
					var endUnitData = _endUnitDropdown.options[_endUnitDropdown.value] as UnitDropdownOptionData;
					
					// 종료 레슨
					if (endUnitData != null && _endLessonDropdown.options[_endLessonDropdown.value] is LessonDropdownOptionData endLessonData)
					{
						// 문제 리스트 뽑아내기
						var moleQuizUnitList = new List<MoleQuizUnit>();
						// Walks unit indices from start to end inclusive and picks a lesson range
						// per unit: the start unit from its start lesson, the end unit up to its
						// end lesson, and the units between in full. Example: start unit 1 lesson
						// 2 and end unit 3 lesson 0 give unit 1 lessons 2 to last, all of unit 2,
						// and lesson 0 of unit 3. A start unit after the end unit extracts
						// nothing.
						for (int i = startUnitData.unitIdx; i <= endUnitData.unitIdx; i++)
						{
							var t_unit = currentBook.arrUnit[i];
							// When start and end are in the same unit, only the start to end
							// lessons are taken. If the start lesson is after the end lesson, no
							// lessons are taken.
							if (i == startUnitData.unitIdx)
							{
								if (i != endUnitData.unitIdx)
								{
									for (int j = startLessonData.lessonIdx; j <= t_unit.arrLssn.Count - 1; j++)
									{
										this.ExtractQuestionList(t_unit, t_unit.arrLssn[j], ref moleQuizUnitList);
									}
								}
								else
								{
									for (int j = startLessonData.lessonIdx; j <= endLessonData.lessonIdx; j++)
									{
										this.ExtractQuestionList(t_unit, t_unit.arrLssn[j], ref moleQuizUnitList);
									}
								}
							}
							else if (i == endUnitData.unitIdx)
							{
								for (int j = 0; j <= endLessonData.lessonIdx; j++)
								{
									this.ExtractQuestionList(t_unit, t_unit.arrLssn[j], ref moleQuizUnitList);
								}
							}
							else
							{
								for (int j = 0; j <= t_unit.arrLssn.Count - 1; j++)
								{
									this.ExtractQuestionList(t_unit, t_unit.arrLssn[j], ref moleQuizUnitList);
								}
							}
						}

						// Order mode groups questions by category number. List.Sort is not stable,
						// so questions of one category may not keep their extraction order. Random
						// mode shuffles the whole list, merged questions included.
						if (_gameOrderOrderToggle.isOn)
						{
							moleQuizUnitList.Sort((_x, _y) => _x.ctgrNo.CompareTo(_y.ctgrNo));
						}
						else
						{
							Util.ArrayUtil.Shuffle(moleQuizUnitList);
						}

						// With no questions, shows a notice naming the selected categories. It
						// returns before the request is sent and before the settings are saved.
						if (moleQuizUnitList.Count <= 0)
						{
							var categoryText = new StringBuilder();
							if (_gameSelectVToggle.isOn)
							{
								categoryText.Append(" V");
							}
							
							if (_gameSelectPToggle.isOn)
							{
								categoryText.Append(" P");
							}
							
							if (_gameSelectCToggle.isOn)
							{
								categoryText.Append(" C");
							}
							
							if (_gameSelectRToggle.isOn)
							{
								categoryText.Append(" R");
							}
							
							PopupMngr.DrawNoticePopup("알림", $"게임학습{categoryText} 에 해당하는 문제가 없습니다", POPUPSTYLE.OK, null);
							return;
						}
						
						// Only the description, the two word lists and the colour flag are passed
						// on; mainSentence is used here only while merging.
						foreach (var moleQuizUnit in moleQuizUnitList)
						{
							dataMoleOption.AddQuestion(moleQuizUnit.mainSentenceDesc, 
								moleQuizUnit.questionWordList, moleQuizUnit.wrongWordList, 
								moleQuizUnit.isSetColorCurrentQuestion);
						}
					}
					else
					{
						throw new Exception("failed find units or lessons of start and end.");
					}
				}
				else
				{
					throw new Exception("failed find units or lessons of start and end.");
				}

				List<string> modeCategoryLetterList = new List<string>();
				if (_gameSelectVToggle.isOn)
				{
					modeCategoryLetterList.Add("V");
				}
				
				if (_gameSelectPToggle.isOn)
				{
					modeCategoryLetterList.Add("P");
				}
				
				if (_gameSelectCToggle.isOn)
				{
					modeCategoryLetterList.Add("C");
				}
				
				if (_gameSelectRToggle.isOn)
				{
					modeCategoryLetterList.Add("R");
				}

				// The range is sent as caption texts such as "Unit 3" and "Lesson 2", play time in
				// seconds, and order as 1 for ordered or 0 for random. The scene change waits for
				// the start-done event handled in OnMoleStartDone.
				CmdMngr.instance.RequestGameMoleStart(App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId,
					App.Inst.dataMgr.crntBookSeq,
					_startUnitDropdown.captionText.text,
					_startLessonDropdown.captionText.text,
					_endUnitDropdown.captionText.text,
					_endLessonDropdown.captionText.text,
					levelValue,
					(int)dataMoleOption.PlayTime,
					speedValue,
					_gameOrderOrderToggle.isOn ? 1 : 0,
					modeCategoryLetterList);

				// InitUI restores these indices on the next non-lobby opening, and the level,
				// time, speed, order and category values on every opening.
				dataMoleOption.StartUnitIndex = _startUnitDropdown.value;
				dataMoleOption.StartLessonIndex = _startLessonDropdown.value;
				dataMoleOption.EndUnitIndex = _endUnitDropdown.value;
				dataMoleOption.EndLessonIndex = _endLessonDropdown.value;

				dataMoleOption.SelectedLevelIndex = _levelDropdown.value;
				dataMoleOption.SelectedPlayTimeIndex = _timeDropdown.value;
				dataMoleOption.SelectedPlaySpeedIndex = _speedDropdown.value;

				dataMoleOption.GameOrderRandom = _gameOrderRandomToggle.isOn;
				
				dataMoleOption.IsPlayCategoriesV = _gameSelectVToggle.isOn;
				dataMoleOption.IsPlayCategoriesP = _gameSelectPToggle.isOn;
				dataMoleOption.IsPlayCategoriesC = _gameSelectCToggle.isOn;
				dataMoleOption.IsPlayCategoriesR = _gameSelectRToggle.isOn;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// Handles the start-done event. If the replay game scene is already active, it resets the
		/// game manager instead of loading the scene again; otherwise it loads that scene. It then
		/// reports 1 to the owner.
		/// </summary>
		private void OnMoleStartDone()
		{
			var currentScene = SceneManager.GetActiveScene();
			if (string.Equals("Cntt_811_replaygame", currentScene.name) == true)
			{
				MoleManager.Instance.Reset();
			}
			else
			{
				DirectEvent.ChangeScene("Cntt_811_replaygame");
			}
			
			if (this.outterEvent != null)
			{
				this.outterEvent.Invoke(1);
			}
		}
	}
}
