/*
 * Drives the HUD clock and calendar. OnInitialize subscribes to day, week and pause events from
 * GameEvents, fills the short day and week labels, and lights the first day indicator.
 * OnDayChanged and OnWeekChanged move the popped indicator light and rewrite the day or week text.
 * Update turns the clock hand and writes HH:MM from GameClock.DayProgress every frame. day and
 * week start at -1, so the first change has no previous light to unpop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimerUI : SingletonBehaviour<TimerUI> {
	[Header("References")]
	public RectTransform clockPointer;
	public Transform lightsDay;
	public Transform lightsWeek;

	public Text scenarioNameField;
	public List<Text> textFieldsWeek;
	public List<Text> textFieldsDay;
	public List<Text> textFieldsTime;
	public List<Text> textFieldsShortDays;
	public List<Text> textFieldsWeekIndicators;

	public BeamerLightMutator beamLightWeek, beamLightDay, beamLightTime;

	[Header("State")]
	[ReadOnly]
	public int day = -1;
	[ReadOnly]
	public int week = -1;
	[ReadOnly]
	public bool isPaused = false;

	protected override void OnDestroying() {
	}

	protected override void OnEnabling() {
	}

	protected override void OnInitialize() {
		SingletonBehaviour<GameEvents>.Get().onDayStarted += OnDayChanged;
		SingletonBehaviour<GameEvents>.Get().onWeekStarted += OnWeekChanged;
		SingletonBehaviour<GameEvents>.Get().onPauseChanged += OnPauseChanged;

		UpdateShortWeeks();
		UpdateShortWeekdays();
		InitializeIndicators();
	}

	private void Start() {
		scenarioNameField.text = SingletonBehaviour<ScenarioImporter>.Get().loadedScenario.general.name;
	}

	private void InitializeIndicators() {
		foreach(Transform light in lightsDay) {
			Transition.Activate(light);
			Transition.PopStart(light, false);
		}
		foreach(Transform light in lightsWeek) {
			Transition.Activate(light);
			Transition.PopStart(light, false);
		}

		// Pops day 0's light before any day event arrives, while day is still -1.
		Transition.Pop(lightsDay.GetChild(0), false); //Initial day
	}

	private void UpdateShortWeekdays() {
		// Needs exactly seven short-day fields; field i gets the tag i steps after DAY_SHORT_0.
		for (int i = 0; i < 7; i++) {
			textFieldsShortDays[i].text = Localization.GetTextOffsetted(LocalizationTag.DAY_SHORT_0, i);
		}
	}

	private void UpdateShortWeeks() {
		textFieldsWeekIndicators[0].Localize(LocalizationTag.WEEK_START_SMALL);
		// Entry 0 gets the start label and entries 1 to 13 get display-week labels, so the list
		// needs at least 14 fields.
		for (int i = 1; i <= 13; i++) {
			textFieldsWeekIndicators[i].LocalizeUppercase(LocalizationUnit.WEEK_SHORT, SingletonBehaviour<GameClock>.Get().GetDisplayWeek(i));
		}
	}

	public void OnDayChanged(Date date) {
		int _newDay = (int)date.day;
		// Days outside 0 to 6 move no lights and change no text, but are still stored in day.
		if (day >= 0 && day < 7) {
			Transition.Unpop(lightsDay.GetChild(day), false);
		}
		if (_newDay >= 0 && _newDay < 7) {
			Transition.Activate(lightsDay.GetChild(_newDay));
			Transition.Pop(lightsDay.GetChild(_newDay), false);
			string _dayName = Localization.GetTextOffsetted(LocalizationTag.DAY_0, _newDay).ToUpper();
			foreach (var item in textFieldsDay) {
				item.text = _dayName;
			}

			beamLightDay.Mutate();
		}

		day = _newDay;
	}

	public void OnWeekChanged(int newWeek) {
		int startWeek = 0;

		if (week >= 0 && week < lightsWeek.childCount)
			Transition.Unpop(lightsWeek.GetChild(week), false);
		// Weeks beyond the number of lights still update the week text and the beam light.
		if (newWeek < lightsWeek.childCount) {
			Transition.Activate(lightsWeek.GetChild(newWeek));
			Transition.Pop(lightsWeek.GetChild(newWeek), false);
		}
		// Week 0 shows the start label instead of a week number.
		if (newWeek == startWeek) {
			string _weekName = Localization.GetText(LocalizationTag.WEEK_START_NORMAL);
			foreach (var item in textFieldsWeek) {
				item.text = _weekName;
			}
		} else {
			string _weekName = Localization.GetValue(LocalizationUnit.WEEK, SingletonBehaviour<GameClock>.Get().GetDisplayWeek(newWeek)).ToUpper();
			foreach (var item in textFieldsWeek) {
				item.text = _weekName;
			}
		}

		beamLightWeek.Mutate();
		week = newWeek;
	}

	/// <summary>
	/// Only stored; nothing else here reads isPaused.
	/// </summary>
	public void OnPauseChanged(bool newPaused) {
		isPaused = newPaused;
	}
	
	private void Update() {
		if (SingletonBehaviour<GameClock>.Get()) {
			// DayProgress 0 points at 180°, 0.25 at 90°, and the hand makes one full turn per day.
			clockPointer.eulerAngles = new Vector3(0, 0, (180f) - SingletonBehaviour<GameClock>.Get().DayProgress * 360f);

			// Example: DayProgress 0.5625 gives 13.5 hours, so fullHours 13 and minutes 30, shown
			// as "13:30".
			float hours = SingletonBehaviour<GameClock>.Get().DayProgress * 24f;
			float fullHours = hours.floor();
			float minutes = ((hours - fullHours) * 60f).floor();
			string dayTime = fullHours.ToString("00") + ":" + minutes.ToString("00");

			foreach (var item in textFieldsTime) {
				item.text = dayTime;
			}
		}
	}
}
