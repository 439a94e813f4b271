/*
 * Event arguments that carry a message title and body text, both of which can still be changed
 * after construction.
 */
using System;

namespace Colt.Base.Data
{
    public class MessageEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }

        public MessageEventArgs(string title, string message)
        {
            Title = title;
            Message = message;
        }
    }
}
