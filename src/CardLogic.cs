/*
 * Holds the inspector list of card definitions and a lookup by GUID that is built on first use. It
 * also turns a tariff index into a price label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardLogic : MonoBehaviour
{
	[Serializable]
	public class CardStats
	{
		public string _guid;

		public int _index;

		public bool _purchased;

		public bool _active;

		public CardType _type;

		public string _name;

		public string _gameplay;

		public string _edit;

		public CardClass _class;

		public int _cost_tariff;

		public int _cost_star;

		public int _difficulty;

		public int _unlockLevel;

		public Sprite _graphic;

		public override string ToString()
		{
			return $"[{_class}] {_name} ({_type})";
		}
	}

	public List<CardStats> Cards;

	[HideInInspector]
	private Dictionary<string, CardStats> _cardMap;

	[HideInInspector]
	public Dictionary<string, CardStats> CardMap
	{
		get
		{
			// Built once from Cards on first access, so later edits to Cards are not seen. A
			// duplicate or null _guid makes ToDictionary throw.
			return _cardMap ?? (_cardMap = Cards.ToDictionary(k => k._guid, v => v));
		}
	}

	/// <summary>
	/// 0 gives "Free" and 1 to 11 give fixed labels. Any other value, negatives included, falls to
	/// the highest label.
	/// </summary>
	public static string TariffConvert(int _t)
	{
		switch (_t)
		{
		case 0:
			return "Free";
		case 1:
			return "£0.79";
		case 2:
			return "£0.99";
		case 3:
			return "£1.49";
		case 4:
			return "£1.99";
		case 5:
			return "£2.29";
		case 6:
			return "£2.49";
		case 7:
			return "£2.99";
		case 8:
			return "£3.99";
		case 9:
			return "£4.49";
		case 10:
			return "£4.99";
		case 11:
			return "£5.99";
		default:
			return "£6.99";
		}
	}
}
