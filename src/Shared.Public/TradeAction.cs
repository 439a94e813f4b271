using System;

namespace Shared.Public
{
	/// <summary>
	/// A forex Buy is an Up trade and a Sell a Down trade, so they share those values.
	/// </summary>
	public enum TradeAction
	{
		Up = 0,
		Down = 1,
		Odd = 2,
		Even = 3,
		Big = 4,
		Small = 5,
		Buy = Up,
		Sell = Down
	}

	public enum TradeActionType
	{
		UpDown = 0,
		OddEven = 1,
		BigSmall = 2
	}

	public enum TradeResult
	{
		Success = 0,
		Requote = 1,
		Failure = 2
	}

	public static class TradeActionTypeExtensions
	{
		/// <summary>
		/// The two opposite actions of a trade type.
		/// </summary>
		public static Tuple<TradeAction, TradeAction> GetActions(this TradeActionType type)
		{
			switch (type)
			{
				case TradeActionType.UpDown:
					return Tuple.Create(TradeAction.Up, TradeAction.Down);
				case TradeActionType.OddEven:
					return Tuple.Create(TradeAction.Odd, TradeAction.Even);
				case TradeActionType.BigSmall:
					return Tuple.Create(TradeAction.Big, TradeAction.Small);
				default:
					throw new ArgumentOutOfRangeException(nameof(type));
			}
		}
	}
}
