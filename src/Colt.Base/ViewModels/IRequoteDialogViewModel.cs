/*
 * Contract for a requote dialog: cancel and trade-again commands, a message, a close-request
 * event, and a settable trade action.
 */
using System;
using System.Windows.Input;

namespace Colt.Base.ViewModels
{
    public interface IRequoteDialogViewModel
    {
        ICommand Cancel { get; }

        ICommand TradeAgain { get; }

        event EventHandler RequestClose;

        String Message { get; }

        Action TradeAction { get; set; }
    }
}
