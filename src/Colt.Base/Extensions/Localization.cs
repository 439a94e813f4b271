/*
 * Turns trade actions, action pairs, requests, topmost modes and return codes into display text.
 * Actions and topmost modes come from the Translations resources through switches that throw
 * ArgumentOutOfRangeException for unlisted values. Return codes are looked up by their enum name
 * in a separate resource table. The pair and request overloads build on the action overload.
 */
using Colt.Base.Data;
using Colt.Base.Properties;
using Shared.Public;
using System;
using System.Resources;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Extensions
{
    static class Localization
    {
        /// <summary>
        /// Keys are the RetCodes member names, so resource entries must match those names exactly.
        /// </summary>
        static readonly ResourceManager LocalizationRetCodes = new ResourceManager(typeof (TranslationsRetCodes));

        public static string ToStringLocalized(this TradeActionType type)
        {
            // If GetActions returns Up and Down, the result is the Up translation, then " / ",
            // then the Down translation.
            Tuple<TradeAction, TradeAction> actions = type.GetActions();
            return actions.Item1.ToStringLocalized() + " / " + actions.Item2.ToStringLocalized();
        }

        public static string ToStringLocalized(this TradeAction action)
        {
            switch (action)
            {
                case TradeAction.Up:
                    return Translations.Up;
                case TradeAction.Down:
                    return Translations.Down;
                case TradeAction.Odd:
                    return Translations.Odd;
                case TradeAction.Even:
                    return Translations.Even;
                case TradeAction.Big:
                    return Translations.Big;
                case TradeAction.Small:
                    return Translations.Small;
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
        }

        public static string ToStringLocalized(this FxRequest request)
        {
            return $"{request.Action.ToStringLocalized()} {request.Symbol} {request.Amount}, {request.Created}";
        }

        public static string ToStringLocalized(this TopmostType topmost)
        {
            switch (topmost)
            {
                case TopmostType.Never:
                    return Translations.Never;
                case TopmostType.Terminal:
                    return Translations.Terminal;
                case TopmostType.Always:
                    return Translations.Always;
                default:
                    throw new ArgumentOutOfRangeException("topmost");
            }
        }

        public static string ToStringLocalized(this RetCodes retcode)
        {
            var retCodeString = retcode.ToString();
            var result = LocalizationRetCodes.GetString(retCodeString);
            // A missing or blank resource entry gives the plain member name, so an untranslated
            // code still shows some text.
            return string.IsNullOrWhiteSpace(result) ? retCodeString : result;
        }
    }
}
