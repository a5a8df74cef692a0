/*
 * Sends analytics events to every registered IStatSender. Senders sit in a static list filled
 * through Add on the lazily created Instance, while sending is static; each public send logs an
 * error and drops the event while no sender is registered. Spend events go out as one-entry
 * dictionaries keyed by event type, underscore, event name and optional suffix.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Store;
using MyBear.Stat;
using MyBear.Store;
using UnityEngine;

public class StatSender
{
	private static StatSender _statSender;
	private static List<IStatSender> _senders = new List<IStatSender>();

	public static StatSender Instance
	{
		get
		{
			if (_statSender == null)
				return _statSender = new StatSender();
			return _statSender;
		}
	}

	public void Add(IStatSender sender)
	{
		_senders.Add(sender);
	}

	public static void SendSimpleEvent(GameEvents statEvent)
	{
		if (!_senders.Any())
		{
			Debug.LogError("Аналитика не инициализированна");
			return;
		}

		_senders.ForEach(s => s.SendSimpleEvent(statEvent));
	}

	public static void SendEvent(GameEvents eventType, StatEvent statEvent, string append = null)
	{
		if (!_senders.Any())
		{
			Debug.LogError("Аналитика не инициализированна");
			return;
		}

		SendEvents(statEvent, eventType, append);
	}

	public static void SendEvent(IPurchaseable purchaseable, StatEvent statEvent)
	{
		if (!_senders.Any())
		{
			Debug.LogError("Аналитика не инициализированна");
			return;
		}

		// Any currency other than Soft is reported as Hard_Spend.
		var eventType = purchaseable.Currency == Currencies.Soft ? GameEvents.Soft_Spend : GameEvents.Hard_Spend;
		SendEvents(statEvent, eventType);
	}

	private static void SendEvents(StatEvent statEvent, GameEvents eventType, string append = null)
	{
		// A non-empty suffix gets an underscore; a null one concatenates as nothing.
		if (!string.IsNullOrEmpty(append))
			append = "_" + append;

		// Example: Soft_Spend, EventName "Bed" and append "X" give the key "Soft_Spend_Bed_X" with
		// the event's Value.
		SendEvent(eventType, statEvent.EventName + append, statEvent.Value);
	}

	public static void SendEventGrade(Currencies currency, StatEvent statEvent, GameEventsGrades grade)
	{
		if (!_senders.Any())
		{
			Debug.LogError("Аналитика не инициализированна");
			return;
		}

		// None adds no suffix; other grades append their enum name.
		var append = grade == GameEventsGrades.None ? string.Empty : grade.ToString();
		var eventType = currency == Currencies.Soft ? GameEvents.Soft_Spend : GameEvents.Hard_Spend;
		SendEvents(statEvent, eventType, append);
	}

	private static void SendEvent(GameEvents gameEvent, string statKey, string statValue)
	{
		_senders.ForEach(s => s.SendEvent(gameEvent, new Dictionary<string, string>
		{
			{ gameEvent + "_" + statKey, statValue }
		}));
	}
}
